using System.Linq;
using UnityEngine;
using Xunit;

public class BootTests
{
    [Fact]
    public void BootReachesHomeScreenWithTheTopBarAndRestartsFromItsSave()
    {
        using (Game game = new Game())
        {
            string first = game.Run("show", "quit");
            Assert.Contains("scene: HomeScreen", first);
            Assert.Contains("livesLabel: 3", first);
            Assert.Contains("moneyLabel: 999,888,777", first);
            Assert.DoesNotContain("Exception", first);
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(game.DataPath, "ud.dat")));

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
            string output = game.Run("load SplashScreen", "wait 1.8", "show", "wait 0.5", "show");
            string[] scenes = output.Split('\n').Where(l => l.StartsWith("scene: ")).ToArray();
            Assert.Equal(new[] { "scene: SplashScreen", "scene: HomeScreen" }, scenes);
        }
    }
}
