/*
 * Keeps the player's local flags and small lists through ES2 calls under fixed string keys, and
 * four server game-config values through PlayerPrefs. A lazily created singleton reads the profile
 * index and social-connection flag into public fields on first access; the other getters read
 * their key on every call and return a default when it is absent. Lists are flattened into
 * delimited strings: inbox messages joined by commas, and friend or leaderboard pairs written as
 * id,name and joined by '|'. The one-way flag setters write a fixed value once and ignore the
 * value assigned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.weldezo.facebook;

public class StorageControl
{
    public StorageControl ()
    {
    }

    #region Instance
    static StorageControl instance;
    /// <summary>
    /// Built and initialised on first access; CallDispose clears the reference, so the next access
    /// builds a new instance that reads the stored values again.
    /// </summary>
    public static StorageControl Instance
    {
        get
        {
            if (instance == null) {
                instance = new StorageControl ();
                instance.Initialize ();
            }
            return instance;
        }
    }
    #endregion

    #region Init
    /// <summary>
    /// Makes Initialize run its loads once per instance.
    /// </summary>
    private bool _isInit;

    public void Initialize ()
    {
        if (_isInit)
            return;
        _isInit = true;
        GetProfileIndex ();
        GetSocialConnection ();
    }

    public void CallDispose ()
    {
        instance = null;
    }

    /// <summary>
    /// Writes -1 and false rather than deleting those keys, then removes the four server config
    /// keys from PlayerPrefs.
    /// </summary>
    public void Reset ()
    {
        SaveProfileIndex (-1);
        SaveSocialConnection (false);
        ClearServerGameConfigData ();
    }

    /// <summary>
    /// -1 means no profile.
    /// </summary>
    public long profileIndex = -1;
    public long GetProfileIndex ()
    {
        // Both av.dat and ProfileIndex must exist; otherwise -1 is returned and the field keeps
        // whatever value it had.
        if (!ES2.Exists ("av.dat"))
            return -1;

        if (!ES2.Exists ("ProfileIndex"))
            return -1;
        profileIndex = ES2.Load<long> ("ProfileIndex");

        return profileIndex;
    }
    public void SaveProfileIndex (long p_index)
    {
        profileIndex = p_index;
        ES2.Save<long> (profileIndex, "ProfileIndex");
    }
    /// <summary>
    /// Adds one to the in-memory value, so starting from -1 the first saved index is 0.
    /// </summary>
    public void IncreaseProfileIndex ()
    {
        profileIndex += 1;
        ES2.Save<long> (profileIndex, "ProfileIndex");
    }

    public bool socialConnected = false;
    /// <summary>
    /// As in GetProfileIndex, a missing key returns false without touching socialConnected.
    /// </summary>
    public bool GetSocialConnection ()
    {
        if (!ES2.Exists ("SocialConnection"))
            return false;

        socialConnected = ES2.Load<bool> ("SocialConnection");

        return socialConnected;
    }
    public void SaveSocialConnection (bool p_connected)
    {
        socialConnected = p_connected;
        ES2.Save<bool> (p_connected, "SocialConnection");
    }

    public bool GetSyncedFriend (string p_userId)
    {
        return false;
    }

    public void SaveSyncedFriend (string p_userId)
    {
    }

    /// <summary>
    /// Each user's data sits under "fbuser_" plus the id; null means nothing is saved for that id.
    /// </summary>
    public string GetFacebookUser (string p_userId)
    {
        if (!ES2.Exists ("fbuser_" + p_userId))
            return null;

        return ES2.Load<string> ("fbuser_" + p_userId);
    }

    public void SaveFacebookUser (string p_userId, string p_data)
    {
        ES2.Save<string> (p_data, "fbuser_" + p_userId);
    }

    public List<InboxMessageVO> GetInboxMessages ()
    {
        List<InboxMessageVO> l_list = new List<InboxMessageVO> ();
        if (!ES2.Exists ("inboxMessages"))
            return l_list;

        string l_data = ES2.Load<string> ("inboxMessages");
        if (l_data == null || l_data == string.Empty)
            return l_list;

        // Messages are split on commas, so a message's Save string must contain none, or it comes
        // back as two messages.
        string[] l_messages = l_data.Split (',');
        foreach (string msg in l_messages) {
            l_list.Add (new InboxMessageVO (msg));
        }
        return l_list;
    }

    public void SaveInboxMessages (List<InboxMessageVO> p_messages)
    {
        // Null or empty input saves an empty string, which GetInboxMessages reads back as an empty
        // list.
        if (p_messages == null || p_messages.Count == 0) {
            ES2.Save (string.Empty, "inboxMessages");
            return;
        }

        string l_data = string.Empty;
        // Joins with commas and no leading separator: three messages give a,b,c.
        for (int i = 0, cnt = p_messages.Count; i < cnt; i++) {
            if (i == 0)
                l_data += p_messages [i].Save ();
            else
                l_data += "," + p_messages [i].Save ();
        }

        ES2.Save (l_data, "inboxMessages");
    }

    public int GetWeeklyRankingReward ()
    {
        // -1 when no week has been saved yet.
        if (!ES2.Exists ("weeklyRankingReward"))
            return -1;

        return ES2.Load<int> ("weeklyRankingReward");
    }

    public void SaveWeeklyRankingReward (int p_week)
    {
        ES2.Save<int> (p_week, "weeklyRankingReward");
    }

    public void SaveNotificationFriends (List<FacebookUser> p_friends)
    {
        string data = string.Empty;
        // Null users are skipped; each entry is id,name and entries are joined by '|', for example
        // id1,nameA|id2,nameB.
        foreach (FacebookUser user in p_friends) {
            if (user == null)
                continue;
            if (data == string.Empty)
                data += user.id + "," + user.name;
            else
                data += "|" + user.id + "," + user.name;
        }

        ES2.Save (data, "notificationFriends");
    }

    public List<List<string>> GetNotificationFriends ()
    {
        List<List<string>> users = new List<List<string>> ();

        if (!ES2.Exists ("notificationFriends"))
            return users;

        string data = ES2.Load<string> ("notificationFriends");
        if (data == null || data == string.Empty)
            return users;
        string[] userData = data.Split ('|');

        foreach (string userStr in userData) {
            // Pieces shorter than 5 characters are skipped, user[1] requires a comma in each kept
            // piece, and a name containing a comma is cut at that comma.
            if (userStr.Length < 5)
                continue;
            string[] user = userStr.Split (',');
            users.Add (new List<string> (){ user [0], user [1] });
        }

        return users;
    }

    public void SaveLeaderboardPlayers (List<List<string>> p_users)
    {
        // Null or empty input leaves the saved list as it was, unlike SaveNotificationFriends.
        if (p_users == null || p_users.Count == 0)
            return;

        string data = string.Empty;
        foreach (List<string> user in p_users) {
            // Only two-item entries are written, as id,name pairs joined by '|'.
            if (user == null || user.Count != 2)
                continue;
            if (data == string.Empty)
                data += user [0] + "," + user [1];
            else
                data += "|" + user [0] + "," + user [1];
        }

        ES2.Save (data, "leaderboardPlayers");
    }

    public List<List<string>> GetLeaderboardPlayers ()
    {
        List<List<string>> users = new List<List<string>> ();

        if (!ES2.Exists ("leaderboardPlayers"))
            return users;

        string data = ES2.Load<string> ("leaderboardPlayers");
        if (data == null || data == string.Empty)
            return users;

        string[] userData = data.Split ('|');

        foreach (string userStr in userData) {
            // Same filter and split as GetNotificationFriends.
            if (userStr.Length < 5)
                continue;
            string[] user = userStr.Split (',');
            users.Add (new List<string> (){ user [0], user [1] });
        }

        return users;
    }

    #endregion

    #region Apptentive

    public void RatedApp ()
    {
        ES2.Save ("true", "ratedApp");
    }

    public void DontAskRateAgain ()
    {
        ES2.Save ("true", "dontAskRate");
    }

    /// <summary>
    /// True once RatedApp or DontAskRateAgain has run; only the key's presence is checked, not its
    /// value.
    /// </summary>
    public bool DontShowRate ()
    {
        if (ES2.Exists ("ratedApp") || ES2.Exists ("dontAskRate"))
            return true;
        return false;
    }

    public void SaveLastTimeShowRateDialog (DateTime p_time)
    {
        // Stored as ticks so the getter can rebuild the DateTime; the DateTime Kind is not kept.
        ES2.Save<long> (p_time.Ticks, "lastTimeShowingRateDialog");
    }

    public DateTime GetLastTimeShowRateDialog ()
    {
        // DateTime.MinValue means no time was saved.
        if (!ES2.Exists ("lastTimeShowingRateDialog"))
            return DateTime.MinValue;
        return new DateTime (ES2.Load<long> ("lastTimeShowingRateDialog"));
    }

    #endregion

    #region Tutorial
    public void SaveInitInstallDay (DateTime p_time)
    {
        // Only the first call writes, so the earliest day is kept.
        if (!ES2.Exists ("initInstallDay"))
            ES2.Save<long> (p_time.Ticks, "initInstallDay");
    }

    public DateTime GetInitInstallDay ()
    {
        if (!ES2.Exists ("initInstallDay"))
            return DateTime.MinValue;
        return new DateTime (ES2.Load<long> ("initInstallDay"));
    }
    #endregion

    #region Game Info

    /// <summary>
    /// The setter ignores the value and writes true once; from then on the getter returns true.
    /// </summary>
    public bool openedCharacterSelection {
        get {
            if (!ES2.Exists ("openedCharacterSelection"))
                return false;

            return ES2.Load<bool> ("openedCharacterSelection");
        }
        set {
            if (!ES2.Exists ("openedCharacterSelection"))
                ES2.Save (true, "openedCharacterSelection");
        }
    }

    /// <summary>
    /// A missing key reads as true, and any set writes false once, so this turns false for good;
    /// the other firstTime flags below work the same way.
    /// </summary>
    public bool firstTimePlayed {
        get {
            if (!ES2.Exists ("firstTimePlayed"))
                return true;

            return ES2.Load<bool> ("firstTimePlayed");
        }
        set {
            if (!ES2.Exists ("firstTimePlayed"))
                ES2.Save (false, "firstTimePlayed");
        }
    }

    public bool DontAskAge {
        get {
            if (!ES2.Exists ("DontAskAge"))
                return false;

            return ES2.Load<bool> ("DontAskAge");
        }
        set {
            if (!ES2.Exists ("DontAskAge"))
                ES2.Save (true, "DontAskAge");
        }
    }

    /// <summary>
    /// One key per index, such as firstTimeTournament2; it stays true until savefirstTimeTournament
    /// writes false for that index.
    /// </summary>
    public bool firstTimeTournament (int index)
    {
        if (!ES2.Exists ("firstTimeTournament" + index))
            return true;

        return ES2.Load<bool> ("firstTimeTournament" + index);
    }

    public void savefirstTimeTournament (int index)
    {
        if (!ES2.Exists ("firstTimeTournament" + index))
            ES2.Save (false, "firstTimeTournament" + index);
    }

    public bool firstTimeAfterTutorial {
        get {
            if (!ES2.Exists ("firstTimeAfterTutorial"))
                return true;

            return ES2.Load<bool> ("firstTimeAfterTutorial");
        }
        set {
            if (!ES2.Exists ("firstTimeAfterTutorial"))
                ES2.Save (false, "firstTimeAfterTutorial");
        }
    }

    public bool firstTimeStadium (int index)
    {
        if (!ES2.Exists ("firstTimeStadium" + index))
            return true;

        return ES2.Load<bool> ("firstTimeStadium" + index);
    }

    public void savefirstTimeStadium (int index)
    {
        if (!ES2.Exists ("firstTimeStadium" + index))
            ES2.Save (false, "firstTimeStadium" + index);
    }

    public bool firstTimeInShop {
        get {
            if (!ES2.Exists ("firstTimeInShop"))
                return true;

            return ES2.Load<bool> ("firstTimeInShop");
        }
        set {
            if (!ES2.Exists ("firstTimeInShop"))
                ES2.Save (false, "firstTimeInShop");
        }
    }

    public bool firstTimePowerShot {
        get {
            if (!ES2.Exists ("firstTimePowerShot"))
                return true;

            return ES2.Load<bool> ("firstTimePowerShot");
        }
        set {
            if (!ES2.Exists ("firstTimePowerShot"))
                ES2.Save (false, "firstTimePowerShot");
        }
    }

    #endregion

    #region GameConfiguration
    /// <summary>
    /// -1 and an empty string mean nothing is stored, which ClearServerGameConfigData restores by
    /// deleting the keys.
    /// </summary>
    public static int gameDataVersion {
        get{ return PlayerPrefs.GetInt ("gameDataVer", -1); }
        set{ PlayerPrefs.SetInt ("gameDataVer", value); }
    }

    public static string gameData {
        get{ return PlayerPrefs.GetString ("gameData", string.Empty); }
        set{ PlayerPrefs.SetString ("gameData", value); }
    }

    public static int gameStatsVersion {
        get{ return PlayerPrefs.GetInt ("gameStatsVer", -1); }
        set{ PlayerPrefs.SetInt ("gameStatsVer", value); }
    }

    public static string gameStats {
        get{ return PlayerPrefs.GetString ("gameStats", string.Empty); }
        set{ PlayerPrefs.SetString ("gameStats", value); }
    }

    #endregion

    /// <summary>
    /// The restore button shows while the counter is absent or 1, and hides once it reaches 2.
    /// </summary>
    public bool IsShowIOSRestoreButton ()
    {
        if (!ES2.Exists ("iosRestoreCounter"))
            return true;
        return ES2.Load<int> ("iosRestoreCounter") < 2;
    }

    public void IncreaseIOSRestoreButtonCounter ()
    {
        // Starts at 1 when no counter exists, so two calls hide the button.
        int count = 1;
        if (ES2.Exists ("iosRestoreCounter")) {
            count = ES2.Load<int> ("iosRestoreCounter") + 1;
        }
        ES2.Save<int> (count, "iosRestoreCounter");
    }

    public static void ClearServerGameConfigData ()
    {
        PlayerPrefs.DeleteKey ("gameDataVer");
        PlayerPrefs.DeleteKey ("gameData");
        PlayerPrefs.DeleteKey ("gameStatsVer");
        PlayerPrefs.DeleteKey ("gameStats");
    }

    /// <summary>
    /// Flushes PlayerPrefs, where the game-config properties are kept.
    /// </summary>
    public static void Save ()
    {
        PlayerPrefs.Save ();
    }
}
