/*
 * Checks menu flows and key and gamepad navigation through text-command Game runs, and the rules
 * behind them in-process. Scenes pulls the scene names out of a run's "scene: " lines, so tests
 * compare the sequence of screens reached. Runs of the same Game share its data folder, so saved
 * toggles, install day and rate-prompt times carry from one Run to the next. MenuRuleTests gives
 * each Load a fresh temporary data folder, loads a scene, and sends button messages with Tap to
 * check single rules: the pro-feature gate, mode choice, rate prompt conditions, controller slots
 * and scroll-into-view.
 */
using System;
using System.IO;
using System.Linq;
using com.braravan.gamecontroller;
using UnityEngine;
using Xunit;

/// <summary>The menus (J16, J19-J21) and their key and gamepad navigation (J23), run from the start.</summary>
public class MenuTests
{
    private static string[] Scenes(string p_output)
    {
        // Substring(7) removes the seven characters of "scene: ".
        return p_output.Split('\n').Where(l => l.StartsWith("scene: ")).Select(l => l.Substring(7).Trim()).ToArray();
    }

    [Fact]
    public void ScreensChangeAfterTheirTweensAndEscapeAndF8Work()
    {
        using (Game game = new Game())
        {
            // The first show comes before the 0.7-second tween, so it is still HomeScreen. Escape
            // leads from ControlsScreen to WorldMap and then to HomeScreen, and F8 opens the Menu
            // panel without changing scene.
            string output = game.Run("send HomeScreen StartMatch", "show", "wait 0.7", "show",
                "load WorldMap", "send WorldMap OnClickButtonMatchMode", "wait 1", "show",
                "key Escape", "wait 1", "show", "key Escape", "wait 1", "show", "key F8", "show");
            Assert.Equal(new[] { "HomeScreen", "GenderSelect", "ControlsScreen", "WorldMap", "HomeScreen", "HomeScreen" }, Scenes(output));
            Assert.Contains("panel: Menu", output.Split("scene: ").Last());
            Assert.DoesNotContain("Exception", output);
        }
    }

    [Fact]
    public void MusicAndSoundTogglesSwitchVolumesAndSpritesAndAreSaved()
    {
        using (Game game = new Game())
        {
            // Both toggles set volume 0 in the first run; the second run on the same data folder
            // starts with them still off.
            string first = game.Run("show", "send optionsWindow ToggleMusic", "send optionsWindow ToggleSound", "show", "quit");
            Assert.Contains("btnMusic: [musicOn]", first);
            Assert.Contains("Audio: volume Music 0", first);
            Assert.Contains("Audio: volume sfx 0", first);
            string second = game.Run("show", "quit");
            Assert.Contains("Audio: volume Music 0", second);
            Assert.DoesNotContain("btnMusic: [musicOn]", second);
            Assert.DoesNotContain("btnSound: [soundOn]", second);
        }
    }

    [Fact]
    public void CoachQuitAndRatePromptGoWhereTheyShould()
    {
        using (Game game = new Game())
        {
            Assert.Equal("GenderSelect", Scenes(game.Run("send NavigationMenu HelpWindowClickCoach", "wait 1", "show")).Last());
            // An empty av.dat and a finished tutorial are written before the rate prompt checks.
            File.WriteAllText(Path.Combine(game.DataPath, "av.dat"), "");
            File.WriteAllText(Path.Combine(game.DataPath, "tutorialFinished"), "True");
            // No prompt on the install day, which the game keeps from its first start; three days on, it shows.
            Assert.DoesNotContain("RateDialog", game.Run("load WorldMap", "show"));
            string installDay = Path.Combine(game.DataPath, "initInstallDay");
            // The stored install day, in ticks, is moved three days back, so the next WorldMap
            // shows the prompt.
            File.WriteAllText(installDay, (long.Parse(File.ReadAllText(installDay)) - TimeSpan.FromDays(3).Ticks).ToString());
            string output = game.Run("send NavigationMenu QuitGame", "show", "send NavigationMenu QuitGameDialogNo", "show",
                "load WorldMap", "show", "send NavigationMenu OnClickRateDialogDontAsk",
                "send NavigationMenu HelpWindowClickCoach", "wait 1", "show",
                "load HomeScreen", "send NavigationMenu QuitGame", "send NavigationMenu QuitGameDialogYes", "wait 1", "show");
            // Skip(1) drops the text before the first dump, so shows[0] is the first "show".
            string[] shows = output.Split("scene: ").Skip(1).ToArray();
            Assert.Contains("panel: QuitDialog", shows[0]);
            Assert.DoesNotContain("panel:", shows[1]);
            Assert.Contains("panel: RateDialog", shows[2]);
            // After the three dumps, coaching leads to PlayTutorial and confirming quit leads to
            // QuitScreen.
            Assert.Equal(new[] { "PlayTutorial", "QuitScreen" }, Scenes(output).Skip(3));
            // The prompt was last shown two days ago, so WorldMap does not show it.
            File.WriteAllText(Path.Combine(game.DataPath, "lastTimeShowingRateDialog"), DateTime.Now.AddDays(-2).Ticks.ToString());
            Assert.DoesNotContain("RateDialog", game.Run("load WorldMap", "show"));
        }
    }

