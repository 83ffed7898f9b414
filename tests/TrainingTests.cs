using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Training with the ball machine: launches, bounces, returns, dragged targets, the buttons.</summary>
public class TrainingTests
{
    private static BallBounceData Bounce(TrainingManager p_manager)
    {
        return (BallBounceData)typeof(TrainingManager).GetField("bounceData", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(p_manager);
    }

    [Fact]
    public void TrainingProbe()
    {
        using (Game game = new Game())
        {
            System.Environment.SetEnvironmentVariable("GAME_DATA_PATH", game.DataPath);
            Host.Reset();
            SceneTable.Install();
            Host.LoadScene(SceneTable.FirstScene);
            Assert.True(Host.RunUntil(() => Application.loadedLevelName == "HomeScreen", 30f));
            int lives = UserData.LIVES;
            Host.LoadScene("Training");
            Host.Frame();
            TrainingManager manager = Object.FindObjectOfType<TrainingManager>();
            TennisHuman player = Object.FindObjectOfType<TennisHuman>();
            Ball ball = Object.FindObjectOfType<Ball>();
            System.Console.WriteLine($"lives {lives} -> {UserData.LIVES} training {GameGlobal.training}");
            for (int i = 0; i < 60; i++)
            {
                Host.Run(0.1f);
                BallBounceData b = Bounce(manager);
                System.Console.WriteLine($"{Time.time:F1} ball {ball.transform.position} v {ball.GetComponent<Rigidbody>().velocity} player {player.transform.position} should {player.shouldHitBall} can {player.canHitBall} meter {player.powerMeter} bounce {b.time:F1} {b.position} {b.collision} {b.location}");
            }
            foreach (var e in Host.Exceptions) System.Console.WriteLine(e);
        }
    }
}
