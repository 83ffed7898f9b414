/*
 * Drives tournament runs through the Game harness, either as scripted command lists passed to
 * game.Run and checked against the text of their "show" dumps, or by booting in process and
 * setting UserData directly before executing single commands. Open and Play are reused prefixes:
 * Open loads the world map and sends a tournament match start, and Play presses play and then the
 * quick option. The third test saves the UserData values it changes and puts them back at its end.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Tournament runs (J8, J21, J29): the world map's choice, TournamentScreen's ladder, its matches and the results.</summary>
public class TournamentTests
{
    private static readonly string[] Open = { "load WorldMap", "wait 2", "send WorldMap MatchStart Tournament", "wait 2" };
    private static readonly string[] Play = { "send btnPlay OnClick", "wait 2", "send btnQuick OnClick", "wait 3" };

    [Fact]
    public void J21_ATournamentChosenOnTheWorldMapIsLostThenWonUpTheLadderAndResumedAfterARestart()
    {
        using (Game game = new Game())
        {
            // Flattening 1200 pairs gives 2400 commands, about 240 seconds of taps 0.2 s apart, so
            // the second match gets input while the first one is left idle through "wait 300".
            string[] taps = Enumerable.Repeat(new[] { "tap", "wait 0.2" }, 1200).SelectMany(c => c).ToArray();
            string output = game.Run(Open.Concat(new[] { "show", "send SanjayCraigSpecial OnClick", "wait 2", "show" }).Concat(Play)
                .Concat(new[] { "wait 300", "send ResultsScreen SwitchScreen", "wait 2", "show" }).Concat(Play).Concat(taps)
                .Concat(new[] { "wait 5", "send ResultsScreen SwitchScreen", "wait 2", "send ResultsScreen SwitchScreen", "wait 2", "send ResultsScreen SwitchScreen", "wait 2", "show", "quit" }).ToArray());
            // Splitting on "scene: " and dropping the leading piece leaves one entry per "show",
            // in order. Each entry also holds whatever later commands print before the next show,
            // which is why shows[1] has both the ladder and the first match's result.
            string[] shows = output.Split("scene: ").Skip(1).ToArray();
            Assert.Contains("panel: WorldMapScreen", shows[0]);
            Assert.Contains("label: TRAILER PARK SLAM\n  desc: Best rank: -\n  label: TURTLES CUP", shows[0]);
            Assert.Contains("tournamentName: TRAILER PARK SLAM\n  nextOpponent: Megan 1\n  prize: 100", shows[1]);
            // Player sits at place7 just under Megan 1 at place6; after the win, shows[3] has
            // Player at place6.
            Assert.Contains("place6: [TournamentNumbers6]\n  label: Megan 1\n  place7: [TournamentNumbers7]\n  label: Player\n  place8", shows[1]);
            Assert.Contains("Match result: Loss", shows[1]);
            Assert.StartsWith("TournamentScreen", shows[2]);
            Assert.Contains("nextOpponent: Megan 1", shows[2]);
            Assert.Contains("Match result: Win", shows[2]);
            Assert.StartsWith("TournamentScreen", shows[3]);
            Assert.Contains("nextOpponent: Mr. Krabs 1", shows[3]);
            Assert.Contains("place6: [TournamentNumbers6]\n  label: Player", shows[3]);
            Assert.Contains("moneyLabel: 999,888,927", shows[3]);
            Assert.DoesNotContain("Exception", output);

            // The second Run on the same Game follows a "quit". Landing straight on
            // TournamentScreen with the opponent that followed the win shows the ladder position
            // outlived the first run.
            string resumed = game.Run(Open.Concat(new[] { "show", "quit" }).ToArray());
            Assert.Contains("scene: TournamentScreen", resumed);
            Assert.Contains("nextOpponent: Mr. Krabs 1", resumed);
        }
    }

    [Fact]
    public void APlayButtonPressedByGamepadStartsAMatchThatKeysPlay()
    {
        using (Game game = new Game())
        {
            // Moves Joy1 axis 6 to -1 and back to rest, presses button 0 and waits 2 seconds. The
            // test sends this twice after choosing the tournament.
            string[] press = { "axis Joy1 Axis 6 -1", "axis Joy1 Axis 6 0", "key Joystick1Button0", "wait 2" };
            // 400 rounds of Space, D and W, each 0.2 s apart, give 1200 commands over about 240
            // seconds.
            string[] keys = Enumerable.Repeat(new[] { "key Space", "wait 0.2", "key D", "wait 0.2", "key W", "wait 0.2" }, 400).SelectMany(c => c).ToArray();
            string output = game.Run(new[] { "pad X", "wait 4" }.Concat(Open).Concat(new[] { "send SanjayCraigSpecial OnClick", "wait 2" })
                .Concat(press).Concat(press).Concat(new[] { "wait 1" }).Concat(keys).Concat(new[] { "quit" }).ToArray());
            // Idle, the player would lose without a game.
            Assert.Matches("Match result: \\w+ [1-9]", output);
            // The pattern needs a word and then a digit from 1 to 9 after "Match result: ".
            Assert.DoesNotContain("Exception", output);
        }
    }

    [Fact]
    public void LockedTournamentsAreRefusedTicketsAreAskedForAndARunWithoutEmptyPlacesStartsAtTheFirst()
    {
        using (Game game = new Game())
        {
            // Booting in process lets the test read and write UserData and call Program.Execute
            // directly.
            game.Boot();
            TournamentProgression ladder = UserData.tournamentProgression;
            bool ticket = UserData.firstTicketPurchased;
            UserData.tournamentProgression = new TournamentProgression();
            // The test starts from a fresh progression with only two best ranks recorded and
            // without the first ticket bought.
            UserData.tournamentProgression.bestRank[2] = 3;
            UserData.tournamentProgression.bestRank[5] = 1;
            UserData.firstTicketPurchased = false;
            // TextWriter.Null discards whatever each command prints.
            foreach (string command in Open.Concat(new[] { "send TMNTSpecial OnClick", "send AustralianOpen OnClick", "wait 2" }))
                Program.Execute(command, System.IO.TextWriter.Null);
            // After both clicks no tournament is current, a purchase of ticket_4 has been
            // requested and the scene is still WorldMap.
            Assert.Equal(Tournaments.None, UserData.tournamentProgression.currentTournament);
            Assert.Equal("ticket_4", BillingController.Instance.currentPurchaseStoreId);
            Assert.Equal("WorldMap", Application.loadedLevelName);

            Program.Execute("send TokyoChallenge OnClick", System.IO.TextWriter.Null);
            Host.Run(2f);
            Assert.Equal("TournamentScreen", Application.loadedLevelName);
            // A state of -1 with Jacky Chan 7 as the next opponent is how the test recognises a
            // run starting at the first place of a ladder with no empty places.
            Assert.Equal(-1, UserData.tournamentProgression.currentTournamentState);
            Assert.Equal(Tournaments.TokyoChallenge, UserData.tournamentProgression.highestTournament);
            Assert.Equal("Jacky Chan 7", GameObject.Find("nextOpponent").GetComponent<UILabel>().text);
            Assert.Empty(Host.Exceptions);
            UserData.tournamentProgression = ladder;
            UserData.firstTicketPurchased = ticket;
        }
    }
}