    [Fact]
    public void MatchSelectGoesWhereTheCodeSaysAndTheModeDialogRemembers()
    {
        using (Game game = new Game())
        {
            // Friend play is gated by the IAPGate panel. The remember box stays ticked when the
            // mode dialog is reopened, and 2Players leads to ExhibitionScreen.
            string output = game.Run("load WorldMap", "send WorldMap MatchStart Friend", "show", "send NavigationMenu OnClickCloseAgeGateDialog",
                "send WorldMap OnClickButtonMatchMode", "wait 1", "send matchModeDialog OnSelectRemember", "show",
                "send matchModeDialog OnSelectMode3Set", "wait 1", "show", "send WorldMap OnClickButtonMatchMode", "wait 1", "show",
                "send matchModeDialog OnClickClose", "wait 1", "send WorldMap MatchStart 2Players", "wait 1", "show");
            string[] shows = output.Split("scene: ").Skip(1).ToArray();
            Assert.Contains("panel: IAPGate", shows[0]);
            Assert.Contains("btnRemember: [matchMode_checkBoxTick]", shows[1]);
            Assert.Contains("btnRemember: [matchMode_checkBoxTick]", shows[3]);
            Assert.Equal(new[] { "WorldMap", "ControlsScreen", "WorldMap", "ControlsScreen", "ExhibitionScreen" }, Scenes(output));
            Assert.DoesNotContain("Exception", output);
        }
    }

    [Fact]
    public void GamepadMovesTheHighlightActivatesTabsAndGoesBack()
    {
        using (Game game = new Game())
        {
            // Waiting 3.5 seconds lets the pad be found. A 0.1-second hold on axis 5 leaves the
            // highlight on btnFriend, while a 0.5-second hold moves it. Buttons 4 and 5 switch it
            // between btnTournament and btnMatchMode, and button 1 goes back from ControlsScreen
            // to WorldMap.
            string output = game.Run("load WorldMap", "pad Gamepad", "wait 3.5",
                "axis Joy1 Axis 5 1", "axis Joy1 Axis 5 0", "show", "axis Joy1 Axis 5 1", "wait 0.1", "axis Joy1 Axis 5 0", "show",
                "key Joystick1Button0", "show", "send NavigationMenu OnClickCloseAgeGateDialog", "show",
                "axis Joy1 Axis 5 1", "wait 0.5", "axis Joy1 Axis 5 0", "show", "key Joystick1Button4", "show", "key Joystick1Button5", "show",
                "key Joystick1Button0", "wait 1", "axis Joy1 Axis 6 -1", "axis Joy1 Axis 6 0", "show", "key Joystick1Button1", "wait 1", "show");
            // Substring(11) removes "highlight: " from each trimmed line.
            string[] highlights = output.Split('\n').Where(l => l.Contains("highlight: ")).Select(l => l.Trim().Substring(11)).ToArray();
            Assert.Equal(new[] { "btnTournament", "btnFriend", "btnFriend", "btnMatchMode", "btnTournament", "btnMatchMode", "btnQuick" }, highlights);
            Assert.Contains("panel: IAPGate", output);
            Assert.Equal(new[] { "ControlsScreen", "WorldMap" }, Scenes(output).Skip(7));
            Assert.DoesNotContain("Exception", output);
        }
    }
}

/// <summary>Rules the menus rest on, driven in-process.</summary>
public class MenuRuleTests
{
    private static void Load(string p_scene)
    {
        // A fresh temporary data folder for each load, so no saved state is shared between tests.
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-test-menus-" + Guid.NewGuid().ToString("N")));
        Host.Reset();
        SceneTable.Install();
        Host.LoadScene(p_scene);
        Host.Run(1f);
    }

    private static void Tap(string p_object, string p_method, string p_value = null)
    {
        // The UIButtonMessage carries passedValue as the button's value and is sent to the named
        // object's method, followed by one second of game time.
        UIButtonMessage message = new GameObject("tap").AddComponent<UIButtonMessage>();
        message.passedValue = p_value;
        GameObject.Find(p_object).SendMessage(p_method, message);
        Host.Run(1f);
    }

