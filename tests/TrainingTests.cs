/*
 * Exercises the training scene in process. StartTraining boots, sets lives, loads Training and
 * runs one frame, then returns the TrainingManager. The tests then advance frames through Host and
 * read the manager's private bounce records by reflection. They move the ball, mouse,
 * accelerometer and keys by hand and check the targets, buttons and the angle-table lookup of
 * ShotAngleCalculator.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Training with the ball machine: launches, bounces, returns, dragged targets, the buttons; the angle tables.</summary>
public class TrainingTests
{
    /// <summary>
    /// Reads the non-public bounceData field again on every call, so each assertion sees the
    /// manager's current record.
    /// </summary>
    private static BallBounceData Bounce(TrainingManager p_manager)
    {
        return (BallBounceData)typeof(TrainingManager).GetField("bounceData", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(p_manager);
    }

    /// <summary>Boots in this process with the data folder of p_game and loads Training.</summary>
    private static TrainingManager StartTraining(Game p_game)
    {
        p_game.Boot();
        UserData.LIVES = 3;
        Host.LoadScene("Training");
        Host.Frame();
        return Object.FindObjectOfType<TrainingManager>();
    }

    /// <summary>
    /// Projects a ground-level point (y 0) to screen coordinates with the main camera and sets
    /// button 0 up or down. It then runs one frame so the game sees the change.
    /// </summary>
    private static void Mouse(float p_x, float p_z, bool p_down)
    {
        Host.SetMouse(Camera.main.WorldToScreenPoint(new Vector3(p_x, 0f, p_z)), 0, p_down);
        Host.Frame();
    }

    [Fact]
    public void MachineFeedsThePlayerWhoReturnsWhileTargetsDragAndButtonsWork()
    {
        using (Game game = new Game())
        {
            TrainingManager manager = StartTraining(game);
            Assert.True(GameGlobal.training);
            // StartTraining set LIVES to 3, so the value 2 shows that entering training spent one
            // life.
            Assert.Equal(2, UserData.LIVES);
            TennisHuman player = Object.FindObjectOfType<TennisHuman>();
            Ball ball = Object.FindObjectOfType<Ball>();

            // A launch, the player's return (meter up) and its bounce on the machine's half.
            Assert.True(Host.RunUntil(() => player.powerMeter > 0 && Bounce(manager).collision == BallCollisionTarget.SouthCourt, 8f));
            // A record on the south side must not be flagged north.
            Assert.False(Bounce(manager).northSide);
            Assert.NotEqual(CourtLocation.None, Bounce(manager).location);

            // Manual mode: the timer chain ends after its next shot.
            GameGlobal.trainingBallMachine.autoLaunch = false;
            Host.Run(4f);

            // A ball in the net leaves the bounce data as it was.
            float last = Bounce(manager).time;
            // The ball starts 0.6 high at z -1 and is fired at 15 along +z. Within 0.15 s it
            // should reverse direction without a new bounce time being recorded.
            ball.Reset(new Vector3(0f, 0.6f, -1f));
            ball.GetComponent<Rigidbody>().isKinematic = false;
            ball.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 15f);
            Host.Run(0.15f);
            Assert.True(ball.GetComponent<Rigidbody>().velocity.z < 0f);
            Assert.Equal(last, Bounce(manager).time);

            // Drag: press on the south half, move to the north half, release.
            Mouse(2f, -8f, true);
            Mouse(-1f, 6f, true);
            Mouse(-1f, 6f, false);
            Vector3 hit = GameObject.Find("playerHitTarget").transform.position, stand = GameObject.Find("playerStandTarget").transform.position;
            // The press point becomes the hit target and the release point the stand target, each
            // checked to one decimal place.
            Assert.Equal(2f, hit.x, 1);
            Assert.Equal(-8f, hit.z, 1);
            Assert.Equal(-1f, stand.x, 1);
            Assert.Equal(6f, stand.z, 1);

            Host.SetAcceleration(new Vector3(0.3f, -0.6f, 0f));
            // Calibrate takes the current acceleration as the neutral orientation, so its x must
            // match the 0.3 set just before, to three decimals.
            GameObject.Find("Calibrate").GetComponent<UIButtonMessage>().OnClick();
            Assert.Equal(0.3f, TennisHuman.neutralOrientation.x, 3);
            // With the meter at 60, the power-shot button makes the shot ready.
            player.SetPowerMeter(60);
            GameObject.Find("PlayerDoPowerShot").GetComponent<UIButtonMessage>().OnClick();
            Assert.True(player.powerShotReady);

            // Space launches from the nozzle.
            Host.PressKey(KeyCode.Space);
            Host.Frame();
            // A single frame after Space puts the ball within 0.1 of the nozzle and moving along
            // +z.
            Assert.True(Vector3.Distance(GameGlobal.trainingBallMachine.LaunchPosition, ball.transform.position) < 0.1f);
            Assert.True(ball.GetComponent<Rigidbody>().velocity.z > 0f);
            Assert.Empty(Host.Exceptions);
        }
    }

    [Fact]
    public void AngleFinderRaisesTheAngleAfterANetBallAndItsTableFeedsTheCalculator()
    {
        using (Game game = new Game())
        {
            TrainingManager manager = StartTraining(game);
            AngleFinderMachine finder = GameGlobal.trainingBallMachine.GetComponent<AngleFinderMachine>();
            // A single from/to pair and a 5-degree step keep the search to one shot line.
            SceneTable.Set(finder, "fromPositions", new[] { new Vector3(1f, 0f, -12f) });
            SceneTable.Set(finder, "toPositions", new[] { new Vector3(1f, 0f, 9f) });
            SceneTable.Set(finder, "angleStep", 5f);
            finder.enabled = true;
            System.IO.StringWriter log = new System.IO.StringWriter();
            System.IO.TextWriter console = System.Console.Out;
            // Console output is captured so the logged angle table can be checked. The finally
            // block restores the console even if RunUntil fails.
            System.Console.SetOut(log);
            try
            {
                Assert.True(Host.RunUntil(() => !finder.process, 60f));
            }
            finally
            {
                System.Console.SetOut(console);
            }
            // The finder moved the machine to the from position's x and the stand target to the to
            // position's z.
            Assert.Equal(1f, GameGlobal.trainingBallMachine.transform.position.x);
            Assert.Equal(9f, GameObject.Find("playerStandTarget").transform.position.z);
            // 0 degrees from a metre up falls into the net; 5 clears it.
            Assert.Contains("Shot angles for height 1: -12,9,0,5", log.ToString());

            // The table, beside one for another height, gives the calculator its angle; a shot no table holds gets the default.
            ShotAngleCalculator calculator = new GameObject("calculator").AddComponent<ShotAngleCalculator>();
            // ShotAngleSettingData is found by name in the calculator's assembly and built with
            // non-public constructors allowed. This lets the test fill the calculator's table
            // array directly.
            System.Type dataType = typeof(ShotAngleCalculator).Assembly.GetType("ShotAngleSettingData");
            System.Array tables = System.Array.CreateInstance(dataType, 2);
            for (int i = 0; i < 2; i++)
            {
                object table = System.Activator.CreateInstance(dataType, true);
                // The first table is for height 1 with angle 5 and the second for height 3 with
                // angle 20, both on the same -12 to 9 line.
                SceneTable.Set(table, "height", i == 0 ? 1f : 3f);
                SceneTable.Set(table, "data", i == 0 ? "-12,9,0,5" : "-12,9,0,20");
                tables.SetValue(table, i);
            }
            SceneTable.Set(calculator, "settingsData", tables);
            // A start 1.4 high resolves to the height-1 table's 5, and a start 2.5 high to the
            // height-3 table's 20.
            Assert.Equal(5f, calculator.GetOptimumAngle(new Vector3(0.2f, 1.4f, -11.8f), new Vector3(0f, 0f, 9.3f)));
            Assert.Equal(20f, calculator.GetOptimumAngle(new Vector3(0f, 2.5f, -12f), new Vector3(0f, 0f, 9f)));
            // This differs from the height-1 shot only in a target x of 3, and it gets 10.
            Assert.Equal(10f, calculator.GetOptimumAngle(new Vector3(0f, 1f, -12f), new Vector3(3f, 0f, 9f)));
        }
    }

    [Fact]
    public void BouncesAreRecordedBySideAndLocationWithThePreviousKept()
    {
        using (Game game = new Game())
        {
            TrainingManager manager = StartTraining(game);
            GameGlobal.trainingBallMachine.autoLaunch = false;
            // The object is read once before the loop. The test expects it to reflect later
            // bounces, holding the fourth case (z -2) after the fifth.
            BallBounceData last = (BallBounceData)typeof(TrainingManager).GetField("lastBounceData", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(manager);
            (float x, float z, CourtLocation location, BallCollisionTarget collision)[] cases =
            {
                (3f, 5f, CourtLocation.LeftServiceCourt, BallCollisionTarget.NorthCourt),
                (-2f, -8f, CourtLocation.BackCourt, BallCollisionTarget.SouthCourt),
                (8f, -3f, CourtLocation.RightAlley, BallCollisionTarget.OOB),
                (1f, -2f, CourtLocation.RightServiceCourt, BallCollisionTarget.SouthCourt),
                (0f, -12f, CourtLocation.OOB, BallCollisionTarget.OOB),
            };
            foreach (var c in cases)
            {
                manager.BallBounced(new Vector3(c.x, 0f, c.z), 8);
                Assert.Equal(c.location, Bounce(manager).location);
                Assert.Equal(c.collision, Bounce(manager).collision);
            }
            Assert.Equal(-2f, last.position.z);
            // A bounce 1 high at z 0 with argument 10 leaves the record at the fifth case's z of
            // -12.
            manager.BallBounced(new Vector3(0f, 1f, 0f), 10);
            Assert.Equal(-12f, Bounce(manager).position.z);
            manager.BallBounced(new Vector3(0f, 1f, 8f), 11);
            // A bounce 1 high at z 8 with argument 11 is recorded as a hit on the north player.
            Assert.Equal(BallPlayerCollision.NorthPlayer, Bounce(manager).playerCollision);
            Assert.Equal(BallCollisionTarget.Player, Bounce(manager).collision);
            // A machine without the angle finder takes net balls too.
            SceneTable.Set(manager, "angleFinderMachine", null);
            manager.BallBounced(new Vector3(0f, 1f, 0f), 10);
            // The collision stays Player, the value left by the hit before.
            Assert.Equal(BallCollisionTarget.Player, Bounce(manager).collision);
        }
    }
}
