/*
 * These tests check game rules directly, without loading scenes. Play hooks ScoreData's game, set
 * and match events and feeds it points as characters. Those points drive a one-set match through
 * deuce and advantage to its end. TournamentProgression must round-trip its saved string.
 * AttributeVO's eleven comma-separated values must load, save, clamp and combine. The last test
 * runs the game to quit with a saved friend and checks the challenge notification it schedules.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

/// <summary>Tennis scoring, the tournament ladder string and attribute arithmetic.</summary>
public class RulesTests
{
    private static List<string> Play(ScoreData p_score, string p_points)
    {
        List<string> events = new List<string>();
        p_score.NewGame += p => events.Add("game " + p);
        p_score.NewSet += p => events.Add("set " + p);
        p_score.MatchOver += p => events.Add("match " + p);
        foreach (char c in p_points)
            p_score.AddScore(c == 'P');
        return events;
    }

    [Fact]
    public void PointsRunThroughDeuceAndAdvantageToGamesSetsAndMatch()
    {
        // The shared match mode is set before the ScoreData is built, so the one-set rules apply.
        UserData.matchMode = MatchMode.OneSetMatch;
        ScoreData score = new ScoreData();
        // PPO traces to player 15 then 30, and opponent 15.
        List<string> events = Play(score, "PPO");
        Assert.Equal(new[] { 30, 15 }, new[] { score.playerScore.GetPoints, score.opponentScore.GetPoints });
        // POO moves the player from 30 to 40 and the opponent from 15 through 30 to 40, giving
        // deuce.
        Play(score, "POO");
        Assert.Equal(new[] { 40, 40 }, new[] { score.playerScore.GetPoints, score.opponentScore.GetPoints });
        score.AddScore(true);
        Assert.True(score.playerScore.advantage);
        // The opponent's point cancels the player's advantage and returns to deuce, instead of
        // giving the opponent advantage.
        score.AddScore(false);
        Assert.False(score.playerScore.advantage || score.opponentScore.advantage);
        // From deuce, opponent advantage and then game. The event argument is false because the
        // opponent took it.
        score.AddScore(false);
        score.AddScore(false);
        Assert.Equal(new[] { "game False" }, events);
        Assert.Equal(1, score.opponentScore.games);
        Assert.Equal(0, score.opponentScore.points);

        // Eight straight opponent points make two more four-point games. With the earlier game
        // that is three, and the third also raises the match event, with no set event in between.
        Play(score, "OOOOOOOO");
        Assert.Equal(new[] { "game False", "game False", "game False", "match False" }, events);
        Assert.True(score.matchCompleted);
        Assert.False(score.DidPlayerWin());

        // 40-0 is a big leading point for that game alone, and a reset clears it.
        score.Reset();
        // PPP makes 40-0.
        Play(score, "PPP");
        Assert.True(score.playerScore.isBigLeadingPoint);
        // The fourth point wins that game, which clears the flag.
        Play(score, "P");
        Assert.False(score.playerScore.isBigLeadingPoint);
        // OOO gives the opponent 0-40, and the Reset that follows must clear that flag as well.
        Play(score, "OOO");
        score.Reset();
        Assert.False(score.opponentScore.isBigLeadingPoint);
    }

    [Fact]
    public void TournamentProgressionSavesAndLoadsItsString()
    {
        TournamentProgression saved = new TournamentProgression();
        saved.currentTournament = (Tournaments)2;
        saved.currentTournamentState = 5;
        saved.highestRank = 42;
        saved.opponentIDs[1] = "1002";
        saved.bestRank[0] = 1;
        // The string is the complete saved form. Saving the loaded copy must reproduce it exactly,
        // field for field.
        string text = saved.SaveTournamentProgression();

        TournamentProgression loaded = new TournamentProgression();
        loaded.LoadTournamentProgression(text);
        Assert.Equal(text, loaded.SaveTournamentProgression());
        Assert.Equal("1002", loaded.opponentIDs[1]);
        // Opponent slots that were never set come back as null rather than as empty strings.
        Assert.Null(loaded.opponentIDs[0]);
    }

    [Fact]
    public void AttributesSaveLoadAndCombine()
    {
        AttributeVO stats = new AttributeVO();
        // Eleven values in a fixed order. From the tests, power comes first, speed second and
        // defence last.
        stats.LoadAttributes("10,0,5,0,0,0,0,0,0,0,-2".Split(','));
        Assert.Equal("10,0,5,0,0,0,0,0,0,0,-2", stats.SaveAttributes());

        AttributeVO gear = new AttributeVO { power = 95, speed = 3 };
        AttributeVO final = stats.Clone().Add(gear);
        // Each value is clamped into 0..100: power 10+95=105 becomes 100, and the last value, -2,
        // becomes 0.
        final.StrictValue(0, 100);
        Assert.Equal("100,3,5,0,0,0,0,0,0,0,0", final.SaveAttributes());
        Assert.Equal("10,0,5,0,0,0,0,0,0,0,-2", stats.SaveAttributes());
        // Subtract works per field: 10-95=-85, 0-3=-3, and the fields the gear leaves at zero keep
        // their values.
        Assert.Equal("-85,-3,5,0,0,0,0,0,0,0,-2", stats.Clone().Subtract(gear).SaveAttributes());
        // SwitchNegative negates every field of the clone: 95 becomes -95 and 3 becomes -3.
        Assert.Equal("-95,-3,0,0,0,0,0,0,0,0,0", gear.Clone().SwitchNegative().SaveAttributes());
        Assert.True(stats.isDifferent(gear));
        Assert.False(stats.isDifferent(stats.Clone()));
    }

    [Fact]
    public void QuitSchedulesAChallengeFromASavedFriend()
    {
        using (Game game = new Game())
        {
            // The friend file is written before the run so that quitting finds a saved friend to
            // challenge.
            File.WriteAllText(Path.Combine(game.DataPath, "notificationFriends"), "1002,Friend Two");
            string output = game.Run("quit");
            // 86400 seconds is one day, so the challenge is scheduled a day after quitting.
            Assert.Contains("Notifications: schedule 2 in 86400s", output);
            Assert.Contains("Friend Two", output);
        }
    }
}
