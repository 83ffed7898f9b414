using System;
using UnityEngine;

/// <summary>
/// The LeaderboardScreen scene: the leaderboard, mailbox and invite tabs, each a sliding panel with
/// its scroll view and grid, the play button, the stats panel, and the row prefabs the lists copy
/// (LeaderboardItem, InboxMessageItem, InviteFriendItem). The opponent's avatar is the `_selection`
/// character prefab, which the screen places.
/// </summary>
public static partial class SceneTable
{
    private static void LeaderboardScene()
    {
        Menu();
        Screen("LeaderboardScreen", typeof(LeaderboardScreen), screen =>
        {
            Transform root = screen.transform;
            UIGrid grid = TabList("leaderboardPanel", root, screen, "tweenLeaderboard");
            Set(screen, "draggablePanel", grid.transform.parent.GetComponent<UIScrollView>());
            Set(screen, "friendsGrid", grid);
            Set(screen, "leaderboardItemPrefab", LeaderboardRow());
            Set(screen, "inboxMessageDialog", ListDialog<InboxMessageDialog>("inboxMessageDialog", root, screen, "tweenMessage", InboxRow()));
            Set(screen, "inviteFriendsDialog", ListDialog<InviteFriendsDialog>("inviteFriendsDialog", root, screen, "tweenInvite", InviteRow()));
            string[] tabs = { "btnLeaderboard", "OnClickLeaderboard", "ui_leaderBoardButton", "btnMailbox", "OnClickMailbox", "ui_messageButton", "btnInviteFriend", "OnClickInviteFriend", "ui_inviteButton" };
            // The tabs and, at their right, the play button form a row for keys and gamepad.
            ButtonKeyController[] row = new ButtonKeyController[tabs.Length / 3 + 1];
            for (int i = 0; i < tabs.Length; i += 3)
            {
                ButtonKeyController tab = row[i / 3] = KeyButton(tabs[i], root, screen.gameObject, tabs[i + 1]);
                tab.GetComponentInChildren<UISprite>(true).spriteName = tabs[i].Substring(3);
                Set(screen, tabs[i], tab.gameObject);
                Set(screen, tabs[i + 2], tab);
            }
            // The opponent's place: its stats and loading spinner (the screen puts the avatar itself in the world).
            GameObject place = Child("avatarStats", root);
            Set(screen, "avatarStats", place);
            Set(screen, "avatarLoading", Child("avatarLoading", place.transform).transform);
            Set(screen, "statsPanel", Child("statsPanel", place.transform, typeof(StatsPanel)).GetComponent<StatsPanel>());
            ButtonKeyController play = KeyButton("btnPlay", root, screen.gameObject, "StartMatch");
            play.GetComponentInChildren<UISprite>(true).spriteName = "play";
            row[row.Length - 1] = play;
            Row(row, false);
            Set(screen, "buttonPlay", play.transform);
        });
    }

    /// <summary>A tab's sliding panel holding a scroll view and its grid.</summary>
    private static UIGrid TabList(string p_panel, Transform p_parent, Component p_screen, string p_tween)
    {
        GameObject panel = Child(p_panel, p_parent, typeof(TweenPosition));
        Set(p_screen, p_tween, panel.GetComponent<TweenPosition>());
        GameObject view = Child("dragPanel", panel.transform, typeof(UIScrollView));
        return Child("grid", view.transform, typeof(UIGrid)).GetComponent<UIGrid>();
    }

    /// <summary>The mailbox or invite dialog on its tab's panel, its list and row prefab set.</summary>
    private static T ListDialog<T>(string p_panel, Transform p_parent, Component p_screen, string p_tween, GameObject p_row) where T : Component
    {
        UIGrid grid = TabList(p_panel, p_parent, p_screen, p_tween);
        T dialog = grid.transform.parent.parent.gameObject.AddComponent<T>();
        Set(dialog, "draggablePanel", grid.transform.parent.GetComponent<UIScrollView>());
        Set(dialog, "grid", grid);
        Set(dialog, "itemPrefab", p_row);
        return dialog;
    }

    /// <summary>A list row: a button that selects it, dragged with the scroll view and reached by keys, with its sprites and labels.</summary>
    private static T ListRow<T>(string p_function, params string[] p_parts) where T : TournamentItem
    {
        GameObject row = new GameObject(typeof(T).Name, typeof(BoxCollider), typeof(UIButtonMessage), typeof(UIDragScrollView), typeof(ScrollButtonKeyController));
        row.GetComponent<UIButtonMessage>().functionName = p_function;
        T item = row.AddComponent<T>();
        foreach (string part in p_parts)
        {
            Type type = part == "face" ? typeof(UITexture) : part == "label" || part == "score" || part == "desc" ? typeof(UILabel) : typeof(UISprite);
            Set(item, part, Child(part, row.transform, type).GetComponent(type));
        }
        return item;
    }

    /// <summary>A button of a row, its handler on the list's screen; the named tick, hidden until the action is done, below it.</summary>
    private static void RowButton(Component p_item, string p_name, Transform p_parent, string p_function, string p_tick = null)
    {
        GameObject button = Button(p_name, p_parent);
        button.GetComponent<UIButtonMessage>().functionName = p_function;
        button.AddComponent<ButtonKeyController>();
        button.GetComponentInChildren<UISprite>(true).spriteName = p_name.Substring(3).ToLowerInvariant();
        if (p_tick != null)
        {
            UISprite tick = Child(p_tick, button.transform, typeof(UISprite)).GetComponent<UISprite>();
            tick.spriteName = "tick";
            tick.enabled = false;
            Set(p_item, p_tick, tick);
        }
        Set(p_item, p_name, button);
    }

    private static GameObject LeaderboardRow()
    {
        LeaderboardItem item = ListRow<LeaderboardItem>("OnLeaderboardItemSelected", "rank", "country", "back", "face", "label", "score");
        Transform social = Child("socialButtons", item.transform).transform;
        foreach (string action in new[] { "Gift", "Beg", "Taunt" })
            RowButton(item, "btn" + action, social, "OnLeaderboardSelect" + action, action.ToLowerInvariant() + "Tick");
        Fill(item, 1);
        return Host.Asset(item.gameObject);
    }

    private static GameObject InboxRow()
    {
        InboxMessageItem item = ListRow<InboxMessageItem>("OnMessageItemSelect", "checkBtn", "back", "face", "label");
        RowButton(item, "btnAccept", item.transform, "OnMessageAcceptSelect");
        RowButton(item, "btnClose", item.transform, "OnMessageCloseSelect");
        Fill(item, 1);
        return Host.Asset(item.gameObject);
    }

    private static GameObject InviteRow()
    {
        InviteFriendItem item = ListRow<InviteFriendItem>("OnInviteItemSelect", "checkBtn", "back", "face", "label", "country");
        RowButton(item, "btnInvite", item.transform, "OnInviteButtonSelect");
        Fill(item, 1);
        return Host.Asset(item.gameObject);
    }
}
