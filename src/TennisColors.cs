/*
 * Static Color fields used as a shared palette, in base and special groups. They are mutable
 * fields, so a change in one place is seen by every reader.
 */
using UnityEngine;

public static class TennisColors
{
    #region BASE Colors
    public static Color red = new Color (1f, 0, 0, 1f);
    public static Color lime = new Color (0, 1f, 0, 1f);
    public static Color blue = new Color (0, 0, 1f, 1f);
    public static Color green = new Color (0, .75f, 0, 1f);
    public static Color yellow = new Color (1, 1f, 0, 1f);
    public static Color purple = new Color (0.45f, 0, 0.6f, 1f);
    public static Color orange = new Color (1f, 0.25f, 0, 1f);
    public static Color magenta = new Color (1f, 0, 1f, 1f);
    public static Color white = new Color (1f, 1f, 1f, 1f);
    /// <summary>
    /// grey has alpha 0.5, unlike the other base colors.
    /// </summary>
    public static Color grey = new Color (0.5f, 0.5f, 0.5f, 0.5f);
    public static Color black = new Color (0, 0, 0, 1f);
    #endregion

    #region SPECIAL Colors
    public static Color skyBlue = new Color (0.039f, 0.639f, 1f, 1f);
    public static Color targetYellow = new Color (1f, 1f, .61f, .5f);
    /// <summary>
    /// The three-argument Color constructor sets alpha to 1.
    /// </summary>
    public static Color yellowOrange = new Color (1f, .625f, 0);
    public static Color semiTransparent = new Color (1f, 1f, 1f, 0.5f);	
    #endregion
}
