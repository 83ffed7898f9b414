/*
 * Drives the leaderboard screen's three tabs (friends ranking, mailbox, invites) by feeding text
 * commands to a Game that talks to a SocialWorld server. Start seeds that server with two
 * installed friends, their profiles and, by default, their points, then writes the signed-in user
 * for the game to read. Each test joins the shared Open commands with its own and reads the result
 * through "show" dumps. It then checks both the printed screen and what the server now holds.
 * Splitting the output on "scene: " leaves index 0 as the text before the first dump, so shows[1]
 * is the first "show".
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>The leaderboard screen's tabs (J12-J14), signed in with two playing friends who have points this week.</summary>
public class LeaderboardTests
{
    /// <summary>
    /// Signed-in user JSON: the player 1001, two friends who have the game installed (1002, 1003),
    /// and three invitable people whose ids i1 to i3 the invite test selects by.
    /// </summary>
    private const string User = "{\"id\":\"1001\",\"name\":\"Player One\",\"first_name\":\"Player\",\"friends\":[{\"id\":\"1002\",\"name\":\"Friend Two\",\"installed\":true},{\"id\":\"1003\",\"name\":\"Friend Three\",\"installed\":true}],\"invitable\":[{\"id\":\"i1\",\"name\":\"Someone\"},{\"id\":\"i2\",\"name\":\"Anyone\"},{\"id\":\"i3\",\"name\":\"Noone\"}]}";

    /// <summary>Connects, makes the profile (named from Facebook) and opens the friend match's leaderboard.</summary>
    private static readonly string[] Open = SocialWorld.Connect.Concat(new[] { "send facebookRewardDialog OnClickClose", "wait 5", "send NickSanjayCharacter_selection(Clone) OnSelectChooseItem",
        "send GenderSelectUI ChangeScreen", "wait 3", "load WorldMap", "send WorldMap MatchStart Friend", "wait 2" }).ToArray();

    /// <summary>The start against the world's server, signed in as this class's user; 1002 and 1003 have profiles and, unless told otherwise, points.</summary>
    private static Game Start(SocialWorld p_world, bool p_points = true)
    {
        // The game must exist before its settings can name the FB_USER file that the user JSON is
        // written to.
        Game game = p_world.Game();
        File.WriteAllText(game.Settings["FB_USER"], User);
        if (p_points)
        {
            // 1002 gets three wins and 1003 one win and one loss, so 1002 outranks 1003; J12
            // expects scores 17 and 2 for them and 1 for the player.
            p_world.Send("submitTotalWL", "uid", "1002", "ew", "3");
            p_world.Send("submitTotalWL", "uid", "1003", "ew", "1", "el", "1");
        }
        // Profiles carry the names, experience and avatar (gender, country) that the ranking rows
        // and the selected-friend avatar show, such as [Japan] for 1002.
        p_world.Send("updateProfile", "uid", "1002", "prof", "name:Friend Two|exp:5000|av:0[]Female,Japan,0,0");
        p_world.Send("updateProfile", "uid", "1003", "prof", "name:Friend Three|exp:100|av:0[]Male,Brazil,0,0");
        return game;
    }

    /// <summary>
    /// Appends "quit" so the game run ends after the given commands, then fails the test if any
    /// exception text was printed.
    /// </summary>
    private static string Run(Game p_game, params string[] p_commands)
    {
        string output = p_game.Run(p_commands.Concat(new[] { "quit" }).ToArray());
        Assert.DoesNotContain("Exception", output);
        return output;
    }

    /// <summary>
    /// Reads the energy value from the saved ud.dat in the game's data folder.
    /// </summary>
    private static string Energy(Game p_game)
    {
        byte[] saved = File.ReadAllBytes(Path.Combine(p_game.DataPath, "ud.dat"));
        // The whole byte array is reversed before decoding as UTF-32; the last comma-separated
        // field is then returned as a string, so J13 compares it with "2".
        Array.Reverse(saved);
        return Encoding.UTF32.GetString(saved).Split(',').Last();
    }

    [Fact]
    public void J12_FriendsAreRankedThenPickedShownGiftedBeggedTauntedAndPlayed()
    {
        using (SocialWorld world = new SocialWorld())
        using (Game game = Start(world))
        {
            // Dumps: 1 is the friends tab, 2 is after tapping 1003's row, 3 is after gifting and
            // begging 1002 and taunting 1003 with the screen reloaded, and 4 is after pressing
            // play.
            string[] shows = Run(game, Open.Concat(new[] { "show", "send 1003 OnClick", "show", "send LeaderboardScreen OnLeaderboardSelectGift 1002",
                "send LeaderboardScreen OnLeaderboardSelectBeg 1002", "send LeaderboardScreen OnLeaderboardSelectTaunt 1003", "load LeaderboardScreen", "wait 2", "show",
                "send btnPlay OnClick", "wait 2", "show" }).ToArray()).Split("scene: ");

            // Rows are ordered by score with trophies 1 to 3; the player's row shows Australia,
            // which comes from nothing this test sets.
            Assert.Contains("1002: [LeaderboardTrophy1] [Japan]\n  label: Friend Two\n  score: 17\n", shows[1]);
            Assert.Contains("1003: [LeaderboardTrophy2] [Brazil]\n  label: Friend Three\n  score: 2\n", shows[1]);
            Assert.Contains("1001: [LeaderboardTrophy3] [Australia]\n  label: Player One\n  score: 1\n", shows[1]);
            Assert.Contains("btnLeaderboard: [Leaderboard]\n  btnMailbox: [Mailbox_inactive]\n  btnInviteFriend: [InviteFriend_inactive]", shows[1]);
            Assert.Contains("avatar Female,Japan,0,0", shows[1]);
            Assert.Contains("MaleCharacter_selection(Clone): avatar Male,Brazil,0,0", shows[2]);
            Assert.Contains("\n  rank: 2\n", shows[2]);
            Assert.Contains("btnPlay: [play]", shows[2]);
            // Ticks mark the actions already sent, which persist across the reload: gift and beg
            // on 1002's row (the text before 1003), taunt on 1003's row.
            Assert.Contains("btnGift: [gift] [tick]\n  btnBeg: [beg] [tick]\n  btnTaunt: [taunt]\n  1003", shows[3]);
            Assert.Contains("btnGift: [gift]\n  btnBeg: [beg]\n  btnTaunt: [taunt] [tick]\n  1001", shows[3]);
            Assert.StartsWith("PlayTennis", shows[4]);
            // The part of 1002's inbox after "msgs":" must start with a gift from 1001 followed by
            // a beg, comma-separated, in send order.
            Assert.Matches("^[^,]*\\|1001\\|0\\|gift_\\d+,[^,]*\\|1001\\|0\\|beg_\\d+\"", world.Send("getInbox", "uid", "1002").Split("\"msgs\":\"")[1]);
            Assert.Contains("|1001|0|taunt_", world.Send("getInbox", "uid", "1003"));
        }
    }

    [Fact]
    public void J13_MailboxListsAcceptsAndClosesMessagesAndKeepsTheRest()
    {
        using (SocialWorld world = new SocialWorld())
        using (Game game = Start(world))
        {
            // Runs Open once so the profile exists; each later Run starts from the saved state.
            Run(game, Open);
            // Server messages to 1001: a gift and a beg from 1002 and a taunt from 1003; the
            // mailbox lists them as rows 1 to 3.
            world.Send("sendMessages", "suid", "1002", "ruids", "1001", "item", "0", "msg", "gift_1");
            world.Send("sendMessages", "suid", "1002", "ruids", "1001", "item", "0", "msg", "beg_1");
            world.Send("sendMessages", "suid", "1003", "ruids", "1001", "item", "0", "msg", "taunt_1");
            string[] mailbox = { "load LeaderboardScreen", "wait 1", "send LeaderboardScreen OnClickMailbox", "wait 1", "show" };
            // The D-pad, once a pad is found, then from the tabs up to the list's last row and the coin button, and down to the first row.
            string[] pad = { "pad X", "wait 4", "axis Joy1 Axis 6 -1", "axis Joy1 Axis 6 0", "axis Joy1 Axis 6 -1", "axis Joy1 Axis 6 0" };
            // Up then down with a "show", so the final dump reports where the highlight settles
            // once accepted rows are gone.
            string[] upDown = { "axis Joy1 Axis 6 -1", "axis Joy1 Axis 6 0", "axis Joy1 Axis 6 1", "axis Joy1 Axis 6 0", "show" };
            // First run: accepts rows 1 and 2, then navigates. Second run: reopens the mailbox and
            // closes row 3.
            string first = Run(game, mailbox.Concat(new[] { "send inboxMessageDialog OnMessageAcceptSelect 1", "send inboxMessageDialog OnMessageAcceptSelect 2" }).Concat(pad).Concat(upDown).ToArray());
            // In the second run, shows[1] comes before the close, shows[2] after it, and shows[3]
            // after the pad moves.
            string[] shows = Run(game, mailbox.Concat(new[] { "send inboxMessageDialog OnMessageCloseSelect 3", "show" }).Concat(pad).Concat(new[] { "show" }).ToArray()).Split("scene: ");

            Assert.Contains("btnLeaderboard: [Leaderboard_inactive]\n  btnMailbox: [Mailbox]\n  btnInviteFriend: [InviteFriend_inactive]", first);
            Assert.Contains("1: [tickBox_untick]\n  label: Here's a bonus energy drink", first);
            Assert.Contains("2: [tickBox_untick]\n  label: Send me a life", first);
            Assert.Contains("3: [tickBox_untick]\n  label: I'm an ", first);
            // Accepting the gift gives energy, read back from the save file as "2".
            Assert.Equal("2", Energy(game));
            // Accepting 1002's beg sends 1002 a gift from the player.
            Assert.Contains("|1001|0|gift_", world.Send("getInbox", "uid", "1002"));
            // The accepted gift stays gone when the mailbox is reopened, while the untouched row 3
            // is still listed.
            Assert.DoesNotContain("label: Here's a bonus", shows[1]);
            Assert.Contains("3: [tickBox_untick]\n  label: I'm an ", shows[1]);
            Assert.DoesNotContain("superstar", shows[2]);
            // The accepted first row and the closed only row leave the key navigation to the rows and buttons still there.
            Assert.Contains("highlight: 3\n", first.Split("scene: ").Last());
            // With no rows left, the pad's upward moves land on the coin button.
            Assert.Contains("highlight: ui_increaseCoinButton\n", shows[3]);
        }
    }

    [Fact]
    public void J14_TwoInvitedFriendsAreSentTheRequestAndLeaveTheListForTheDay()
    {
        using (SocialWorld world = new SocialWorld())
        using (Game game = Start(world))
        {
            // A friend selected but not invited before the screen is left stays invitable.
            string[] again = { "load LeaderboardScreen", "wait 2", "send LeaderboardScreen OnClickInviteFriend", "wait 1" };
            // i2 is ticked in the first visit, which the reload then discards; i1 and i3 are
            // ticked in the second visit and sent with i3's invite button. Dumps: 1 is before any
            // tick, 2 after ticking, 3 after sending, 4 after the pad moves, 5 after reopening.
            string output = Run(game, Open.Concat(new[] { "send LeaderboardScreen OnClickInviteFriend", "wait 1", "show", "send inviteFriendsDialog OnInviteItemSelect i2" })
                .Concat(again).Concat(new[] { "send inviteFriendsDialog OnInviteItemSelect i1", "send inviteFriendsDialog OnInviteItemSelect i3", "show",
                "send inviteFriendsDialog OnInviteButtonSelect i3", "wait 1", "show", "pad X", "wait 4", "axis Joy1 Axis 6 -1", "axis Joy1 Axis 6 0",
                "axis Joy1 Axis 6 -1", "axis Joy1 Axis 6 0", "show" }).Concat(again).Concat(new[] { "show" }).ToArray());
            string[] shows = output.Split("scene: ");

            Assert.Contains("btnInviteFriend: [InviteFriend]", shows[1]);
            Assert.Contains("i1: [tickBox_untick]\n  label: Someone", shows[1]);
            Assert.Contains("i3: [tickBox_untick]\n  label: Noone", shows[1]);
            Assert.Contains("i1: [tickBox_ticked]", shows[2]);
            Assert.Contains("i2: [tickBox_untick]", shows[2]);
            Assert.Contains("i3: [tickBox_ticked]", shows[2]);
            // The Facebook request lists every ticked friend, not just the one whose button was
            // pressed.
            Assert.Contains("Facebook: app request to i1,i3: ", output);
            // Up from the tabs reaches the row left, not the removed last row.
            Assert.Contains("highlight: i2\n", shows[4]);
            // From the dump after sending onward, including after the screen is reopened, only i2
            // remains.
            foreach (string show in shows.Skip(3))
            {
                Assert.Contains("i2: [tickBox_untick]\n  label: Anyone", show);
                Assert.DoesNotContain("i1", show);
                Assert.DoesNotContain("i3", show);
            }
        }
    }

    [Fact]
    public void BelowTheTopFiveOnlyAsManyStrangersMakeWayAsThereAreUnrankedFriends()
    {
        using (SocialWorld world = new SocialWorld())
        using (Game game = Start(world, false))
        {
            // Strangers 3001 to 3008 get 19 down to 12 points, so 3001 ranks highest.
            for (int i = 1; i <= 8; i++)
            {
                // The uid is built by string concatenation, giving "3001" to "3008".
                world.Send("submitTotalWL", "uid", "300" + i, "ew", (20 - i).ToString());
                world.Send("updateProfile", "uid", "300" + i, "prof", "name:Stranger " + i + "|exp:0|av:0[]Male,Japan,0,0");
            }
            // With Start(world, false), neither friend has points, so neither is on the server's
            // ranking.
            string show = Run(game, Open.Concat(new[] { "show" }).ToArray()).Split("scene: ").Last();

            // Nine on the server's list (the player last, with no points) and two friends missing: the two bottom rows make way.
            Assert.Equal(new[] { "3001", "3002", "3003", "3004", "3005", "3006", "3007", "1002", "1003", "1001" },
                show.Split('\n').Select(l => l.Trim()).Where(l => System.Text.RegularExpressions.Regex.IsMatch(l, "^\\d{4}: \\[")).Select(l => l.Split(':')[0]));
        }
    }

    [Fact]
    public void AMailboxLeftWithTheScreenNoLongerKeepsInboxReplies()
    {
        using (SocialWorld world = new SocialWorld())
        {
            // Runs the game in this process so its static objects (UserData, SocialController,
            // StorageControl) can be reached directly.
            world.InProcess();
            world.LogIn();
            UserData.playerProfile.SetUID("1001");
            // Opens the mailbox and then leaves for WorldMap before any message exists.
            foreach (string command in new[] { "load LeaderboardScreen", "wait 1", "send LeaderboardScreen OnClickMailbox", "wait 1", "load WorldMap" })
                Program.Execute(command, TextWriter.Null);
            world.Send("sendMessages", "suid", "1002", "ruids", "1001", "item", "0", "msg", "gift_1");
            // Fetches the inbox after the screen has gone, then lets half a second pass for the
            // reply to arrive.
            SocialController.Instance.GetInboxMesssages();
            Host.Run(0.5f);

            // The reply arrives with no mailbox open, so no inbox messages are stored and nothing
            // throws.
            Assert.Empty(StorageControl.Instance.GetInboxMessages());
            Assert.Empty(Host.Exceptions);
        }
    }
}
