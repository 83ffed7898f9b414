using System.Collections;
using UnityEngine;

/// <summary>
/// Panel showing the assigned attribute points with the gear bonus added, used in the avatar
/// editor and on level-up in the results screen. DelayInitEffect shows the intro effect after a
/// delay.
/// </summary>
public class StatsAssignPanel : MonoBehaviour
{
    #region Inspector Variables
    [SerializeField] private UILabel power;
    [SerializeField] private UILabel speed;
    [SerializeField] private UILabel stamina;
    [SerializeField] private UILabel accuracy;
    [SerializeField] private UILabel special;
    [SerializeField] private GameObject initEffect;
    #endregion

    /// <summary>
    /// Clears the values and hides the intro effect until DelayInitEffect shows it.
    /// </summary>
    public void Init()
    {
        StopAllCoroutines();
        initEffect.SetActive(false);
        power.text = speed.text = stamina.text = accuracy.text = special.text = "--";
    }

    /// <summary>
    /// Shows assigned plus gear points, limited to 0..MAX_ASSIGN_POINT as StatsPanel does.
    /// </summary>
    public void SetStats(AttributeVO p_assignStat, AttributeVO p_gearStat)
    {
        AttributeVO l_final = p_assignStat.Clone().Add(p_gearStat);
        l_final.StrictValue(0, PlayerAttributes.MAX_ASSIGN_POINT);
        power.text = l_final.power.ToString();
        speed.text = l_final.speed.ToString();
        stamina.text = l_final.stamina.ToString();
        accuracy.text = l_final.accuracy.ToString();
        special.text = l_final.trickShotSkill.ToString();
    }

    public void DelayInitEffect(float p_delay)
    {
        StartCoroutine(_DelayInitEffect(p_delay));
    }

    private IEnumerator _DelayInitEffect(float p_delay)
    {
        yield return new WaitForSeconds(p_delay);
        initEffect.SetActive(true);
    }
}
