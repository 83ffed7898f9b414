/*
 * Runs the match scene and the TestAI scene in-process and checks their parts by watching scene
 * objects and the game's console log. Load boots the game with a data folder, sets the static
 * UserData choices the scene reads, loads the scene and waits for the serve state. The first test
 * redirects Console.Out to a StringWriter so it can wait for "Effect:" and "Audio:" lines, and
 * restores it in a finally block. MatchPiecesSlipTests builds single components with
 * SceneTable.Fill and checks the slot machine's loss rule and the stats meters'
 * culture-independent output.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The match scene's pieces (umpire, serve spin, effects) and the helpers scenes hold.</summary>
public class MatchPiecesTests
{
    /// <summary>Boots in this process with the data folder of p_game, then loads the scene and waits for the first serve.</summary>
    private static GameFlowManager Load(Game p_game, string p_scene, ControlScheme p_controls, StadiumType p_stadium)
    {
        // UserData is set after Boot and before LoadScene, so the scene starts with these
        // controls, mode and stadium.
        p_game.Boot();
        UserData.controls = p_controls;
        UserData.matchMode = MatchMode.QuickMatch;
        UserData.matchInfo.Clear();
        UserData.matchInfo.stadiumType = p_stadium;
        Host.LoadScene(p_scene);
        // RunUntil advances game time until the condition holds or six seconds pass, and returns
        // whether it held.
        Assert.True(Host.RunUntil(() => GameFlowManager.gameFlow != null && GameFlowManager.gameFlow.gameState == GameFlowStates.Service, 6f));
        return GameFlowManager.gameFlow;
    }

    [Fact]
    public void TheSpinPicksTheServerTheUmpireIdlesAndCallsInItsVoiceAndPowerShotsSwitchEffects()
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            using (Game game = new Game())
            {
                GameFlowManager flow = Load(game, "PlayTennis", ControlScheme.GameController, StadiumType.TMNT);
                // Every reel must stop on the same item, and the name on it decides who serves:
                // "Opponent" means service from the north.
                List<SWP_InternalSlotReel> reels = ((SWP_SlotMachine)UnityEngine.Object.FindObjectOfType(typeof(SWP_SlotMachine))).AllReels;
                string server = reels[0].GetMiddleReelItemName();
                Assert.All(reels, r => Assert.Equal(server, r.GetMiddleReelItemName()));
                Assert.Equal(server == "Opponent", flow.serve.serviceNorth);

                Umpire umpire = (Umpire)UnityEngine.Object.FindObjectOfType(typeof(Umpire));
                // The umpire must start an idle action within 15 seconds.
                Assert.True(Host.RunUntil(() => umpire.doingSomething, 15f));

                TennisPlayer human = flow.player;
                // For up to 120 seconds of game time, in 0.2-second steps, the meter is filled and
                // Q is pressed whenever a hit is due, Space otherwise, until a power shot logs
                // "Particle on".
                for (float end = Time.time + 120f; Time.time < end && !log.ToString().Contains("Particle on"); Host.Run(0.2f))
                {
                    human.MaxOutPowerMeter();
                    Host.PressKey(human.shouldHitBall ? KeyCode.Q : KeyCode.Space);
                }
                // Takes the effect name from the first "Effect: name on" line, so the wait below
                // checks that the same effect is switched off.
                string on = Regex.Match(log.ToString(), @"Effect: (\w+) on").Groups[1].Value;
                Assert.True(Host.RunUntil(() => log.ToString().Contains("Effect: " + on + " off"), 20f));
                // The umpire's calls come from the splinter voice set at this stadium, and none
                // come from the default umpire voice.
                Assert.Matches("Audio: play tennis_(ump|sp)_splinter_", log.ToString());
                Assert.DoesNotContain("tennis_vo_ump_", log.ToString());
                Assert.Empty(Host.Exceptions);
            }
        }
        finally
        {
            Console.SetOut(console);
        }
    }

    [Fact]
    public void TestAIHelpersRunAsTheirScenesHoldThem()
    {
        using (Game game = new Game())
        {
            // The debug-build flag is set before loading so the TestAI scene keeps its debug
            // helpers, and it is cleared at the end.
            Environment.SetEnvironmentVariable("GAME_DEBUG_BUILD", "1");
            GameFlowManager flow = Load(game, "TestAI", ControlScheme.Joystick, StadiumType.Default);
            StringWriter shown = new StringWriter();
            Action<string> run = line => Program.Execute(line, shown);
            Transform ball = GameObject.Find("Ball").transform, marker = ball.Find("bounceMarker"), shadow = GameObject.Find("ballShadow").transform;
            SpriteRenderer fan = GameObject.Find("fan0").GetComponent<SpriteRenderer>();
            HashSet<string> frames = new HashSet<string>();
            // A bounce sets the marker to full size, from which it shrinks.
            Assert.True(Host.RunUntil(() => { frames.Add(fan.sprite.name); return frames.Count > 2 && marker.localScale.x > 0f && marker.localScale.x < 1f; }, 20f));
            float scale = marker.localScale.x;
            // One more frame must shrink the marker further.
            Host.Frame();
            Assert.True(marker.localScale.x < scale);
            // The shadow sits exactly half a unit below the ball.
            Assert.Equal(new Vector3(0f, -0.5f, 0f), shadow.position - ball.position);

            Vector3 target = flow.player.targetDesiredPosition;
            // A press on the joystick control must move where the player wants to go.
            run("press joystickControl 1200 600");
            run("wait 0.5");
            Assert.NotEqual(target, flow.player.targetDesiredPosition);
            run("release joystickControl");

            Transform pivot = GameObject.Find("avatarPivot").transform, cam = GameObject.Find("freeCam").transform;
            Quaternion turn = pivot.rotation;
            // Dragging the avatar turns it; the buttons set time scale 1.5, move the free camera
            // to x = -1 and turn the colour box blue.
            foreach (string line in new[] { "drag avatarPivot 10 0", "wait 0.5", "send btnSpeedUp OnClick", "send btnMoveLeft OnClick", "send btnChangeColour OnClick" })
                run(line);
            Assert.NotEqual(turn, pivot.rotation);
            Assert.Equal(1.5f, Time.timeScale);
            Assert.Equal(-1f, cam.position.x);
            Assert.Equal(Color.blue, GameObject.Find("colorBox").GetComponent<UISprite>().color);

            // The power-shot button shrinks while pressed and is full size again once released.
            Transform power = GameObject.Find("btnPowerShot").transform;
            run("press btnPowerShot 640 100");
            run("wait 0.3");
            // Pressed scale 0.85, compared to three decimals.
            Assert.Equal(0.85f, power.localScale.x, 3);
            run("release btnPowerShot");
            run("wait 0.3");
            Assert.Equal(Vector3.one, power.localScale);

            // The read-out shows the rally's hits.
            Assert.True(Host.RunUntil(() => GUI.boxes.Any(b => b.StartsWith("LAST HIT")), 20f));
            // X of 2.9 is shown as "2" in the accelX read-out.
            GameObject.Find("tiltControl").GetComponent<TestingTiltControl>().SetAccelX(2.9f, 1f, 0f);
            FadeInOutEffect fade = cam.GetComponent<FadeInOutEffect>();
            // A 2-second fade-out is expected to set the private effect material's "Fade Speed" to
            // 0.5, read through reflection because ImageEffectBase keeps m_Material non-public.
            fade.StartFade(FadeType.FadeOut, 2f);
            run("wait 0.1");
            run("show");
            Assert.Matches(@"gui: [1-9]\d* FPS", shown.ToString());
            Assert.Matches(@"gui: LAST HIT Power: [1-9]\d* - Spin: -?\d+ - Angle: \d+", shown.ToString());
            Assert.Contains("txtSpeed: 1.5", shown.ToString());
            Assert.Contains("accelX: X: 2 1 + 0", shown.ToString());
            Material material = (Material)typeof(ImageEffectBase).GetField("m_Material", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(fade);
            Assert.Equal(0.5f, material.GetFloat("Fade Speed"));

            // Objects named autoDestroy must be gone by now, and exactly one AudioController may
            // exist.
            Assert.DoesNotContain(Host.AllObjects(), o => o.name == "autoDestroy");
            Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(AudioController)));
            Assert.NotNull(TooManyAudioControllers.Instance);
            Assert.Empty(Host.Exceptions);
            Environment.SetEnvironmentVariable("GAME_DEBUG_BUILD", null);
            // The speed-up button left the time scale at 1.5, so it is put back to 1.
            Time.timeScale = 1f;
        }
    }
}

public class MatchPiecesSlipTests
{
    /// <summary>A prize spin whose first draw is a loss (Random.value ≥ 0.5) must not land three of a kind.</summary>
    [Fact]
    public void ALostPrizeSpinNeverLandsThreeOfAKind()
    {
        // Host.Reset clears the previous scene before these single components are built.
        Host.Reset();
        GameObject obj = new GameObject("slot", typeof(SWP_SlotMachine));
        // The object stays inactive while ServeSlotMachine is added and filled, so its fields are
        // set before it becomes active.
        obj.SetActive(false);
        ServeSlotMachine machine = obj.AddComponent<ServeSlotMachine>();
        SceneTable.Fill(machine, 0);
        obj.SetActive(true);
        Host.Frame();
        int losses = 0;
        string result = null;
        // result keeps the name of the last completed spin, so Null means no spin has landed a
        // prize.
        machine.OnSpinComplete += (name, value) => result = name;
        for (int seed = 0; seed < 200; seed++)
        {
            // For each of 200 seeds the power is changed, the seed fixed, and the spin started and
            // stopped within one frame.
            machine.ChangeSpinPower();
            UnityEngine.Random.InitState(seed);
            machine.Spin();
            obj.GetComponent<SWP_SlotMachine>().StartStopReels();
            Host.Frame();
            // A draw from System.Random with the same seed of at least 0.5 counts the spin as a
            // loss.
            if (new System.Random(seed).NextDouble() >= 0.5)
            {
                losses++;
                Assert.Null(result);
            }
        }
        // More than 50 losses ensure the Null check ran often enough to mean something.
        Assert.True(losses > 50);
    }

    /// <summary>The meters' list is written with dots on a device whose language writes a decimal comma.</summary>
    [Fact]
    public void StatsMetersListSplitsIntoElevenValuesInAnyLanguage()
    {
        Host.Reset();
        StatsMeters meters = new GameObject("meters").AddComponent<StatsMeters>();
        SceneTable.Fill(meters, 0);
        CultureInfo culture = CultureInfo.CurrentCulture;
        // de-DE writes decimals with a comma, so any value formatted in the current culture would
        // split the list into more than 11 parts.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            string[] values = meters.GetValues().Split(',');
            Assert.Equal(11, values.Length);
            // Each part is parsed with the invariant culture and must lie between 0 and 2.
            Assert.All(values, v => Assert.InRange(float.Parse(v, CultureInfo.InvariantCulture), 0f, 2f));
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }
}