    [Fact]
    public void TwoPlayersWithoutTheProFeatureOpensItsDialog()
    {
        Load("WorldMap");
        // The pro flag is static and is put back to true after the tap, for the tests that follow.
        UserData.isProFeaturePurchased = false;
        Tap("WorldMap", "MatchStart", "2Players");
        UserData.isProFeaturePurchased = true;
        Assert.Equal("WorldMap", Application.loadedLevelName);
        Assert.Equal("ProFeatureDialog", PanelsKeyController.currentPanel);
        Assert.Empty(Host.Exceptions);
    }

    [Theory]
    [InlineData(MatchType.Tutorial, "OnSelectModeQuick", MatchMode.QuickMatch, "PlayTutorial")]
    [InlineData(MatchType.FriendVS, "OnSelectMode1Set", MatchMode.OneSetMatch, "PlayTennis")]
    public void ControlsScreenPlaysTheChosenModeAgainstASelectedOpponent(MatchType p_type, string p_mode, MatchMode p_expected, string p_scene)
    {
        Load("ControlsScreen");
        // With an opponent already selected, choosing a mode plays at once: Tutorial leads to
        // PlayTutorial and FriendVS to PlayTennis.
        ControlsScreen.selectedOpponent = true;
        UserData.matchInfo.matchType = p_type;
        Tap("matchModeDialog", p_mode);
        Assert.Equal(p_expected, UserData.matchMode);
        Assert.Equal(p_scene, Application.loadedLevelName);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void RatePromptNeedsEveryCondition()
    {
        Load("HomeScreen");
        UserData.isFinishedTutorial = true;
        StorageControl.Instance.SaveInitInstallDay(DateTime.Now.AddDays(-3));
        // Install three days ago with the tutorial finished allows the prompt.
        Assert.True(NavigationMenu.IsRateDialogShowable());
        // Shown 23 hours ago blocks it; 25 hours ago it would pass, but no network blocks it, and
        // once the app is rated it stays blocked.
        StorageControl.Instance.SaveLastTimeShowRateDialog(DateTime.Now.AddHours(-23));
        Assert.False(NavigationMenu.IsRateDialogShowable());
        StorageControl.Instance.SaveLastTimeShowRateDialog(DateTime.Now.AddHours(-25));
        Application.internetReachability = NetworkReachability.NotReachable;
        Assert.False(NavigationMenu.IsRateDialogShowable());
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        StorageControl.Instance.RatedApp();
        Assert.False(NavigationMenu.IsRateDialogShowable());
        UserData.isFinishedTutorial = false;
    }

    [Fact]
    public void ButtonPlayerZeroReadsFalseAndAScrolledItemComesIntoView()
    {
        Load("HomeScreen");
        Host.SetJoystickNames("Gamepad");
        ControllerInput.UpdateControllers();
        // Player index 0 reads false even with a pad connected.
        Assert.False(ControllerInput.GetButton(ControllerButton.A, ControllerButtonState.Press, (ControllerPlayerIndex)0));
        // More names than players (stale ones of unplugged pads) fill the players' slots without a fault.
        System.Reflection.FieldInfo lastCheck = typeof(ControllerInput).GetField("lastPlugCheckTime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
        Host.SetJoystickNames(Enumerable.Repeat("Gamepad", 9).ToArray());
        // lastPlugCheckTime is pushed back before each UpdateControllers, so the changed joystick
        // names are checked again.
        lastCheck.SetValue(null, -1f);
        ControllerInput.UpdateControllers();
        // Nine names fill only PLAYERS_MAX slots.
        Assert.Equal(ControllerInput.PLAYERS_MAX, ControllerInput.controllerCount);
        Host.SetJoystickNames();
        lastCheck.SetValue(null, -1f);
        ControllerInput.UpdateControllers();
        UIScrollView view = new GameObject("view").AddComponent<UIScrollView>();
        ScrollButtonKeyController item = new GameObject("item").AddComponent<ScrollButtonKeyController>();
        item.transform.parent = view.transform;
        // The item sits at (500, 40) with horizontal dragging only.
        item.transform.localPosition = new Vector3(500, 40, 0);
        item.dragPanel = view;
        item.dragHorizontal = true;
        Host.Frame();
        item.Select(true);
        // Selecting it moves the view to x = -500 and leaves y at 0, since only horizontal
        // dragging is set.
        Assert.Equal(new Vector3(-500, 0, 0), view.transform.localPosition);
    }
}
