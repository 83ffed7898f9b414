/*
 * Plays the coach tutorial in process. StartTutorial writes an empty av.dat, boots, restarts the
 * controller layer and enters PlayTutorial through typed commands. Run executes one command and
 * returns what it printed, and Lesson parses that for the last tutorial popup. The main test loops
 * on Lesson, answers each newly shown lesson from the answers table and otherwise taps or waits,
 * checking Time.timeScale around each answer. The last test runs commands through game.Run and
 * reads files written in the data folder.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>J30: the tutorial match (PlayTutorial), played in this process through the start's typed commands.</summary>
public class TutorialTests
{
    /// <summary>What the player does when each lesson shows.</summary>
    private static readonly Dictionary<string, string> answers = new Dictionary<string, string>
    {
        { "tutorialNormalShot", "tap" },
        { "tutorialTopSpin", "tap 400 300 0 300" },
        { "tutorialBackSpin", "tap 400 300 0 -400" },
        { "tutorialPowerShot", "send GameFlowTutorial PlayerDoPowerShot" },
        { "tutorialNetPlay", "send netPlayButtonInactive OnClick" },
    };

    private static string Run(string p_command)
    {
        // A new writer per call means the returned text holds only this command's output.
        StringWriter writer = new StringWriter();
        Program.Execute(p_command, writer);
        return writer.ToString();
    }

    /// <summary>Boots in this process with a saved profile, takes Help → Coach and moves with the gamepad stick: the serve lesson is next.</summary>
    private static void StartTutorial(Game p_game)
    {
        // The empty file is written before Boot, so the boot finds it present.
        File.WriteAllText(Path.Combine(p_game.DataPath, "av.dat"), "");
        p_game.Boot();
        Host.Run(1f);
        // The boot starts the controllers and their plug checks once a process, while earlier
        // tests here may have quit (stopping them) and Host.Reset restarts the clock.
        com.braravan.gamecontroller.ControllerWrapper.Instance.Initialise();
        typeof(com.braravan.gamecontroller.ControllerInput).GetField("lastPlugCheckTime", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, -1f);
        foreach (string command in new[] { "send NavigationMenu HelpWindowClickCoach", "wait 3", "pad X", "wait 3", "axis Joy1 Axis 5 1", "wait 2", "axis Joy1 Axis 5 0" })
            Run(command);
        // Coach, the gamepad and one stick push must together have reached PlayTutorial.
        Assert.Equal("PlayTutorial", Application.loadedLevelName);
    }

    /// <summary>The lesson popup on screen, as the start shows it.</summary>
    private static string Lesson()
    {
        // Takes lines of the show dump that begin with two spaces and "tutorial" and keeps the
        // name before the colon. It returns the last such name, or null when no popup is listed.
        return Run("show").Split('\n').Where(l => l.StartsWith("  tutorial")).Select(l => l.Trim().Split(':')[0]).LastOrDefault();
    }

    [Fact]
    public void CoachTutorialTeachesTheLessonsInOrderWithTimeFrozenThenEndsFinishedAndGoesToWorldMap()
    {
        using (Game game = new Game())
        {
            StartTutorial(game);
            // tutorialMoveJoystick is listed in advance because StartTutorial already pushed the
            // stick.
            List<string> lessons = new List<string> { "tutorialMoveJoystick" };
            int meterBeforePowerLesson = 0;
            float end = Time.time + 600f;
            while (Application.loadedLevelName == "PlayTutorial" && Time.time < end)
            {
                TennisPlayer human = GameFlowManager.gameFlow.player;
                string shown = Lesson();
                // A lesson counts as fresh only on its first appearance, so each one is answered
                // once.
                bool fresh = shown != null && !lessons.Contains(shown);
                if (fresh)
                    lessons.Add(shown);
                if (fresh && answers.ContainsKey(shown))
                {
                    // Every answered lesson expects time frozen, except tutorialNetPlay which
                    // expects it running. After each answer, time must be running again.
                    Assert.Equal(shown == "tutorialNetPlay" ? 1f : 0f, Time.timeScale);
                    if (shown == "tutorialPowerShot")
                        Assert.Equal(100, human.powerMeter);
                    Run(answers[shown]);
                    Assert.Equal(1f, Time.timeScale);
                }
                else if (lessons.Contains("tutorialPowerShot") && human.shouldHitBall && !human.canHitBall)
                {
                    Run("tap");
                }
                else
                {
                    Run("wait 0.5");
                }
                // This tracks the highest meter seen while time runs before the power lesson. The
                // asserted range of 1 to 30 shows the meter grew in play, while the lesson itself
                // finds it at 100.
                if (!lessons.Contains("tutorialPowerShot") && Time.timeScale == 1f)
                    meterBeforePowerLesson = Mathf.Max(meterBeforePowerLesson, human.powerMeter);
            }

            Assert.Equal(new[] { "tutorialMoveJoystick", "tutorialServe", "tutorialNormalShot", "tutorialTopSpin", "tutorialBackSpin", "tutorialPowerShot", "tutorialNetPlay" }, lessons);
            Assert.InRange(meterBeforePowerLesson, 1, 30);
            Assert.Equal("False", File.ReadAllText(Path.Combine(game.DataPath, "firstTimePowerShot")));
            Assert.Equal("ResultsScreen", Application.loadedLevelName);
            // Clearing the flag and then loading it back checks that the finished state was saved.
            UserData.isFinishedTutorial = false;
            DataManager.LoadTutorial();
            Assert.True(UserData.isFinishedTutorial);
            // Up to four SwitchScreen presses, 1.5 s apart, stopping as soon as the scene leaves
            // ResultsScreen.
            for (int i = 0; i < 4 && Application.loadedLevelName == "ResultsScreen"; i++)
            {
                Run("send ResultsScreen SwitchScreen");
                Host.Run(1.5f);
            }
            Assert.Equal("WorldMap", Application.loadedLevelName);
            Assert.Empty(Host.Exceptions);
        }
    }

    [Fact]
    public void ALessonLeftByKeyReturnAndAMissedBallIsClosedWhenThePointIsLost()
    {
        using (Game game = new Game())
        {
            StartTutorial(game);
            float end = Time.time + 120f;
            // Taps close earlier lessons while time is frozen, and waits let play go on otherwise,
            // for at most 120 seconds.
            while (Lesson() != "tutorialTopSpin" && Time.time < end)
                Run(Time.timeScale == 0f ? "tap" : "wait 0.5");
            Assert.Equal(0f, Time.timeScale);
            // Return closes the top-spin lesson and restarts time. Without a return, the point
            // should end in BallOut with the popup gone.
            Run("key Return");
            Assert.Equal(1f, Time.timeScale);
            Assert.True(Host.RunUntil(() => GameFlowManager.gameFlow.gameState == GameFlowStates.BallOut, 10f));
            Assert.Null(Lesson());
            Assert.Empty(Host.Exceptions);
        }
    }

    [Fact]
    public void AForfeitedTutorialEndsFinishedToo()
    {
        using (Game game = new Game())
        {
            File.WriteAllText(Path.Combine(game.DataPath, "av.dat"), "");
            string output = game.Run("send NavigationMenu HelpWindowClickCoach", "wait 3", "send GameFlowTutorial ForfeitButtonPressed", "wait 1",
                "send GameFlowTutorial ForfeitConfirmed", "wait 3", "show", "send ResultsScreen SwitchScreen", "wait 2", "show", "quit");
            Assert.Contains("Match result: Forfeit", output);
            // Only two shows ran, and the first line of each piece is the scene name.
            Assert.Equal(new[] { "ResultsScreen", "WorldMap" }, output.Split("scene: ").Skip(1).Select(s => s.Split('\n')[0]));
            Assert.Equal("True", File.ReadAllText(Path.Combine(game.DataPath, "tutorialFinished")));
        }
    }
}
