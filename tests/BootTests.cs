/*
 * Checks the start of the game. A separate run reaches HomeScreen with its top bar and writes
 * ud.dat, a second run on the same folder starts from that save, and the timed splash gives way to
 * HomeScreen at its two-second mark. SplashTests boots in-process instead, to read the splash's
 * label and bar partway through loading.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The engine is one per process: tests that drive it in-process take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class BootTests
{
    [Fact]
    public void BootReachesHomeScreenWithTheTopBarAndRestartsFromItsSave()
    {
        using (Game game = new Game())
        {
            // The first run begins with an empty data folder, so ud.dat existing afterwards shows
            // the run created it.
            string first = game.Run("show", "quit");
            Assert.Contains("scene: HomeScreen", first);
            Assert.Contains("livesLabel: 3", first);
            Assert.Contains("moneyLabel: 999,888,777", first);
            Assert.DoesNotContain("Exception", first);
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(game.DataPath, "ud.dat")));

            // Same data folder: the second run loads that save and shows the same coins.
            string second = game.Run("show", "quit");
            Assert.Contains("scene: HomeScreen", second);
            Assert.Contains("moneyLabel: 999,888,777", second);
            Assert.DoesNotContain("Exception", second);
        }
    }

    [Fact]
    public void TimedSplashLoadsHomeScreenAfterTwoSeconds()
    {
        using (Game game = new Game())
        {
            // HomeScreen must arrive between 1.8 and 2.3 seconds, so the first show still sees the
            // splash and the second does not.
            string output = game.Run("load SplashScreen", "wait 1.8", "show", "wait 0.5", "show");
            string[] scenes = output.Split('\n').Where(l => l.StartsWith("scene: ")).ToArray();
            Assert.Equal(new[] { "scene: SplashScreen", "scene: HomeScreen" }, scenes);
        }
    }
}

public class SplashTests
{
    [Fact]
    public void SplashShowsItsLoadingTextsAndBarBeforeHomeScreen()
    {
        // A fixed folder under the temp path rather than a Game's, so no Dispose deletes it.
        System.Environment.SetEnvironmentVariable("GAME_DATA_PATH", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-test-splash"));
        Host.Reset();
        SceneTable.Install();
        // Set as Game.Boot sets it before loading the first scene.
        SkipSplashScreen.isOpenFirstTime = true;
        Host.LoadScene(SceneTable.FirstScene);
        Host.Run(0.6f);
        GameObject message = Host.AllObjects().First(o => o.name == "lblMessage");
        Assert.Equal("Stretching body... ", message.GetComponent<UILabel>().text);
        // At 0.6 seconds the bar is already full while the loading message is still shown.
        Assert.Equal(1f, Host.AllObjects().First(o => o.name == "progressBar").GetComponent<UISprite>().fillAmount);
        Assert.True(Host.RunUntil(() => Application.loadedLevelName == "HomeScreen", 5f));
        Assert.Empty(Host.Exceptions);
    }
}
