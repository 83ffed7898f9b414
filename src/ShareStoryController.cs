using UnityEngine;
using com.weldezo.facebook;

/// <summary>
/// Posts the game's Facebook stories (Open Graph actions "&lt;namespace&gt;:&lt;action&gt;") through
/// FacebookWrapper.SendStory.
/// </summary>
public static class ShareStoryController
{
    /// <summary>
    /// The app's Open Graph namespace, set up on the Facebook app page.
    /// </summary>
    public const string APP_NAMESPACE = "YOUR_APP_NAMESPACE";

    public const string ACTION_BEAT = "beat";
    public const string ACTION_WIN = "win";
    public const string ACTION_REACH = "reach";

    /// <summary>
    /// "Beat a friend": p_opponentId is the beaten player's user id.
    /// </summary>
    public static void WinMatch(string p_opponentId)
    {
        SendStory(ACTION_BEAT, "profile", p_opponentId);
    }

    public static void WinTournament(string p_tournamentName)
    {
        SendStory(ACTION_WIN, "tournament", p_tournamentName);
    }

    public static void ReachLevel(int p_level)
    {
        SendStory(ACTION_REACH, "level", p_level.ToString());
    }

    private static void SendStory(string p_action, string p_field, string p_value)
    {
        WWWForm l_form = new WWWForm();
        l_form.AddField(p_field, p_value != null ? p_value : string.Empty);
        FacebookWrapper.Instance.SendStory(APP_NAMESPACE + ":" + p_action, l_form);
    }
}
