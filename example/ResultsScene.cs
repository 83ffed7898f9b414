/*
 * Builds the ResultsScreen scene. It first registers the icon atlas prefabs and builds the menu,
 * swapping the menu's share button for a hidden one that calls OnClickShareFacebook. It then
 * creates the ResultsScreen object inactive and wires its fields with Set: the sliding score
 * dialog, the stats and unlock dialogs, one trophy and one unlock icon per tournament, and the
 * shop, locker and next buttons. Fill runs on the screen only after these fields are set, and the
 * object is activated last.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The ResultsScreen scene: the score dialog (its tween starts the count-up when it has played in),
/// the level-up stats panel, the unlock dialog, the trophies, the shop and locker buttons, and the
/// icon atlases it loads.
/// </summary>
public static partial class SceneTable
{
    private static void ResultsScene()
    {
        ResultPrefabs();
        GameObject menu = Menu();
        // The share button takes the place of the blank one the menu was filled with.
        UnityEngine.Object.DestroyImmediate(menu.GetComponent<NavigationMenu>().btnShareFacebook);
        // The old button was destroyed, so the menu's field must be set again to this new object.
        GameObject share = Button("btnShareFacebook", menu.transform);
        share.AddComponent<ButtonKeyController>();
        share.GetComponent<UIButtonMessage>().functionName = "OnClickShareFacebook";
        share.SetActive(false);
        Set(menu.GetComponent<NavigationMenu>(), "btnShareFacebook", share);
        new GameObject("BallRenderers");
        new GameObject("RacketRenderers");

        GameObject obj = new GameObject("ResultsScreen");
        // Unity runs no Awake or OnEnable on components of an inactive object, so the screen's
        // scripts start only at activation, with every field already set.
        obj.SetActive(false);
        ResultsScreen screen = obj.AddComponent<ResultsScreen>();
        GameObject panel = new GameObject("Panel");
        panel.transform.parent = obj.transform;
        Set(screen, "screenTransitionTweens", new UITweener[] { panel.AddComponent<TweenPosition>() });

        GameObject dialog = new GameObject("endGameDialog");
        dialog.transform.parent = obj.transform;
        TweenPosition slide = dialog.AddComponent<TweenPosition>();
        // The dialog slides in from 800 units above its place over half a second, then calls
        // OnFinishTweenScoreDialog on the screen object.
        slide.from = new Vector3(0f, 800f, 0f);
        slide.duration = 0.5f;
        slide.eventReceiver = obj;
        slide.callWhenFinished = "OnFinishTweenScoreDialog";
        Set(screen, "endGameDialog", dialog);

        StatsAssignPanel stats = Dialog<StatsAssignPanel>("statsAssignPanel", obj.transform);
        Fill(stats, 1);
        Set(screen, "statsAssignPanel", stats);
        ItemUnlockDialog unlock = Dialog<ItemUnlockDialog>("itemUnlockDialog", obj.transform);
        GameObject icons = new GameObject("tournamentIconsHolder");
        icons.transform.parent = unlock.transform;
        Set(unlock, "tournamentIconsHolder", icons);
        // There is one icon sprite per tournament, indexed as the tournaments are, and they are
        // handed over as a List.
        UISprite[] tournamentIcons = new UISprite[TournamentProgression.tournaments.Length];
        for (int i = 0; i < tournamentIcons.Length; i++)
        {
            tournamentIcons[i] = new GameObject("tournamentIcon" + i).AddComponent<UISprite>();
            tournamentIcons[i].transform.parent = icons.transform;
        }
        Set(unlock, "tournamentIcons", new List<UISprite>(tournamentIcons));
        Fill(unlock, 1);
        Set(screen, "itemUnlockDialog", unlock);

        GameObject container = new GameObject("trophyContainer");
        container.transform.parent = obj.transform;
        container.SetActive(false);
        // There is one trophy per tournament. Each is hidden, and so is their container.
        Trophy[] trophies = new Trophy[TournamentProgression.tournaments.Length];
        for (int i = 0; i < trophies.Length; i++)
            trophies[i] = MakeTrophy("trophy" + i, container.transform);
        Set(screen, "trophyContainer", container);
        Set(screen, "trophies", trophies);

        // The shop and locker buttons start hidden and the next button visible. Each sends its
        // method to the screen object.
        Set(screen, "shopButton", KeyButton("shopButton", obj, "ShopScreen", false).gameObject);
        Set(screen, "lockerButton", KeyButton("lockerButton", obj, "LockerScreen", false).gameObject);
        Set(screen, "ui_nextButton", KeyButton("nextButton", obj, "SwitchScreen", true));
        Fill(screen, 0);
        obj.SetActive(true);
    }

    /// <summary>A dialog hidden until the screen slides it in.</summary>
    private static T Dialog<T>(string p_name, Transform p_parent) where T : Component
    {
        // The dialog is inactive at first, so the returned component's object stays hidden until
        // something activates it.
        GameObject dialog = new GameObject(p_name, typeof(TweenPosition));
        dialog.transform.parent = p_parent;
        dialog.SetActive(false);
        return dialog.AddComponent<T>();
    }

    /// <summary>A trophy whose one material takes the gold, silver or bronze texture.</summary>
    private static Trophy MakeTrophy(string p_name, Transform p_parent)
    {
        GameObject obj = new GameObject(p_name);
        obj.transform.parent = p_parent;
        obj.SetActive(false);
        // The one material has no shader. Trophy swaps in the texture of the colour it shows.
        obj.AddComponent<MeshRenderer>().materials = new Material[] { new Material((Shader)null) };
        Trophy trophy = obj.AddComponent<Trophy>();
        // Each colour gets a one-element array holding a 1x1 texture named after the colour, such
        // as "gold".
        foreach (string colour in new[] { "gold", "silver", "bronze" })
            Set(trophy, colour + "Textures", new Texture2D[] { new Texture2D(1, 1) { name = colour } });
        return trophy;
    }

    private static ButtonKeyController KeyButton(string p_name, GameObject p_target, string p_method, bool p_active)
    {
        GameObject button = Button(p_name, p_target.transform);
        UIButtonMessage message = button.GetComponent<UIButtonMessage>();
        message.target = p_target;
        message.functionName = p_method;
        button.SetActive(p_active);
        return button.AddComponent<ButtonKeyController>();
    }

    /// <summary>The icon atlases of the characters.</summary>
    private static void ResultPrefabs()
    {
        foreach (Gender gender in Enum.GetValues(typeof(Gender)))
        {
            // Values before Male, and Max itself, are skipped. For Male the key is
            // "atlas/MaleIconsAtlas".
            if (gender < Gender.Male || gender >= Gender.Max)
                continue;
            // TryAdd keeps any prefab already registered under that path.
            prefabs.TryAdd("atlas/" + gender + "IconsAtlas", () => new GameObject("IconsAtlas", typeof(UIAtlas)));
        }
    }
}
