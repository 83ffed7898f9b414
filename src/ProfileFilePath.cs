/*
 * Constant file names for the profile data files, with ALL_DATA gathering all eight names so code
 * can handle every file in turn.
 */
using UnityEngine;

public class ProfileFilePath
{
    public const string MISC_DATA       = "md.dat";
    public const string AVATAR_DATA     = "av.dat";
    public const string ATTRIBUTE_DATA  = "ad.dat";
    public const string PURCHASE_DATA   = "ap.dat";
    public const string ICON_DATA       = "ic.dat";
    public const string USER_DATA       = "ud.dat";

    public const string PLAY_DATA       = "pd.dat";
    public const string PLAY_RECORD_DATA = "pr.dat";
    
    /// <summary>
    /// Static but not readonly, so the array itself or its entries can be changed at run time.
    /// </summary>
    public static string[] ALL_DATA = new string[] {
        MISC_DATA,
        AVATAR_DATA,
        ATTRIBUTE_DATA,
        PURCHASE_DATA,
        ICON_DATA,
        PLAY_DATA,
        PLAY_RECORD_DATA,
        USER_DATA
    };
}
