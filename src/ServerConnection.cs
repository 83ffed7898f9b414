/*
 * Wraps a game server client as a Unity singleton and turns gameplay actions into named server
 * requests. Each public method builds a Hashtable payload of string values, usually keyed by the
 * current user id and game id, and hands it to the inherited SendRequest with a request name and
 * an optional callback. Profile updates are instead encoded as "key:value" pairs joined by "|" and
 * passed to the inherited UpdateMyProfile. Initialise registers the input and output field lists
 * for most request names in ServerConfig.FIELDS, and it runs once, inside the Instance getter,
 * before the instance is returned.
 */
using System.Collections;
using com.weldezo.server;
using UnityEngine;

public class ServerConnection : ServerWrapper
{
    /// <summary>
    /// Short wire keys for win/loss counts. The non-total four and the "total" four are sent by
    /// SubmitMyWinsLoses, each as a separate group.
    /// </summary>
    public const string EXHIBITION_WINS = "ew";
    public const string EXHIBITION_LOSES = "el";
    public const string TOURNAMENT_WINS = "tw";
    public const string TOURNAMENT_LOSES = "tl";
    public const string TOTAL_EXHIBITION_WINS = "tew";
    public const string TOTAL_EXHIBITION_LOSES = "tel";
    public const string TOTAL_TOURNAMENT_WINS = "ttw";
    public const string TOTAL_TOURNAMENT_LOSES = "ttl";
    /// <summary>
    /// Short wire keys for profile fields. They are joined with values as "key:value" in the
    /// profile update messages, and listed as the requested fields in the profile getters.
    /// </summary>
    public const string PROFILE_ID = "uid";
    public const string PROFILE_NAME = "name";
    public const string PROFILE_EXPERIENCE = "exp";
    public const string PROFILE_GENDER = "gender";        
    public const string PROFILE_COUNTRY = "country_zzz";
    public const string PROFILE_RANK = "country";
    public const string PROFILE_AVATAR_DATA = "av";
    public const string PROFILE_ATTRIBUTE_DATA = "ad";
    public const string PROFILE_PURCHASE_DATA = "pc";
    public const string PROFILE_PLAY_STYLE = "pt";
    public const string PROFILE_INDEX = "pi";

    public static string SERVER_URL = "http://game-server.example/game";
    public static string GAME_ID = "gvbtennis";
        
    /// <summary>
    /// Keys that the Initialise registrations list as request outputs. ICON is instead a payload
    /// key in UpdateMyAvatarIcon.
    /// </summary>
    public static string PLAYER_LIST = "ids";
    public static string WINNER = "winner";
    public static string CHALLENGERS = "challengers"; 
    public static string ICON = "ic";
    public static string RANKS = "ranks";
    
    /// <summary>
    /// Request names passed to SendRequest. Each matches the prefix of a FIELDS entry in
    /// Initialise, except SAVE_AVATAR_ICON, GET_AVATAR_ICON and the two game stats names.
    /// </summary>
    public const string SAVE_AVATAR_ICON = "saveAvatarIcon";
    public const string GET_AVATAR_ICON = "getAvatarIcon";
    public const string GET_PROFILE_INDEX = "getProfileIndex";
    public const string SUBMIT_PVP_MATCH = "submitPvPMatch";
    public const string GET_CHALLENGERS = "getChallengers";
    public const string GET_RANK_LIST = "getRankList";
    public const string GET_PLAYER_RANK_POINT = "getPlayerRank";
    public const string GET_GAME_STATS = "getGameStats";
    public const string GET_GAME_STATS_VERSION = "getGameStatsVersion";
    private static ServerConnection instance;
    private static int requestNumber;

