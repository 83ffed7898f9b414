/*
 * These tests run the results screen inside this process and check what it pays out, what it saves
 * and where it leads. The constructor boots a Game and keeps the shared UserData lives, money,
 * profiles and tournament ladder so that Dispose can put them back. It then installs fresh
 * profiles. Match writes matchInfo and lastMatchResults the way a finished match leaves them,
 * loads the scene and records the money label over a fixed run of frames. Tap and Shown then drive
 * the screen's button through Program.Execute and read the scene's text state. The tests search
 * that text for lines such as "moneyLabel: 130".
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// J29: the results screen, loaded in this process after the match is left as a match leaves it
/// (UserData.matchInfo with its type and score, lastMatchResults). The shared UserData is put back
/// after each test.
/// </summary>
public class ResultsTests : IDisposable
{
    /// <summary>
    /// Values captured after Boot, so Dispose restores the booted state rather than whatever an
    /// earlier test left behind.
    /// </summary>
    private readonly Game game = new Game();
    private readonly int lives, money;
    private readonly PlayerProfile player, opponent;
    private readonly TournamentProgression ladder;

    public ResultsTests()
    {
        // Boot has to come first, because the UserData values read next are those the booted game
        // holds.
        game.Boot();
        lives = UserData.LIVES;
        money = UserData.MONEY;
        player = UserData.playerProfile;
        opponent = UserData.opponentProfile;
        ladder = UserData.tournamentProgression;
        // A fresh player with the default male character, so level-up item and reward checks start
        // from level 1 whatever the booted profile held.
        UserData.playerProfile = new PlayerProfile(true, "Me");
        UserData.playerProfile.LoadDefaultCharacter(Gender.Male);
        UserData.opponentProfile = new PlayerProfile(false, "Them");
        UserData.tournamentProgression = new TournamentProgression();
    }

    public void Dispose()
    {
        UserData.LIVES = lives;
        UserData.MONEY = money;
        UserData.playerProfile = player;
        UserData.opponentProfile = opponent;
        UserData.tournamentProgression = ladder;
        // matchInfo, lastMatchResults and the tutorial and pro-shop flags are set by the tests
        // themselves, so they are reset here rather than restored.
        UserData.matchInfo.Clear();
        UserData.lastMatchResults = MatchResults.NotPlayed;
        UserData.isJustFinishedTutorial = false;
        AvatarCreator.startInProshop = true;
        game.Dispose();
    }

    /// <summary>The match ends with this score; returns the money label of every frame until the count-up is over.</summary>
    private static List<string> Match(MatchType p_type, int p_player, int p_opponent)
    {
        UserData.matchInfo.Clear();
        UserData.matchInfo.matchType = p_type;
        UserData.matchInfo.playerScore = p_player;
        UserData.matchInfo.opponentScore = p_opponent;
        // Only a strictly higher player score counts as a win, so a tie such as 1-1 is recorded as
        // Loss.
        UserData.lastMatchResults = p_player > p_opponent ? MatchResults.Win : MatchResults.Loss;
        Host.LoadScene("ResultsScreen");
        List<string> counts = new List<string>();
        // A fixed 240 frames, which the tests rely on being long enough for the count-up to
        // finish. counts[0] is the label after the first frame, not before it.
        for (int i = 0; i < 240; i++)
        {
            Host.Frame();
            // The label is read once per frame so a test can see the intermediate values. If no
            // object is named "money", First throws and the test fails.
            counts.Add(Find("money").GetComponent<UILabel>().text);
        }
        return counts;
    }

    private static GameObject Find(string p_name)
    {
        // If several objects share the name, the first in Host.AllObjects order wins. If none
        // does, First throws InvalidOperationException.
        return Host.AllObjects().First(o => o.name == p_name);
    }

    private static string Shown()
    {
        StringWriter writer = new StringWriter();
        // Show writes the current scene's state into the writer, and the tests match lines of the
        // form "name: value" in it.
        Program.Show(writer);
        return writer.ToString();
    }

    /// <summary>A tap on the screen's button; the scene it is on after the transition.</summary>
    private static string Tap(string p_method)
    {
        // The command's own output is dropped. The 1.5 seconds that follow let any scene
        // transition finish before the level name is read.
        Program.Execute("send ResultsScreen " + p_method, TextWriter.Null);
        Host.Run(1.5f);
        return Application.loadedLevelName;
    }

    [Fact]
    public void WonExhibitionCountsUpCoinsAndXpAddsALifeAndAWinThenLevelUpAndUnlockDialogsLeadToTheLeaderboard()
    {
        // Starting from 2 lives and 100 coins, the win should end at 3 lives and 130 coins, with
        // the 30 counted up on the label.
        UserData.LIVES = 2;
        UserData.MONEY = 100;
        // The opponent is marked as a player at level 10 before the match, setting up a
        // friend-versus win for the rewards checked below.
        UserData.opponentProfile.level = 10;
        UserData.opponentProfile.isPlayer = true;
        List<string> counts = Match(MatchType.FriendVS, 2, 1);

        Assert.Equal("0", counts[0]);
        Assert.Equal("30", counts.Last());
        // More than five distinct label values show the coins count up frame by frame instead of
        // jumping straight to 30.
        Assert.True(counts.Distinct().Count() > 5);
        Assert.Equal(100f / 120f, Find("xp").GetComponent<UISprite>().fillAmount, 3);
        Assert.Equal(130, UserData.MONEY);
        Assert.Equal(3, UserData.LIVES);
        Assert.Equal(2, UserData.playerProfile.level);
        Assert.Equal(1, UserData.playerProfile.winsLosses.totalExhibitionWins);
        Assert.Equal(1, UserData.playerProfile.winsLosses.exhibitionWins);
        Assert.Contains("rank: 2", Shown());
        Assert.Contains("moneyLabel: 130", Shown());

        // The first tap after a level-up stays on the screen and opens the stat assignment panel.
        // The second shows the level's unlock item, and the third leaves for the leaderboard.
        Assert.Equal("ResultsScreen", Tap("SwitchScreen"));
        Assert.True(Find("statsAssignPanel").activeSelf);
        Assert.Equal("ResultsScreen", Tap("SwitchScreen"));
        Assert.Contains("itemName: LONG SWEATBAND", Shown());
        Assert.True(Find("shopButton").activeSelf && Find("lockerButton").activeSelf);
        Assert.Equal("LeaderboardScreen", Tap("SwitchScreen"));
        // By the time the leaderboard is reached, progress has been written to ud.dat in the
        // game's data folder.
        Assert.True(File.Exists(Path.Combine(game.DataPath, "ud.dat")));
        // No exception was recorded by the host at any point in the whole flow.
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TournamentWinsMoveTheLadderAnnounceTheNextTournamentAndCrownTheChampion()
    {
        TournamentProgression progression = UserData.tournamentProgression;
        // The current and highest tournament are made equal, and the state of 6 is moved to 7 by
        // the win asserted below.
        progression.currentTournament = progression.highestTournament = Tournaments.SanjayCraigSpecial;
        progression.currentTournamentState = 6;
        // A tournament win that does not finish the tournament counts up to 100 coins.
        Assert.Equal("100", Match(MatchType.Tournament, 1, 0).Last());
        Assert.Equal(7, progression.currentTournamentState);
        Assert.Equal(3, progression.bestRank[0]);
        Assert.Contains("rank: 93", Shown());
        // The trophy stays hidden until the tournament is won outright, which the state 8 case
        // below shows.
        Assert.False(Find("trophyContainer").activeSelf);
        Assert.Equal("ResultsScreen", Tap("SwitchScreen"));
        // After the level-up tap, the second tap announces the next tournament, and the third
        // leads to the tournament screen.
        Assert.Equal("ResultsScreen", Tap("SwitchScreen"));
        Assert.Contains("itemName: NINJA TURTLES CHALLENGE", Shown());
        Assert.Equal("TournamentScreen", Tap("SwitchScreen"));

        // At state 8, a win finishes the tournament. It pays 1000, shows a gold first trophy and
        // unlocks a character, and that unlock writes av.dat.
        progression.currentTournamentState = 8;
        Assert.Equal("1000", Match(MatchType.Tournament, 1, 0).Last());
        Assert.True(Find("trophy0").activeSelf && Find("trophyContainer").activeSelf);
        Assert.Equal("gold", Find("trophy0").GetComponent<MeshRenderer>().materials[0].mainTexture.name);
        Assert.True(UserData.playerProfile.HasCharacterGender(Gender.NickHector));
        Assert.True(File.Exists(Path.Combine(game.DataPath, "av.dat")));
        // Here four taps are needed: the level-up, the unlocked character, one more dialog, and
        // then the exit to the world map. After them the ladder has moved on to the next
        // tournament.
        Assert.Equal("ResultsScreen", Tap("SwitchScreen"));
        Assert.Equal("ResultsScreen", Tap("SwitchScreen"));
        Assert.Contains("itemName: " + GenderUtils.GenderToName(Gender.NickHector).ToUpper(), Shown());
        Assert.Equal("ResultsScreen", Tap("SwitchScreen"));
        Assert.Equal("WorldMap", Tap("SwitchScreen"));
        Assert.Equal(Tournaments.TMNTSpecial, progression.currentTournament);

        // The last tournament has no next one to announce: the level's item shows instead.
        progression.currentTournament = Tournaments.UsOpen;
        // State 6 is reused here so the win ends on the same dialog sequence as the first case.
        progression.currentTournamentState = 6;
        Match(MatchType.Tournament, 1, 0);
        Assert.Equal("ResultsScreen", Tap("SwitchScreen"));
        Assert.Equal("ResultsScreen", Tap("SwitchScreen"));
        // Instead of a next-tournament announcement, the second tap shows the level's item.
        Assert.Contains("itemName: RACKET", Shown());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void LossGivesLossXpAndTheExitFollowsTheTutorialTheMatchTypeAndTheShopOrLocker()
    {
        // A tutorial loss gives 40 XP, and with the just-finished flag set it leads to the world
        // map.
        UserData.isJustFinishedTutorial = true;
        Match(MatchType.Tutorial, 0, 1);
        Assert.Equal(40, UserData.playerProfile.exp);
        Assert.Equal("WorldMap", Tap("SwitchScreen"));
        // The same flag and score lead to the avatar editor on the second pass, so the exit also
        // depends on state left by the first pass.
        UserData.isJustFinishedTutorial = true;
        Match(MatchType.Tutorial, 0, 1);
        Assert.Equal("AvatarEditor", Tap("SwitchScreen"));

        // A two-player win gives a fifth of the XP.
        UserData.playerProfile.exp = 0;
        // Experience is zeroed first so that 24 is this win's XP alone. A two-player match exits
        // to the exhibition screen.
        Match(MatchType.TwoPlayers, 1, 0);
        Assert.Equal(24, UserData.playerProfile.exp);
        Assert.Equal("ExhibitionScreen", Tap("SwitchScreen"));

        Match(MatchType.FriendVS, 0, 1);
        // ShopScreen and LockerScreen both open the avatar editor, and the chosen tab is shown on
        // its button.
        Assert.Equal("AvatarEditor", Tap("ShopScreen"));
        Assert.Contains("btnProShop: [ProShopTab]", Shown());
        Match(MatchType.FriendVS, 0, 1);
        Assert.Equal("AvatarEditor", Tap("LockerScreen"));
        Assert.Contains("btnLocker: [LockerTab]", Shown());
        Assert.Empty(Host.Exceptions);
    }
}
