/*
 * Plays PlayTennis both as a text-command Game run and in-process, and checks scoring, serving,
 * power shots, forfeits and results. StartMatch boots with a data folder, sets quick-match
 * UserData, loads the scene, optionally changes the human, and fixes every serve reel on "Player"
 * before waiting for the serve state. At feeds hits and bounces straight into
 * GameFlowManager.BallBounced, so the rules can be traced point by point without real ball flight.
 * MatchSlipTests build BallPlacementInfo and TennisHuman alone to check the powershot mean and the
 * tilt angle calculation.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>A match in PlayTennis: serve, rally, points into ScoreData, power shot, forfeit, results.</summary>
public class MatchTests
{
    /// <summary>Boots in this process with the data folder of p_game, then loads PlayTennis with the gamepad scheme (or p_controls); p_human sees the human before it starts.</summary>
    private static GameFlowManager StartMatch(Game p_game, ControlScheme p_controls = ControlScheme.GameController, System.Action<TennisHuman> p_human = null)
    {
        // Boot comes first so the data folder exists before UserData is changed.
        p_game.Boot();
        UserData.controls = p_controls;
        UserData.matchMode = MatchMode.QuickMatch;
        UserData.matchInfo.Clear();
        Host.LoadScene("PlayTennis");
        // One frame builds the scene's objects, so the player and slot machine can be found before
        // the serve spin ends.
        Host.Frame();
        p_human?.Invoke((TennisHuman)GameFlowManager.gameFlow.player);
        // The serve spin lands on the player, who serves first.
        foreach (SWP_InternalSlotReel reel in ((SWP_SlotMachine)Object.FindObjectOfType(typeof(SWP_SlotMachine))).AllReels)
            reel.FixedReelValue = reel.ReelItems.FindIndex(i => i.ReelItemName == "Player");
        Assert.True(Host.RunUntil(() => GameFlowManager.gameFlow != null && GameFlowManager.gameFlow.gameState == GameFlowStates.Service, 5f));
        return GameFlowManager.gameFlow;
    }

    [Fact]
    public void IdleHumanLosesAQuickMatchThatEndsInResults()
    {
        using (Game game = new Game())
        {
            // With no input for 300 seconds the opponent wins every point.
            string output = game.Run("load PlayTennis", "wait 8", "show", "wait 300", "show");
            Assert.Contains("playerGamesLabel: 0", output);
            // The loss is logged before the results scene is shown.
            Assert.InRange(output.IndexOf("Match result: Loss "), 0, output.LastIndexOf("scene: ResultsScreen"));
            Assert.DoesNotContain("Exception", output);
        }
    }

    [Fact]
    public void KeysAndIdlePointsPlayAQuickMatchWithAPowerShotAndRecordPlacements()
    {
        using (Game game = new Game())
        {
            GameFlowManager flow = StartMatch(game);
            TennisPlayer human = flow.player;
            ScoreData score = flow.Score;
            // The play style record is saved now so it can be compared after the match.
            string record = UserData.playerProfile.playStyleRecord.Save();
            // won[0] counts points the human took and won[1] points the opponent took; last[0]
            // holds the human's previous progress value.
            int[] won = new int[2], last = new int[1];
            int spent = 0;
            List<bool> servers = new List<bool> { flow.serve.serviceNorth };
            // Each new game records who serves, so the loop below can check that service
            // alternates.
            score.NewGame += p => servers.Add(flow.serve.serviceNorth);
            KeyCode[] keys = { KeyCode.Space, KeyCode.D, KeyCode.W };
            int k = 0, points = 0, lastPoints = 0;
            // Runs until the scene changes away from PlayTennis or 900 seconds of game time pass.
            while (Application.loadedLevelName == "PlayTennis" && Time.time < 900f)
            {
                int before = human.powerMeter;
                // Every third point the human does nothing.
                if (points % 3 != 2)
                    Host.PressKey(human.powerMeter >= 50 && human.shouldHitBall ? KeyCode.Q : keys[k++ % 3]);
                Host.Run(0.2f);
                // A drop of 50 or more in the meter over one 0.2-second step counts as a power
                // shot spent.
                spent += before - human.powerMeter >= 50 ? 1 : 0;
                // Any change in the four totals means a point was scored.
                int total = score.playerScore.points + score.opponentScore.points + score.playerScore.games + score.opponentScore.games;
                // Progress is points plus four per game. Example: human on 3 points wins the game,
                // giving 0 + 1 × 4 = 4 > 3, so the human is credited. If the opponent wins the
                // game instead, the human's points go 3 → 0 and the opponent is credited.
                if (total != lastPoints) { points++; lastPoints = total; won[score.playerScore.points + score.playerScore.games * 4 > last[0] ? 0 : 1]++; }
                last[0] = score.playerScore.points + score.playerScore.games * 4;
            }
            Assert.Equal("ResultsScreen", Application.loadedLevelName);
            Assert.Empty(Host.Exceptions);
            Assert.True(spent > 0 && UserData.matchInfo.specials > 0);
            Assert.Equal(UserData.matchInfo.playerScore > UserData.matchInfo.opponentScore ? MatchResults.Win : MatchResults.Loss, UserData.lastMatchResults);
            // The two match scores add up to 3.
            Assert.Equal(3, UserData.matchInfo.playerScore + UserData.matchInfo.opponentScore);
            Assert.True(won[0] > 0 && won[1] > 0);
            for (int i = 1; i < servers.Count; i++)
                Assert.NotEqual(servers[i - 1], servers[i]);
            Assert.NotNull(UserData.playerProfile.playStyle.data);
            // The match's play style record and the play style it gives are kept and read back.
            Assert.NotEqual(record, UserData.playerProfile.playStyleRecord.Save());
            // A new PlayerProfile built with true and an empty string is expected to read back the
            // saved record and play style.
            PlayerProfile readBack = new PlayerProfile(true, string.Empty);
            Assert.Equal(UserData.playerProfile.playStyleRecord.Save(), readBack.playStyleRecord.Save());
            Assert.Equal(UserData.playerProfile.playStyle.Save(), readBack.playStyle.Save());
        }
    }

    [Fact]
    public void ForfeitEndsTheMatchAsLost()
    {
        using (Game game = new Game())
        {
            // Forfeit is requested and then confirmed 4 seconds in, before any point.
            string output = game.Run("load PlayTennis", "wait 4", "send GameFlowManager ForfeitButtonPressed", "send GameFlowManager ForfeitConfirmed", "wait 2", "show");
            Assert.InRange(output.IndexOf("Match result: Forfeit 0-0"), 0, output.IndexOf("scene: ResultsScreen"));
        }
    }

    [Fact]
    public void OpponentsWithoutAvatarTakeTheNextGenderEachLoad()
    {
        using (Game game = new Game())
        {
            // AvatarLoader sits on the same object as GameFlowManager.
            AvatarLoader loader = StartMatch(game).GetComponent<AvatarLoader>();
            string name = UserData.opponentName;
            PlayerProfile profile = UserData.opponentProfile;
            // A name and profile with no avatar force the loader to choose a gender itself.
            UserData.opponentName = "Nobody";
            UserData.opponentProfile = new PlayerProfile(false, string.Empty);
            // Loading the human first and then the opponent gives the opponent Female.
            loader.LoadPlayer(true);
            Gender gender = loader.LoadPlayer(false).avatar.gender;
            // The real opponent is put back before the assertion, so a failure still leaves
            // UserData as it was.
            UserData.opponentName = name;
            UserData.opponentProfile = profile;
            Assert.Equal(Gender.Female, gender);
        }
    }

    /// <summary>A hit (Player layer) or bounce (Court 8, OutOfBounds 9, Net 10) at x, z.</summary>
    private static void At(GameFlowManager p_flow, float p_x, float p_z, int p_layer)
    {
        // Layer 11 is used for hits, placed at height 1; bounces are placed on the ground.
        p_flow.BallBounced(new Vector3(p_x, p_layer == 11 ? 1f : 0f, p_z), p_layer);
    }

    [Fact]
    public void BouncesDecideFaultsLetsAndPoints()
    {
        using (Game game = new Game())
        {
            GameFlowManager flow = StartMatch(game);
            ScoreData score = flow.Score;
            // The player serves from the south into the north deuce box (x < 0, 0 < z < 6.4): the
            // wrong box is a fault, out on the second serve a double fault.
            At(flow, 1f, -12f, 11); At(flow, 2f, 3f, 8);
            Assert.Equal(GameFlowStates.BallOut, flow.gameState);
            // 1.6 seconds lets the fault pause end before the second serve.
            Host.Run(1.6f);
            Assert.True(flow.serve.secondServe);
            // Second serve lands out at (-2, 8): the opponent gets a point, counted once as a
            // fault and once as a double fault.
            At(flow, 1f, -12f, 11); At(flow, -2f, 8f, 9);
            Assert.Equal(new[] { 0, 1, 1, 1 }, new[] { score.playerScore.points, score.opponentScore.points, UserData.matchInfo.faults, UserData.matchInfo.doubleFaults });
            Host.Run(1.6f);
            // Ad court now (x > 0). Net then in the box: a let, the score stays.
            At(flow, -1f, -12f, 11); At(flow, 0f, 0f, 10); At(flow, 2f, 3f, 8);
            Host.Run(1.6f);
            Assert.Equal(1, score.opponentScore.points);
            Assert.False(flow.serve.secondServe);
            // Serve in, returned in, then out after its bounce: the returner wins.
            At(flow, -1f, -12f, 11); At(flow, 2f, 3f, 8); At(flow, 2f, 12f, 11); At(flow, 1f, -5f, 8); At(flow, 1f, -14f, 9);
            Assert.Equal(2, score.opponentScore.points);
            Host.Run(1.6f);
            // A return into the returner's own half loses; a serve bouncing twice wins.
            At(flow, 1f, -12f, 11); At(flow, -2f, 3f, 8); At(flow, -2f, 12f, 11); At(flow, 0f, 3f, 8);
            Host.Run(1.6f);
            // The serve bounces in at (2, 3) and again at (2, 9) without a return: the human
            // scores, making 2-2.
            At(flow, -1f, -12f, 11); At(flow, 2f, 3f, 8); At(flow, 2f, 9f, 8);
            Assert.Equal(new[] { 2, 2 }, new[] { score.playerScore.points, score.opponentScore.points });
            Assert.Empty(Host.Exceptions);

            // Pausing a paused ball keeps it frozen.
            Ball ball = Object.FindObjectOfType<Ball>();
            // Pausing twice must leave the ball paused rather than toggling it.
            ball.PauseMovement(true);
            ball.PauseMovement(true);
            Assert.True(ball.IsPaused);
        }
    }

    [Fact]
    public void ATouchPlayerWithoutHudTextOrTargetMaterialServesByItselfAndPlaysOn()
    {
        using (Game game = new Game())
        {
            GameFlowManager flow = StartMatch(game, ControlScheme.TouchPos, p =>
            {
                p.hudText = null;
                p.targetObj.GetComponent<MeshRenderer>().sharedMaterial = null;
            });
            // Touch control serves without input, within 4 seconds.
            Assert.True(Host.RunUntil(() => flow.gameState != GameFlowStates.Service, 4f));
            Host.Run(3f);
            Assert.Empty(Host.Exceptions);
        }
    }
}

public class MatchSlipTests
{
    [Fact]
    public void PowershotChanceIsTheMeanOfAllCountedShots()
    {
        BallPlacement.BallPlacementInfo info = new BallPlacement.BallPlacementInfo();
        // Two shots with the same positions, one a powershot and one not, so the mean is a half;
        // the saved text must contain that fragment.
        info.AddPlacementInfo(new Vector3(0f, 0f, 10f), new Vector3(0f, 0f, 10f), new Vector3(1f, 0f, 5f), Vector2.zero, true, false);
        info.AddPlacementInfo(new Vector3(0f, 0f, 10f), new Vector3(0f, 0f, 10f), new Vector3(1f, 0f, 5f), Vector2.zero, true, true);
        Assert.Contains(";002050", info.SavePlacementInfo());

        // Where the player always powershots, so does the computer.
        BallPlacement.BallPlacementInfo always = new BallPlacement.BallPlacementInfo();
        // With a single recorded shot that was a powershot, every one of ten checks must allow
        // one.
        always.AddPlacementInfo(new Vector3(0f, 0f, 10f), new Vector3(0f, 0f, 10f), new Vector3(1f, 0f, 5f), Vector2.zero, true, true);
        for (int i = 0; i < 10; i++)
            Assert.True(always.CanDoPowershot(new Vector3(0f, 0f, 10f), new Vector3(0f, 0f, 10f), new Vector3(1f, 0f, 5f)));
    }

    [Fact]
    public void TiltWithTheDeviceLeanedUsesTheAngleOfItsAxes()
    {
        TennisHuman human = new GameObject("human").AddComponent<TennisHuman>();
        Vector3 rotation = human.ConvertAccelerationToRotation(new Vector3(0.5f, -0.5f, -0.7f), false);
        // Accel (0.5, -0.5, -0.7) gives atan2(-0.7, 0.5) in degrees.
        Assert.Equal(Mathf.Atan2(-0.7f, 0.5f) * Mathf.Rad2Deg, rotation.x, 3);
        // With z at -0.1 the result follows y instead: atan2(-0.5, 0.5) = -45°.
        Assert.Equal(-45f, human.ConvertAccelerationToRotation(new Vector3(0.5f, -0.5f, -0.1f), false).x, 3);

        // Tilt calibration keeps a device held well tilted, and lifts one held near flat to -0.3.
        human.controlType = ControlScheme.Tilt;
        Host.SetAcceleration(new Vector3(0.2f, -0.8f, -0.6f));
        // Calibrate reads the device's acceleration. Held at (0.2, -0.8, -0.6) the neutral matches
        // (0, -0.8, -0.7); held at (0.2, 0, -0.6) its y is lifted to -0.3.
        human.Calibrate();
        Assert.Equal(human.ConvertAccelerationToRotation(new Vector3(0f, -0.8f, -0.7f), false), TennisHuman.neutralOrientation);
        Host.SetAcceleration(new Vector3(0.2f, 0f, -0.6f));
        human.Calibrate();
        Assert.Equal(human.ConvertAccelerationToRotation(new Vector3(0f, -0.3f, -0.7f), false), TennisHuman.neutralOrientation);
    }
}