    /// <summary>
    /// Lazily creates the single instance on first access. Initialise runs before the instance is
    /// first returned, so no caller sees it unconfigured. DontDestroyOnLoad keeps the host
    /// GameObject alive across scene loads, so later accesses reuse it instead of building a new
    /// one.
    /// </summary>
    public static ServerConnection Instance
    {
        get
        {
            if (instance == null)
            {                
                instance = new GameObject("ServerConnector").AddComponent<ServerConnection>();
                instance.Initialise(SERVER_URL, GAME_ID);
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }

    /// <summary>
    /// The base Initialise runs first with the URL and game id, then the FIELDS entries are added.
    /// Each key is a request name plus "input" or "output". For example "getChallengers" maps to
    /// "getChallengersinput" = { "uid" } and "getChallengersoutput" = { "challengers" }.
    /// </summary>
    public override void Initialise(string p_serverUrl, string p_gameId)
    {
        base.Initialise(p_serverUrl, p_gameId);

        // config for submitTotalWL

        ServerConfig.FIELDS["submitTotalWLinput"] = new[] { PROFILE_ID };
        ServerConfig.FIELDS["submitTotalWLoutput"] = new string[] { };

        ServerConfig.FIELDS["getTotalWLinput"] = new[] { PROFILE_ID };
        ServerConfig.FIELDS["getTotalWLoutput"] = new string[] { };

        ServerConfig.FIELDS["getPlayersAboveinput"] = new[] { PROFILE_ID };
        ServerConfig.FIELDS["getPlayersAboveoutput"] = new[] { PLAYER_LIST };

        ServerConfig.FIELDS["getPlayersBelowinput"] = new[] { PROFILE_ID };
        ServerConfig.FIELDS["getPlayersBelowoutput"] = new[] { PLAYER_LIST };

        ServerConfig.FIELDS["updateProfileinput"] = new[] { PROFILE_ID };
        ServerConfig.FIELDS["updateProfileoutput"] = new[] { PROFILE_INDEX };

        ServerConfig.FIELDS["getProfileinput"] = new[] { PROFILE_ID };
        ServerConfig.FIELDS["getProfileoutput"] = new[] { PROFILE_ID, "prof" };
        
        ServerConfig.FIELDS["getProfileIndexinput"] = new[] { PROFILE_ID };
        ServerConfig.FIELDS["getProfileIndexoutput"] = new[] { PROFILE_INDEX };

        // The input lists "uids", matching the key SubmitPvPMatch writes.
        ServerConfig.FIELDS["submitPvPMatchinput"] = new[]{ "uids" };
        ServerConfig.FIELDS["submitPvPMatchoutput"] = new[] { WINNER };
        
        ServerConfig.FIELDS["getChallengersinput"] = new[]{ PROFILE_ID };
        ServerConfig.FIELDS["getChallengersoutput"] = new[] { CHALLENGERS };

        ServerConfig.FIELDS["getRankListinput"] = new[] { PROFILE_ID };
        ServerConfig.FIELDS["getRankListoutput"] = new[] { PLAYER_LIST };

        ServerConfig.FIELDS["getPlayerRankinput"] = new[] { PROFILE_ID };
        ServerConfig.FIELDS["getPlayerRankoutput"] = new[] { RANKS };
    }

    /// <summary>
    /// Every payload carries uid and gid. Each flag adds its own group of four counts as strings.
    /// With both flags false only uid and gid go out. Both groups share the single "submitTotalWL"
    /// request name.
    /// </summary>
    public bool SubmitMyWinsLoses(ProfileWinsLoses p_wl, bool p_sendPvP, bool p_sendTotal, ServerRequestReturn p_callback)
    {        
        Hashtable payload = new Hashtable();
        payload[PROFILE_ID] = currentUserId;
        payload["gid"] = gameId;

        if (p_sendPvP)
        {
            payload[EXHIBITION_WINS] = p_wl.exhibitionWins.ToString();
            payload[EXHIBITION_LOSES] = p_wl.exhibitionLosses.ToString();
            payload[TOURNAMENT_WINS] = p_wl.tournamentWins.ToString();
            payload[TOURNAMENT_LOSES] = p_wl.tournamentLosses.ToString();
        }

        if (p_sendTotal)
        {
            payload[TOTAL_EXHIBITION_WINS] = p_wl.totalExhibitionWins.ToString();
            payload[TOTAL_EXHIBITION_LOSES] = p_wl.totalExhibitionLosses.ToString();
            payload[TOTAL_TOURNAMENT_WINS] = p_wl.totalTournamentWins.ToString();
            payload[TOTAL_TOURNAMENT_LOSES] = p_wl.totalTournamentLosses.ToString();
        }

        return SendRequest("submitTotalWL", payload, true, p_callback);
    }

    /// <summary>
    /// Sends only the user and game id under "getTotalWL". The reply is delivered through
    /// p_callback.
    /// </summary>
    public bool GetMyWinsLoses(ServerRequestReturn p_callback)
    {        
        Hashtable payload = new Hashtable();
        payload[PROFILE_ID] = currentUserId;
        payload["gid"] = gameId;

        return SendRequest("getTotalWL", payload, true, p_callback);
    }

    /// <summary>
    /// Same request as the three-argument overload with a null callback.
    /// </summary>
    public bool GetPlayersAbove(long p_experience, int p_numPlayers)
    {
        return GetPlayersAbove(p_experience, p_numPlayers, null);
    }

    /// <summary>
    /// Sends the given experience and requested count "n" as strings alongside the user and game
    /// id. The experience is the caller's value, not one read from the profile.
    /// </summary>
    public bool GetPlayersAbove(long p_experience, int p_numPlayers, ServerRequestReturn p_callback)
    {        
        Hashtable payload = new Hashtable();
        payload[PROFILE_ID] = currentUserId;
        payload["gid"] = gameId;
        payload[PROFILE_EXPERIENCE] = p_experience.ToString();
        payload["n"] = p_numPlayers.ToString();
        
        return SendRequest("getPlayersAbove", payload, true, p_callback);
    }

    /// <summary>
    /// Forwards with a null callback.
    /// </summary>
    public bool GetPlayersBelow(long p_experience, int p_numPlayers)
    {
        return GetPlayersBelow(p_experience, p_numPlayers, null);
    }

    /// <summary>
    /// Mirrors GetPlayersAbove with the same payload, but uses the "getPlayersBelow" request name.
    /// </summary>
    public bool GetPlayersBelow(long p_experience, int p_numPlayers, ServerRequestReturn p_callback)
    {        
        Hashtable payload = new Hashtable();
        payload[PROFILE_ID] = currentUserId;
        payload["gid"] = gameId;
        payload[PROFILE_EXPERIENCE] = p_experience.ToString();
        payload["n"] = p_numPlayers.ToString();

        return SendRequest("getPlayersBelow", payload, true, p_callback);
    }

    /// <summary>
    /// Requests the full field list, including purchase data, for the current user.
    /// </summary>
    public bool GetFullMyProfile(ServerRequestReturn p_callback)
    {
        string[] fields = new[] { PROFILE_NAME, PROFILE_EXPERIENCE, PROFILE_RANK, 
            PROFILE_PLAY_STYLE, PROFILE_AVATAR_DATA, PROFILE_ATTRIBUTE_DATA, PROFILE_PURCHASE_DATA };
        return GetProfile(currentUserId, fields, p_callback);
    }

    /// <summary>
    /// Same field list as GetFullMyProfile minus PROFILE_PURCHASE_DATA, for an arbitrary user id.
    /// </summary>
    public bool GetFullFriendProfile(string p_userId, ServerRequestReturn p_callback)
    {
        string[] fields = new[] { PROFILE_NAME, PROFILE_EXPERIENCE, PROFILE_RANK, 
            PROFILE_PLAY_STYLE, PROFILE_AVATAR_DATA, PROFILE_ATTRIBUTE_DATA };
        return GetProfile(p_userId, fields, p_callback);
    }

    public bool GetCurrentUserProfileIndex()
    {
        return GetCurrentUserProfileIndex(null);
    }

    /// <summary>
    /// Sent under GET_PROFILE_INDEX, whose registered output is PROFILE_INDEX.
    /// </summary>
    public bool GetCurrentUserProfileIndex(ServerRequestReturn p_callback)
    {
        Hashtable payload = new Hashtable();
        payload[PROFILE_ID] = currentUserId;
        payload["gid"] = gameId;

        return SendRequest(GET_PROFILE_INDEX, payload, true, p_callback);
    }

    public bool UpdateMyAvatarData(string p_data)
    {
        return UpdateMyProfile(PROFILE_AVATAR_DATA + ":" + p_data);
    }

    /// <summary>
    /// Concatenates a "key:value|" segment for each enabled flag, then strips the trailing "|". For
    /// example, avatar "x" plus attribute "y" gives "av:x|ad:y". At least one flag must be true:
    /// with all false the string is empty and Substring gets length -1, which throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public bool UpdateAvatarPurchaseAttribute(bool p_updateAvatar, string p_avatarData, bool p_updatePurchase, string p_purchaseData, bool p_updateAttribute, string p_attributeData)
    {
        string msg = string.Empty;

        if (p_updateAvatar)
        {
            msg += PROFILE_AVATAR_DATA + ":" + p_avatarData + "|";
        }        
        
        if (p_updatePurchase)
        {
            msg += PROFILE_PURCHASE_DATA + ":" + p_purchaseData + "|";
        }
        
        if (p_updateAttribute)
        {
            msg += PROFILE_ATTRIBUTE_DATA + ":" + p_attributeData + "|";
        }

        msg = msg.Substring(0, msg.Length - 1);
        return UpdateMyProfile(msg);
    }
    
    public bool UpdateMyAttributeData(string p_data)
    {
        return UpdateMyProfile(PROFILE_ATTRIBUTE_DATA + ":" + p_data);
    }            
    
    public bool UpdateMyPurchaseData(string p_data)
    {
        return UpdateMyProfile(PROFILE_PURCHASE_DATA + ":" + p_data);
    }

    public bool UpdateMyPlayStyle(string p_data)
    {
        return UpdateMyProfile(PROFILE_PLAY_STYLE + ":" + p_data);
    }

    /// <summary>
    /// Builds "exp:&lt;exp&gt;|pt:&lt;style&gt;" with no trailing separator, so no trimming is
    /// needed.
    /// </summary>
    public bool UpdateMyExpAndPlayStyle(string p_exp, string p_playStyle)
    {
        string msg = string.Empty;
        msg += PROFILE_EXPERIENCE + ":" + p_exp + "|";
        msg += PROFILE_PLAY_STYLE + ":" + p_playStyle;
        
        return UpdateMyProfile(msg);
    }

    /// <summary>
    /// Same pattern with three pairs. The rank value goes under PROFILE_RANK, whose wire key is
    /// "country".
    /// </summary>
    public bool UpdateMyExpRankAndPlayStyle(string p_exp, string p_rank, string p_playStyle)
    {
        string msg = string.Empty;
        msg += PROFILE_EXPERIENCE + ":" + p_exp + "|";
        msg += PROFILE_RANK + ":" + p_rank + "|";        
        msg += PROFILE_PLAY_STYLE + ":" + p_playStyle;

        return UpdateMyProfile(msg);
    }
    
    /// <summary>
    /// Writes all seven profile pairs in one message and is the only updater here that passes a
    /// callback to UpdateMyProfile.
    /// </summary>
    public bool UpdateMyFullProfile(string p_name, string p_exp, string p_rank, string p_attribute, 
                                    string p_playStyle, string p_avatarData, string p_purchaseData, 
                                    ServerRequestReturn p_callback)
    {
        string msg = string.Empty;
        msg += PROFILE_NAME + ":" + p_name + "|";
        msg += PROFILE_EXPERIENCE + ":" + p_exp + "|";
        msg += PROFILE_RANK + ":" + p_rank + "|";
        msg += PROFILE_ATTRIBUTE_DATA + ":" + p_attribute + "|";
        msg += PROFILE_PLAY_STYLE + ":" + p_playStyle + "|";
        msg += PROFILE_AVATAR_DATA + ":" + p_avatarData + "|";
        msg += PROFILE_PURCHASE_DATA + ":" + p_purchaseData;
        
        return UpdateMyProfile(msg, p_callback);
    }
    /// <summary>
    /// Uploads the icon string under ICON for the current user via SAVE_AVATAR_ICON.
    /// </summary>
    public bool UpdateMyAvatarIcon(string p_icon, ServerRequestReturn p_callback)
    {
        Hashtable payload = new Hashtable();
        payload[PROFILE_ID] = currentUserId;
        payload["gid"] = gameId;
        payload[ICON] = p_icon;


        return SendRequest(SAVE_AVATAR_ICON, payload, true, p_callback);
    }

    public bool GetMyAvatarIcon(ServerRequestReturn p_callback)
    {
        return GetAvatarIcon(currentUserId, p_callback);
    }

    /// <summary>
    /// Takes any user id, so GetMyAvatarIcon is just this call with currentUserId. The third
    /// SendRequest argument is false here, unlike the save call above.
    /// </summary>
    public bool GetAvatarIcon(string p_userId, ServerRequestReturn p_callback)
    {
        Hashtable payload = new Hashtable();
        
        payload[PROFILE_ID] = p_userId;
        payload["gid"] = gameId;

        return SendRequest(GET_AVATAR_ICON, payload, false, p_callback);
    }

    /// <summary>
    /// The winner is chosen before sending. With current user "a", opponent "b" and a player win,
    /// uids is "a,b" and winner is "a". On a loss, winner is "b". No callback is passed, so the
    /// three-argument SendRequest overload is used.
    /// </summary>
    public bool SubmitPvPMatch(string p_opponentId, bool p_isPlayerWin)
    {
        string winner = p_isPlayerWin ? currentUserId : p_opponentId;
        Hashtable payload = new Hashtable();
        payload[PROFILE_ID] = currentUserId;
        payload["gid"] = gameId;
        payload["uids"] = currentUserId + "," + p_opponentId;
        payload[WINNER] = winner;
        
        return SendRequest(SUBMIT_PVP_MATCH, payload, true);
    }

    public bool GetChallengers(ServerRequestReturn p_callback)
    {
        Hashtable payload = new Hashtable();
        payload[PROFILE_ID] = currentUserId;
        payload["gid"] = gameId;

        return SendRequest(GET_CHALLENGERS, payload, true, p_callback);
    }

    /// <summary>
    /// Both overloads use GET_RANK_LIST. This one omits "wk", while the next adds the week number
    /// as a string.
    /// </summary>
    public bool GetRankList(ServerRequestReturn p_callback)
    {
        Hashtable payload = new Hashtable();
        payload[PROFILE_ID] = currentUserId;
        payload["gid"] = gameId;

        return SendRequest(GET_RANK_LIST, payload, true, p_callback);
    }

    public bool GetRankList(int p_week, ServerRequestReturn p_callback) {

        Hashtable payload = new Hashtable();
        payload[PROFILE_ID] = currentUserId;
        payload["gid"] = gameId;
        payload["wk"] = p_week.ToString();

        return SendRequest(GET_RANK_LIST, payload, true, p_callback);
    }

    /// <summary>
    /// p_friendsId is placed under "uids" unchanged, so the caller supplies it in whatever form the
    /// server expects.
    /// </summary>
    public bool GetFriendsRankPoint(string p_friendsId, ServerRequestReturn p_callback)
    {
        Hashtable payload = new Hashtable();
        payload[PROFILE_ID] = currentUserId;
        payload["gid"] = gameId;
        payload["uids"] = p_friendsId;
                
        return SendRequest(GET_PLAYER_RANK_POINT, payload, true, p_callback);

    }

    /// <summary>
    /// The game data and game stats requests send only gid, with no user id, and pass false as the
    /// third SendRequest argument. The callback defaults to null.
    /// </summary>
    public bool GetServerGameDataVersion(ServerRequestReturn p_callback = null)
    {
        Hashtable payload = new Hashtable();
        payload["gid"] = gameId;

        return SendRequest("getGameDataVersion", payload, false, p_callback);
    }

    public bool GetServerGameData(ServerRequestReturn p_callback = null)
    {
        Hashtable payload = new Hashtable();
        payload["gid"] = gameId;

        return SendRequest("getGameData", payload, false, p_callback);
    }

    public bool GetServerGameStatsVersion(ServerRequestReturn p_callback = null)
    {
        Hashtable payload = new Hashtable();
        payload["gid"] = gameId;
        
        return SendRequest(GET_GAME_STATS_VERSION, payload, false, p_callback);
    }   
    
    public bool GetServerGameStats(ServerRequestReturn p_callback = null) {
        Hashtable payload = new Hashtable();
        payload["gid"] = gameId;
        
        return SendRequest(GET_GAME_STATS, payload, false, p_callback);
    }
    

    /// <summary>
    /// Overrides Log with an empty body, so every Log call dispatched to this instance produces no
    /// output.
    /// </summary>
    protected override void Log(string p_data) { }
    

}
