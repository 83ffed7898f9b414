/*
 * Fills an NGUI stats panel with a player's level, experience progress and five attribute values,
 * and can show change markers for four of them. SetStats adds gear to the base attributes and
 * clamps the result before display. The three-argument form then hands a difference set to
 * SetArrows, and the two-argument form blanks the markers through HideAllArrows. SetRank turns
 * total experience into a level and a bar fraction using LevelHelpers. Clear puts placeholder
 * dashes and an empty bar back.
 */
using UnityEngine;

public class StatsPanel : MonoBehaviour {
    #region Inspector Variables
    [SerializeField] public Color positiveColour;
    [SerializeField] public Color neutralColour;
    [SerializeField] public Color negativeColour;
    [SerializeField] private UILabel highestRank;
    [SerializeField]	private	UILabel rank;
    [SerializeField]private	UISprite xp;
    [SerializeField]    private GameObject xpContainer;

    [SerializeField]private	UILabel power;
    [SerializeField]    private UILabel speed;
    [SerializeField]    private UILabel stamina;
    [SerializeField]    private UILabel accuracy;
    [SerializeField]    private UILabel special;

    [SerializeField]	private	UILabel arrowPower;
    [SerializeField]    private UILabel arrowSpeed;
    [SerializeField]    private UILabel arrowStamina;
    [SerializeField]    private UILabel arrowAccuracy;
    #endregion

    #region Sprite constants
    private static string upArrowSprite = "StatsArrowUp";
    private static string downArrowSprite = "StatsArrowDown";
    #endregion
    
    public void SetHighestRank(int p_rank)
    {
        // Any negative rank is shown as "--", while zero and positive ranks are printed as given.
        if (p_rank < 0)
        {
            highestRank.text = "--";
        }
        else
        {
            highestRank.text = p_rank.ToString();
        }
    }

    /// <summary>
    /// The level comes from LevelHelpers.XpToLevel, and the bar shows how far experience has moved
    /// from this level's threshold toward the next one. For example, if LevelToXp gives 1000 for
    /// the level and 1500 for the next, 1250 experience fills (1250-1000)/(1500-1000) = 0.5 of the
    /// bar.
    /// </summary>
    public void SetRank(long experience) {
        int level = LevelHelpers.XpToLevel(experience);
        rank.text = level.ToString();

        float lXP = (float)LevelHelpers.LevelToXp(level);
        float nXP = (float)LevelHelpers.LevelToXp(level + 1);
        // The long experience is converted to float for the subtraction, so very large totals lose
        // precision in the fraction.
        xp.fillAmount = (experience - lXP) / (nXP - lXP);
    }
    public void SetStats(AttributeVO p_mainStat, AttributeVO p_gearStat) {        
        // Base and gear are summed, then StrictValue(0, MAX_ASSIGN_POINT) is applied before any label is set.
        // Value labels always end up neutral; only the markers carry gain or loss colour.
        AttributeVO final = p_mainStat.Clone().Add(p_gearStat); final.StrictValue(0, PlayerAttributes.MAX_ASSIGN_POINT);
        power.text = final.power.ToString();
        speed.text = final.speed.ToString();
        stamina.text = final.stamina.ToString();
        accuracy.text = final.accuracy.ToString();
        special.text = final.trickShotSkill.ToString();

        power.color = neutralColour;
        speed.color = neutralColour;
        stamina.color = neutralColour;
        accuracy.color = neutralColour;
        special.color = neutralColour;

        HideAllArrows();
    }

    /// <summary>
    /// Shows the same values as the two-argument form, but the markers display difStats instead of
    /// being blanked. difStats is shown exactly as given and is not clamped.
    /// </summary>
    public void SetStats(AttributeVO p_mainStat, AttributeVO p_gearStat, AttributeVO difStats) {
        AttributeVO final = p_mainStat.Clone().Add(p_gearStat); final.StrictValue(0, PlayerAttributes.MAX_ASSIGN_POINT);
        power.text = final.power.ToString();
        speed.text = final.speed.ToString();
        stamina.text = final.stamina.ToString();
        accuracy.text = final.accuracy.ToString();
        special.text = final.trickShotSkill.ToString();

        power.color = neutralColour;
        speed.color = neutralColour;
        stamina.color = neutralColour;
        accuracy.color = neutralColour;
        special.color = neutralColour;

        SetArrows(difStats);
    }

    /// <summary>
    /// Each of the four markers follows one rule. Zero clears the text, a positive value gets a "+"
    /// prefix and the positive colour, and a negative value prints its own minus sign in the
    /// negative colour. For example, speed 3 shows "+3" and speed -2 shows "-2". Zero leaves the
    /// previous colour on the label, and the special attribute has no marker.
    /// </summary>
    public void SetArrows(AttributeVO p_stats) {
        if (p_stats.power == 0) {
            arrowPower.text = string.Empty;
        } else if (p_stats.power > 0) {
            arrowPower.text = "+" + p_stats.power.ToString();
            arrowPower.color = positiveColour;
        } else {
            arrowPower.color = negativeColour;
            arrowPower.text = p_stats.power.ToString();
        }

        if (p_stats.speed == 0) {
            arrowSpeed.text = string.Empty;
        } else if (p_stats.speed > 0) {
            arrowSpeed.text = "+" + p_stats.speed.ToString();
            arrowSpeed.color = positiveColour;
        } else {
            arrowSpeed.text = p_stats.speed.ToString();
            arrowSpeed.color = negativeColour;
        }

        if (p_stats.stamina == 0) {
            arrowStamina.text = string.Empty;
        } else if (p_stats.stamina > 0) {
            arrowStamina.text = "+" + p_stats.stamina.ToString();
            arrowStamina.color = positiveColour;
        } else {
            arrowStamina.text = p_stats.stamina.ToString();
            arrowStamina.color = negativeColour;
        }

        if (p_stats.accuracy == 0) {
            arrowAccuracy.text = string.Empty;
        } else if (p_stats.accuracy > 0) {
            arrowAccuracy.text = "+" + p_stats.accuracy.ToString();
            arrowAccuracy.color = positiveColour;
        } else {
            arrowAccuracy.text = p_stats.accuracy.ToString();
            arrowAccuracy.color = negativeColour;
        }
    }

    public void HideAllArrows() {
        // Only arrowPower is tested. When it is unassigned nothing is cleared, and when it is set
        // the other three labels must be assigned too.
        if (arrowPower == null) return;

        arrowPower.text = string.Empty;
        arrowSpeed.text = string.Empty;
        arrowStamina.text = string.Empty;
        arrowAccuracy.text = string.Empty;
    }

    public void hideXP(bool hide)
    {
        // true hides the experience container and false shows it, the inverse of the SetActive
        // argument.
        xpContainer.SetActive(!hide);
    }

    public void Clear()
    {
        // Leaves highestRank, the label colours and the markers as they were. Rank gets three
        // dashes and each attribute gets two.
        rank.text = "---";
        xp.fillAmount = 0;
        power.text = "--";
        speed.text = "--";
        stamina.text = "--";
        accuracy.text = "--";
        special.text = "--";
    }
}
