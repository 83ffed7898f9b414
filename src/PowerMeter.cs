/*
 * Shows one power value as two filled sprites, a main bar and a coloured under bar.
 * SetDesiredPower snaps one bar to the new value at once and starts a half-second delay; after it,
 * Update moves the other bar toward the target. A rising main bar that crosses 0.5 or 1 starts a
 * pulse at the half or full star and plays a sound, and falling below those values hides them.
 * Fills are divided by maxPower, so SetMaxValue must set a nonzero maximum first.
 */
using UnityEngine;

public class PowerMeter : MonoBehaviour
{
    private float maxPower;
    [SerializeField]
    private Transform[] powerBarTransforms;
    [SerializeField]
    private UISprite powerBar;
    [SerializeField]
    private UISprite powerBarUnder;
    /// <summary>
    /// -1 lies below the clamped range, so the first SetDesiredPower call never returns early.
    /// </summary>
    private float desiredPower = -1;
    private float delay;

    private float barFill;
    private float barUnderFill;

    [SerializeField]
    private Color gainColour;
    [SerializeField]
    private Color lossColour;

    [SerializeField]
    private TweenScale starHalf;
    [SerializeField]
    private TweenScale starFull;
    [SerializeField]
     private UITweener tweenPulse1;
    [SerializeField]
     private UITweener tweenPulse1Child;
    [SerializeField]
     private UITweener tweenPulse2;
    [SerializeField]
     private UITweener tweenPulse2Child;

     [SerializeField]
     private UILabel playerName;

    public void Reset()
    {
        powerBar.fillAmount = 0;
        powerBarUnder.fillAmount = 0;
        barFill = 0;
        barUnderFill = 0;
    }

    public void SetMaxValue(float max)
    {
        maxPower = max;

        for(int i = 0; i < powerBarTransforms.Length; ++i)
        {
            if(powerBarTransforms[i].GetComponent<UIWidget>() != null)
            {
                // The width is 250 units per unit of maximum, so a maximum of 2 gives 500.
                powerBarTransforms[i].GetComponent<UIWidget>().width = (int)(250f * max);
            }
        }
    }

    private void Update()
    {
        // Holds the trailing bar still, so the snapped change shows before the bar catches up.
        if (delay > 0)
        {
            delay -= Time.deltaTime;
            return;
        }

        if (barFill == desiredPower && barUnderFill == desiredPower)
        {
            return;
        }

        if(barFill != desiredPower)
        {
            // The step is 0.015 per Update call and is not scaled by time, so rising from 0 to 0.6
            // takes 40 frames.
            barFill = Mathf.MoveTowards(barFill, desiredPower, 0.015f);
            // fillAmount times maxPower is the value drawn last frame, so this fires once, on the
            // frame barFill first reaches 0.5: with max 2, a shown 0.485 and a new 0.5 trigger it.
            if(barFill >= 0.5f && powerBar.fillAmount * maxPower < 0.5f)
            {
                tweenPulse1.transform.localPosition = starHalf.transform.localPosition;
                tweenPulse2.transform.localPosition = starHalf.transform.localPosition;
                ActivePulse(true, starHalf);

                AudioController.Play("tennis_powerup_energize");
            }
            else if(barFill == 1 && powerBar.fillAmount * maxPower < 1)
            {
                tweenPulse1.transform.localPosition = starFull.transform.localPosition;
                tweenPulse2.transform.localPosition = starFull.transform.localPosition;
                ActivePulse(true, starFull);

                AudioController.Play("tennis_powerup_energize");
            }

            powerBar.fillAmount = barFill / maxPower;
        }

        if(barUnderFill != desiredPower)
        {
            barUnderFill = Mathf.MoveTowards(barUnderFill, desiredPower, 0.015f);
            // As the under bar drains past 0.5 or below 1, the half pulse is switched off or the
            // full star is hidden.
            if(barUnderFill < 0.5f && powerBarUnder.fillAmount * maxPower >= 0.5f)
            {
                ActivePulse(false, starHalf);
            }
            else if(barUnderFill < 1 && powerBarUnder.fillAmount * maxPower == 1)
            {
                starFull.gameObject.SetActive(false);
            }
                powerBarUnder.fillAmount = barUnderFill / maxPower;
        }
    }

    /// <summary>
    /// Resets both pulses, their children and the given star to their start, then switches all of
    /// them on or off together.
    /// </summary>
    private void ActivePulse(bool p_active, UITweener p_star)
    {
        tweenPulse1.ResetToBeginning();
        tweenPulse2.ResetToBeginning();
        tweenPulse1Child.ResetToBeginning();
        tweenPulse2Child.ResetToBeginning();

        tweenPulse1.enabled = p_active;
        tweenPulse2.enabled = p_active;
        tweenPulse1Child.enabled = p_active;
        tweenPulse2Child.enabled = p_active;

        tweenPulse1.gameObject.SetActive(p_active);
        tweenPulse2.gameObject.SetActive(p_active);
        p_star.ResetToBeginning();
        p_star.enabled = p_active;
        p_star.gameObject.SetActive(p_active);
    }

    public void SetDesiredPower(float power)
    {
        power = Mathf.Clamp(power, 0, maxPower);
        if (power == desiredPower) return;
        // On a loss, the main bar drops at once and the loss-coloured under bar drains toward it.
        // On a gain, the gain-coloured under bar jumps up and the main bar climbs toward it.
        if (power < desiredPower)
        {
            if(power < 0.5f)
            {
                ActivePulse(false, starHalf);
            }
            if(power < 1)
            {
                starFull.gameObject.SetActive(false);
            }

            barFill = desiredPower = power;
            powerBar.fillAmount = barFill / maxPower;
            powerBarUnder.color = lossColour;
        }
        else
        {
            // Clears any star the shown main bar has not yet reached, so the coming rise can
            // trigger it afresh.
            if(powerBar.fillAmount * maxPower < 0.5f)
            {
                ActivePulse(false, starHalf);
            }
            if(powerBar.fillAmount * maxPower < 1)
            {
                starFull.gameObject.SetActive(false);
            }
            barUnderFill = desiredPower = power;
            powerBarUnder.fillAmount = barUnderFill / maxPower;
            powerBarUnder.color = gainColour;
        }
        delay = 0.5f;
    }

    public void SetPlayerName(string p_name, bool p_show = false)
    {
        if(playerName == null) return;

        // With p_show false the label is hidden and its text is left unchanged.
        playerName.gameObject.SetActive(p_show);
        if(p_show) playerName.text = p_name;
    }

    public void ShowPlayerName(bool p_show)
    {
        if(playerName == null) return;

        playerName.gameObject.SetActive(p_show);
    }
}
