using UnityEngine;
using System.Globalization;

/// <summary>
/// Three meters whose fills glide toward targets at 0.015 per frame.
/// </summary>
public class StatsMeters : MonoBehaviour
{
    [SerializeField]
    private UISprite meterPower;
    [SerializeField]
    private TweenScale meterPowerTween;
    private float powerTargetVal;

    [SerializeField]
    private UISprite meterSpeed;
    [SerializeField]
    private TweenScale meterSpeedTween;
    private float speedTargetVal;

    [SerializeField]
    private UISprite meterSass;
    [SerializeField]
    private TweenScale meterSassTween;
    private float sassTargetVal;

    // Use this for initialization
    void Start()
    {
        // Takes the fills already shown as targets so nothing moves until SetValues is called.
        powerTargetVal = meterPower.fillAmount;
        speedTargetVal = meterSpeed.fillAmount;
        sassTargetVal = meterSass.fillAmount;
    }

    // Update is called once per frame
    void Update()
    {
        if(meterPower.fillAmount != powerTargetVal)
        {
            meterPower.fillAmount = Mathf.MoveTowards(meterPower.fillAmount, powerTargetVal, 0.015f);
        }
        if(meterSpeed.fillAmount != speedTargetVal)
        {
            meterSpeed.fillAmount = Mathf.MoveTowards(meterSpeed.fillAmount, speedTargetVal, 0.015f);
        }
        if(meterSass.fillAmount != sassTargetVal)
        {
            meterSass.fillAmount = Mathf.MoveTowards(meterSass.fillAmount, sassTargetVal, 0.015f);
        }   
    }

    public void SetValues(float power, float speed, float sass)
    {
        powerTargetVal = power;
        speedTargetVal = speed;
        sassTargetVal = sass;

        // Pulses only the meters whose value is changing.
        if(powerTargetVal != meterPower.fillAmount)
        {
            meterPowerTween.ResetToBeginning();
            meterPowerTween.Play(true);
        }
        if(speedTargetVal != meterSpeed.fillAmount)
        {
            meterSpeedTween.ResetToBeginning();
            meterSpeedTween.Play(true);
        }
        if(sassTargetVal != meterSass.fillAmount)
        {
            meterSassTween.ResetToBeginning();
            meterSassTween.Play(true);
        }       
    }

    /// <summary>
    /// Gives the three fills shifted by one into 1 to 2, then eight random values: the first and
    /// last four in 1 to 2, the three between in 0 to 1, so each call differs. Written with a dot
    /// whatever the device's language, so the list splits into its eleven values.
    /// </summary>
    public string GetValues()
    {
        return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10}", meterPower.fillAmount + 1, meterSpeed.fillAmount + 1, meterSass.fillAmount + 1, Random.Range(1f, 2f), Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f),
             Random.Range(1f, 2f), Random.Range(1f, 2f), Random.Range(1f, 2f), Random.Range(1f, 2f));
    }
}
