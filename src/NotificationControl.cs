using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Local notifications through UTNotifications: inbox messages are shown at once, and on quit a
/// challenge from a saved friend is scheduled for a day later.
/// </summary>
public static class NotificationControl
{
    public const int ID_INBOX_MESSAGE = 1;
    public const int ID_QUIT_GAME = 2;
    /// <summary>
    /// The quit-game reminder comes 24 hours after leaving.
    /// </summary>
    public const int QUIT_GAME_DELAY_SECONDS = 24 * 60 * 60;

    private static bool _isInit = false;

    private static UTNotifications.Manager Manager
    {
        get
        {
            UTNotifications.Manager l_manager = UTNotifications.Manager.Instance;
            if (!_isInit)
            {
                _isInit = true;
                l_manager.Initialize(false);
            }
            return l_manager;
        }
    }

    /// <summary>
    /// Cancels every scheduled notification, done when the game starts.
    /// </summary>
    public static void ClearAll()
    {
        Manager.CancelAllNotifications();
    }

    /// <summary>
    /// Schedules a match challenge from a random friend saved at the last social connection
    /// (StorageControl notification friends). Without saved friends nothing is scheduled.
    /// </summary>
    public static void NoficationQuitGameMessage()
    {
        List<List<string>> l_friends = StorageControl.Instance.GetNotificationFriends();
        if (l_friends.Count == 0)
            return;

        string l_name = l_friends[Random.Range(0, l_friends.Count)][1];
        string l_text = MessageConfig.GetMatchInitMessage(MessageConfig.MESSAGE_TYPE_MATCH_INIT, l_name);
        Manager.ScheduleNotification(QUIT_GAME_DELAY_SECONDS, ContentDictionary.GAME_TITLE, l_text, ID_QUIT_GAME);
    }

    public static void ReceiveInboxMessage(InboxMessageVO p_message)
    {
        if (p_message == null || p_message.message == null || p_message.message == string.Empty)
            return;

        Manager.ScheduleNotification(0, ContentDictionary.GAME_TITLE, p_message.message, ID_INBOX_MESSAGE);
    }
}
