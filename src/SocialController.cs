using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.weldezo.facebook;
using com.weldezo.server;

/// <summary>
/// The game's social layer: Facebook sign-in through FacebookWrapper, friends and their daily
/// gift/beg/taunt/invite marks (kept in StorageControl), and the social messages and weekly
/// ranking on the game server (ServerConnection).
/// Login runs: Facebook login, my info, friend list, invitable friends, last week's rank list,
/// then sends "OnSocialConnected" (bool) to objectCallback.
/// </summary>
public class SocialController : MonoBehaviour
{
    private const string KEY_FIRST_TIME_CONNECT = "firstTimeConnectSocial";

    #region Instance
    private static SocialController instance;
    public static SocialController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("SocialController").AddComponent<SocialController>();
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }
    #endregion

    public LoadingDialog loadingDialog;
    public GameObject objectCallback;

    public int lastWeekRanking { get; private set; }

    private bool _isInit;
    private bool isLoggingIn;
    private bool isLoginPending;
    private bool isNewRankingWeek;

    #region Properties
    /// <summary>
    /// Signed in to Facebook, with the server user set from it.
    /// </summary>
    public bool isConnected
    {
        get { return FacebookWrapper.Instance.isLoggedIn && !string.IsNullOrEmpty(ServerConnection.Instance.currentUserId); }
    }

    public bool isInternetReachable
    {
        get { return Application.internetReachability != NetworkReachability.NotReachable; }
    }

    public FacebookUser currentUser
    {
        get { return FacebookWrapper.Instance.currentUser; }
    }

    public List<FacebookUser> playingFriends
    {
        get
        {
            List<FacebookUser> l_friends = FacebookWrapper.Instance.playingFriends;
            return (l_friends != null) ? l_friends : new List<FacebookUser>();
        }
    }

    /// <summary>
    /// The server's day number, which the friends' last*Day marks are compared with.
    /// </summary>
    public static int today
    {
        get { return ServerConnection.Instance.GetServerToday(); }
    }

    /// <summary>
    /// True until the first connection reward has been given; stored with Easy Save.
    /// </summary>
    public bool isFirstTimeConnectSocial
    {
        get { return !ES2.Exists(KEY_FIRST_TIME_CONNECT) || ES2.Load<bool>(KEY_FIRST_TIME_CONNECT); }
        set { ES2.Save<bool>(value, KEY_FIRST_TIME_CONNECT); }
    }

    /// <summary>
    /// True when last week's rank has been read and this week's reward is not given yet. Setting
    /// it false stores the week as rewarded.
    /// </summary>
    public bool isNewRankingRewardWeek
    {
        get { return isNewRankingWeek; }
        set
        {
            isNewRankingWeek = value;
            if (!value)
            {
                StorageControl.Instance.SaveWeeklyRankingReward(ServerConnection.Instance.GetServerWeek());
            }
        }
    }
    #endregion

    #region Init
    /// <summary>
    /// Starts Facebook and the server connection. Signs in again by itself only when
    /// AUTO_CONNECT_SOCIAL is on and the player was connected last time.
    /// </summary>
    public void Initialise()
    {
        if (_isInit) return;
        _isInit = true;

        lastWeekRanking = -1;
        FacebookWrapper.Instance.OnFacebookCallback -= OnFacebookCallback;
        FacebookWrapper.Instance.OnFacebookCallback += OnFacebookCallback;
        ServerConnection.Instance.Initialise(ServerConnection.SERVER_URL, ServerConnection.GAME_ID);

        isLoginPending = GameConfig.AUTO_CONNECT_SOCIAL && StorageControl.Instance.socialConnected;
        if (isLoginPending)
        {
            isLoggingIn = true;
        }
        FacebookWrapper.Instance.Initialise();
        if (isLoginPending && FacebookWrapper.Instance.isInit)
        {
            StartFacebookLogin();
        }
    }
    #endregion

    #region Login
    public void Login()
    {
        Initialise();

        if (isConnected)
        {
            FinishLogin(true, null);
            return;
        }

        if (!isInternetReachable)
        {
            FinishLogin(false, ContentDictionary.TEXT_SERVER_NO_INTERNET);
            return;
        }

        if (loadingDialog != null)
        {
            loadingDialog.Show(ContentDictionary.TEXT_CONNECTING, true);
        }

        if (isLoggingIn)
        {
            return;
        }
        isLoggingIn = true;

        if (FacebookWrapper.Instance.isInit)
        {
            StartFacebookLogin();
        }
        else
        {
            isLoginPending = true;
        }
    }

    private void StartFacebookLogin()
    {
        isLoginPending = false;
        FacebookWrapper.Instance.Login();
    }

    private void OnFacebookCallback(FacebookEvent p_event, Hashtable p_result)
    {
        if (p_event == FacebookEvent.INIT)
        {
            if (isLoginPending)
            {
                StartFacebookLogin();
            }
            return;
        }

        if (!isLoggingIn)
        {
            return;
        }

        bool l_hasError = p_result == null || p_result.ContainsKey(FacebookResponseParams.ERROR);
        switch (p_event)
        {
            case FacebookEvent.LOGIN:
                if (l_hasError || !(p_result[FacebookResponseParams.IS_LOGGED_IN] is bool) || !(bool)p_result[FacebookResponseParams.IS_LOGGED_IN])
                {
                    StorageControl.Instance.SaveSocialConnection(false);
                    FinishLogin(false, ContentDictionary.TEXT_FACEBOOK_ERROR_LOGIN);
                    return;
                }
                SetDialogText(ContentDictionary.TEXT_GETTING_INFO);
                FacebookWrapper.Instance.GetMyUserInfo();
                break;

            case FacebookEvent.MY_INFO:
                if (l_hasError || currentUser == null)
                {
                    FinishLogin(false, ContentDictionary.TEXT_FACEBOOK_ERROR_GENERAL);
                    return;
                }
                ServerConnection.Instance.currentUserId = currentUser.id;
                SetDialogText(ContentDictionary.TEXT_SERVER_CONNECTING);
                FacebookWrapper.Instance.GetMyFriendList();
                break;

            case FacebookEvent.FRIEND_LIST:
                // A friend list error still connects, with no friends.
                LoadFriendMarks(playingFriends);
                if (playingFriends.Count > 0)
                {
                    ServerConnection.Instance.SyncFriends(GetPlayingFriendsId().ToArray());
                }
                FacebookWrapper.Instance.GetInvitableFriends();
                break;

            case FacebookEvent.INVITE_LIST:
                LoadFriendMarks(FacebookWrapper.Instance.invitableFriends);
                SetDialogText(ContentDictionary.TEXT_SERVER_WEEKLY_RANKING);
                // The server time comes first, so the week is the server's and an unreachable
                // server ends the login instead of leaving the request queued.
                if (ServerConnection.Instance.isTimeSet)
                {
                    RequestLastWeekRanking();
                }
                else
                {
                    ServerConnection.Instance.RequestServerTime(OnGetServerTime);
                }
                break;
        }
    }

    private void OnGetServerTime(ServerResponse p_response)
    {
        if (p_response.error)
        {
            OnGetLastWeekRanking(p_response);
        }
        else if (isLoggingIn)
        {
            RequestLastWeekRanking();
        }
    }

    private void RequestLastWeekRanking()
    {
        ServerConnection.Instance.GetRankList(ServerConnection.Instance.GetServerWeek() - 1, OnGetLastWeekRanking);
    }

    /// <summary>
    /// lastWeekRanking is the player's 1-based place in last week's "uid:points" list, or -1.
    /// </summary>
    private void OnGetLastWeekRanking(ServerResponse p_response)
    {
        if (!isLoggingIn) return;

        lastWeekRanking = -1;
        string l_list = p_response.error ? null : p_response.GetOutputString(ServerConnection.PLAYER_LIST, null);
        if (l_list != null && currentUser != null)
        {
            int l_position = 0;
            foreach (string l_entry in l_list.Split(','))
            {
                if (l_entry == string.Empty) continue;
                l_position++;
                if (l_entry.Split(':')[0] == currentUser.id)
                {
                    lastWeekRanking = l_position;
                    break;
                }
            }
        }

        int l_week = ServerConnection.Instance.GetServerWeek();
        isNewRankingWeek = lastWeekRanking > 0 && StorageControl.Instance.GetWeeklyRankingReward() < l_week;

        FinishLogin(true, null);
    }

    /// <summary>
    /// Ends a login: remembers a success for the next start, hides (or shows the error on) the loading
    /// dialog and tells objectCallback through "OnSocialConnected".
    /// </summary>
    private void FinishLogin(bool p_success, string p_errorText)
    {
        isLoggingIn = false;
        isLoginPending = false;
        if (p_success)
        {
            StorageControl.Instance.SaveSocialConnection(true);
        }

        if (loadingDialog != null)
        {
            if (p_success)
            {
                loadingDialog.SetActive(false);
            }
            else
            {
                loadingDialog.Show(p_errorText, false, true, 2f);
            }
        }

        Debug.Log("SocialController: connected " + p_success + (p_success ? " as " + currentUser.id : " - " + p_errorText));

        if (objectCallback != null)
        {
            objectCallback.SendMessage("OnSocialConnected", p_success);
        }
    }

    private void SetDialogText(string p_text)
    {
        if (loadingDialog != null)
        {
            loadingDialog.SetText(p_text);
        }
    }
    #endregion

    #region Friends
    public List<string> GetPlayingFriendsId()
    {
        List<string> l_ids = new List<string>();
        foreach (FacebookUser l_user in playingFriends)
        {
            l_ids.Add(l_user.id);
        }
        return l_ids;
    }

    /// <summary>
    /// Invitable friends not invited yet today.
    /// </summary>
    public List<FacebookUser> GetInviteFriends()
    {
        List<FacebookUser> l_friends = new List<FacebookUser>();
        if (FacebookWrapper.Instance.invitableFriends == null) return l_friends;

        int l_today = today;
        foreach (FacebookUser l_user in FacebookWrapper.Instance.invitableFriends)
        {
            if (l_user.IsInvitable(l_today))
            {
                l_friends.Add(l_user);
            }
        }
        return l_friends;
    }

    /// <summary>
    /// Sends a Facebook app request with a random invite message.
    /// </summary>
    public void SendRequest(string[] p_ids)
    {
        FacebookWrapper.Instance.SendRequest(ContentDictionary.GAME_TITLE, MessageConfig.GetFullMessage(MessageConfig.RandomInviteMessages()), MessageConfig.MESSAGE_TYPE_INVITE, p_ids);
    }

    public void MarkInvitedFriends(List<string> p_ids)
    {
        int l_today = today;
        foreach (string l_id in p_ids)
        {
            FacebookUser l_user = FacebookWrapper.Instance.FindUserById(l_id);
            if (l_user == null) continue;
            l_user.lastInvitedDay = l_today;
            StorageControl.Instance.SaveFacebookUser(l_id, l_user.Save());
        }
    }

    public void MarkGiftedFriend(string p_id)
    {
        FacebookUser l_user = FacebookWrapper.Instance.FindUserById(p_id);
        if (l_user == null) return;
        l_user.lastGiftedDay = today;
        StorageControl.Instance.SaveFacebookUser(p_id, l_user.Save());
    }

    public void MarkBeggedFriend(string p_id)
    {
        FacebookUser l_user = FacebookWrapper.Instance.FindUserById(p_id);
        if (l_user == null) return;
        l_user.lastBeggedDay = today;
        StorageControl.Instance.SaveFacebookUser(p_id, l_user.Save());
    }

    public void MarkTauntedFriend(string p_id)
    {
        FacebookUser l_user = FacebookWrapper.Instance.FindUserById(p_id);
        if (l_user == null) return;
        l_user.lastTauntedDay = today;
        StorageControl.Instance.SaveFacebookUser(p_id, l_user.Save());
    }

    private void LoadFriendMarks(List<FacebookUser> p_users)
    {
        if (p_users == null) return;
        foreach (FacebookUser l_user in p_users)
        {
            l_user.Load(StorageControl.Instance.GetFacebookUser(l_user.id));
        }
    }
    #endregion

    #region Server messages
    /// <summary>
    /// Asks for the inbox; the answer goes to p_callback and to ServerConnection's
    /// OnServerRequestReturn listeners.
    /// </summary>
    public void GetInboxMesssages(ServerWrapper.ServerRequestReturn p_callback = null)
    {
        ServerConnection.Instance.GetMyInbox(p_callback);
    }

    public void AcceptMesssages(string[] p_messageIds)
    {
        ServerConnection.Instance.AcceptMyMessages(p_messageIds);
    }

    public void SendGiftMessage(string[] p_ids)
    {
        ServerConnection.Instance.SendMessagesFromMe(p_ids, "0", MessageConfig.RandomGiftMessages());
    }

    public void SendBegMessage(string[] p_ids)
    {
        ServerConnection.Instance.SendMessagesFromMe(p_ids, "0", MessageConfig.RandomBegMessages());
    }

    public void SendTauntMessage(string[] p_ids)
    {
        ServerConnection.Instance.SendMessagesFromMe(p_ids, "0", MessageConfig.RandomTauntMessages());
    }
    #endregion
}
