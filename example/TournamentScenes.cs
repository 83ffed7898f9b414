using UnityEngine;

/// <summary>
/// The world map's tournament choice, in the WorldMap scene beside the match select and hidden
/// until the tournament button opens it, and the TournamentScreen scene: the tournament's name, its
/// ladder, the next opponent, the prize, play and back. Both list TournamentItem rows.
/// </summary>
public static partial class SceneTable
{
    private static WorldMapScreen WorldMapChoice(Transform p_parent)
    {
        GameObject obj = new GameObject("worldMapScreen");
        obj.transform.parent = p_parent;
        obj.SetActive(false);
        WorldMapScreen choice = obj.AddComponent<WorldMapScreen>();
        Set(choice, "tournamentsGrid", Child("tournamentsGrid", obj.transform, typeof(UIGrid)).GetComponent<UIGrid>());
        Set(choice, "tournamentItemPrefab", TournamentRow("OnSelectTournament"));
        ButtonKeyController close = KeyButton("btnClose", obj.transform, obj, "OnClickClose");
        close.isDefaultBackUI = true;
        Set(choice, "ui_closeButton", close);
        return choice;
    }

    private static void TournamentScene()
    {
        NavigationMenu navigation = Menu().GetComponent<NavigationMenu>();
        Screen("TournamentScreen", typeof(TournamentScreen), screen =>
        {
            Set(screen, "ladderGrid", Child("ladderGrid", screen.transform, typeof(UIGrid)).GetComponent<UIGrid>());
            Set(screen, "tournamentItemPrefab", TournamentRow(null));
            ButtonKeyController play = KeyButton("btnPlay", screen.transform, screen.gameObject, "StartMatch");
            play.GetComponentInChildren<UISprite>(true).spriteName = "play";
            Row(new[] { KeyButton("btnBack", screen.transform, navigation.gameObject, "BackScreen"), play }, false);
            Set(screen, "ui_playButton", play);
        });
    }

    /// <summary>A tournament or ladder row: its back, rank, name and description.</summary>
    private static GameObject TournamentRow(string p_function)
    {
        TournamentItem item = ListRow<TournamentItem>(p_function, "back", "rank", "label", "desc");
        Fill(item, 1);
        return Host.Asset(item.gameObject);
    }
}
