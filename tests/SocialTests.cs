/*
 * These tests run the social and server features against a GameServer started by SocialWorld,
 * signed in as Facebook user 1001. 1001 has one installed friend, 1002. Game() routes a separate
 * game run to the server through its settings. InProcess routes this process through Host.HostMap,
 * and LogIn logs in here. Send posts raw actions to seed or inspect the server's data. The tests
 * cover profile sync, the inbox, the age gate and connect bonus, story sharing, request retries,
 * config download and gift-backs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using com.weldezo.facebook;
using UnityEngine;
using Xunit;

/// <summary>
/// A game server stand-in of the test's own and the Facebook user "1001" with the playing friend
/// "1002": for a run of the start (pointed at the server through its settings) or in-process.
/// </summary>
public sealed class SocialWorld : IDisposable
{
    /// <summary>
    /// Sign-in JSON for user 1001: one friend, 1002, marked as installed, and one invitable
    /// contact.
    /// </summary>
    public const string User = "{\"id\":\"1001\",\"name\":\"Player One\",\"first_name\":\"Player\",\"friends\":[{\"id\":\"1002\",\"name\":\"Friend Two\",\"installed\":true}],\"invitable\":[{\"id\":\"i1\",\"name\":\"Someone\"}]}";
    /// <summary>
    /// Only the host of the client's server URL is remapped, so paths and scheme stay as the client
    /// builds them.
    /// </summary>
    public static readonly string ServerHost = new Uri(ServerConnection.SERVER_URL).Host;
    /// <summary>
    /// The server starts when SocialWorld is constructed and stops in Dispose.
    /// </summary>
    public readonly GameServer Server = GameServer.Start();

    /// <summary>The typed commands that pass the age gate and connect from HomeScreen.</summary>
    public static readonly string[] Connect = { "send NavigationMenu ShowFacebookConnectDialog", "pick yearPicker 2000", "send NavigationMenu OnClickAgeGateDialog", "send NavigationMenu OnClickConnectFacebook", "wait 2" };

    public Game Game()
    {
        Game game = new Game();
        File.WriteAllText(Path.Combine(game.DataPath, "fb.json"), User);
        game.Settings["FB_USER"] = Path.Combine(game.DataPath, "fb.json");
        // GAME_HOST_MAP takes comma-separated "host=address" pairs, each sending one host to this
        // server.
        game.Settings["GAME_HOST_MAP"] = ServerHost + "=" + Server.Address + ",game-sandbox.example=" + Server.Address;
        return game;
    }

    /// <summary>
    /// Stays null unless InProcess runs. Directory.Exists(null) returns false, so Dispose then
    /// deletes nothing.
    /// </summary>
    private string dataPath;

    /// <summary>
    /// The data folder is only named here. The game creates it when it writes, and Dispose removes
    /// it.
    /// </summary>
    public void InProcess()
    {
        dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
        Host.Reset();
        SceneTable.Install();
        // The host entry is added after Host.Reset, which it must follow to remain in the map.
        Host.HostMap[ServerHost] = Server.Address;
    }

    public void LogIn()
    {
        // Logging out first makes each login start from the user JSON set here.
        FB.Logout();
        FB.userJson = User;
        SocialController.Instance.Login();
        // The login must finish both the server time sync and the connection within 10, or the
        // test fails here. The half second after it lets follow-up requests complete.
        Assert.True(Host.RunUntil(() => ServerConnection.Instance.isTimeSet && SocialController.Instance.isConnected, 10));
        Host.Run(0.5f);
    }

    /// <summary>Posts an action to the server as the client does: field names and values in turn.</summary>
    public string Send(string p_action, params string[] p_fields)
    {
        Dictionary<string, string> fields = new Dictionary<string, string> { ["a"] = p_action };
        // Fields are taken in name and value pairs. A trailing name without a value is ignored,
        // because the loop needs i + 1 in range.
        for (int i = 0; i + 1 < p_fields.Length; i += 2)
            fields[p_fields[i]] = p_fields[i + 1];
        return Server.Answer(fields);
    }

    public void Dispose()
    {
        Server.Dispose();
        FB.Logout();
        FB.userJson = null;
        if (Directory.Exists(dataPath))
            Directory.Delete(dataPath, true);
    }
}

public class SocialTests
{
    /// <summary>
    /// Each part is either a string array, which is spliced in, or a single string command.
    /// </summary>
    private static string[] Commands(params object[] p_parts)
    {
        List<string> commands = new List<string>();
        foreach (object part in p_parts)
            commands.AddRange(part as string[] ?? new[] { (string)part });
        return commands.ToArray();
    }

    [Fact]
    public void J9_ProfileWinsLossesIconPvPAndRankListReachTheServerAndComeBack()
    {
        using (SocialWorld world = new SocialWorld())
        {
            world.InProcess();
            ServerConnection.Instance.currentUserId = "1001";
            PlayerProfile me = new PlayerProfile(true, "Ace");
            // The UID and currentUserId both being 1001 makes the sends below write to that user's
            // server records.
            me.SetUID("1001");
            me.exp = 1234;
            me.avatarData = new AvatarData("Male,Australia,0,0");
            me.winsLosses.exhibitionWins = 3;
            me.winsLosses.tournamentLosses = 1;
            me.icon = new Texture2D(8, 8);
            me.SendFullProfile(null);
            me.SendWinsLosses(null);
            me.SendIconData(null);
            // A won PvP match against 1002 is recorded here, and it shows up below as 1002's
            // challenger.
            me.SubmitPvPMatch("1002", true);
            Host.Run(1f);
            Assert.True(ServerConnection.Instance.isTimeSet);

            // A separate non-player profile reads the same UID back from the server, not from
            // local files.
            PlayerProfile back = new PlayerProfile(false);
            back.SetUID("1001");
            back.RetrieveFullProfile();
            back.RetrieveWinsLosses();
            back.RetrieveIconData();
            Assert.True(Host.RunUntil(() => !back.LoadingData, 5));
            Assert.Equal(new object[] { "Ace", 1234L, Gender.Male, 3, 1 }, new object[] { back.name, back.exp, back.gender, back.winsLosses.exhibitionWins, back.winsLosses.tournamentLosses });
            Assert.Equal(8, back.icon.width);

            string ranks = null, challengers = null;
            ServerConnection.Instance.GetRankList(r => ranks = r.GetOutputString(ServerConnection.PLAYER_LIST, null));
            // The user is switched to 1002, so the challengers list is the one 1002 sees and
            // contains 1001.
            ServerConnection.Instance.currentUserId = "1002";
            ServerConnection.Instance.GetChallengers(r => challengers = r.GetOutputString(ServerConnection.CHALLENGERS, null));
            Host.Run(0.5f);
            Assert.Equal("1001:5", ranks);
            Assert.Equal("1001", challengers);
            Assert.Empty(Host.Exceptions);
        }
    }

    [Fact]
    public void J10_AtStartTheGameStoresTheServerConfigAndPollsTheInbox()
    {
        using (SocialWorld world = new SocialWorld())
        using (Game game = world.Game())
        {
            // Two messages from 1002 to 1001 are seeded: a gift and a beg.
            world.Send("sendMessages", "suid", "1002", "ruids", "1001", "item", "0", "msg", "gift_1");
            world.Send("sendMessages", "suid", "1002", "ruids", "1001", "item", "0", "msg", "beg_1");
            string output = game.Run(Commands(SocialWorld.Connect, "wait 12", "quit"));
            // The stored config version reaches PlayerPrefs during the run.
            Assert.Contains("gameDataVer\tint\t1", File.ReadAllText(Path.Combine(game.DataPath, "PlayerPrefs.txt")));
            byte[] saved = File.ReadAllBytes(Path.Combine(game.DataPath, "ud.dat"));
            Array.Reverse(saved);
            Assert.EndsWith(",2", Encoding.UTF32.GetString(saved));
            // The beg was answered: 1002's inbox now holds a gift from 1001.
            Assert.Contains("|1001|0|gift_", world.Send("getInbox", "uid", "1002"));
            Assert.DoesNotContain("Exception", output);
        }
    }

    [Fact]
    public void J11_AgeGateThenConnectPaysTheBonusOnceThenTheWeeklyRewardAndMovesOn()
    {
        using (SocialWorld world = new SocialWorld())
        using (Game game = world.Game())
        {
            // Milliseconds divided by 86400000 give whole days since the Unix epoch, dividing by 7
            // gives the week number, and subtracting 1 gives last week.
            string lastWeek = (DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 86400000 / 7 - 1).ToString();
            // 1001 has more wins than 1002 for last week, so 1001 finishes first and earns the
            // weekly reward.
            world.Send("submitTotalWL", "uid", "1001", "wk", lastWeek, "ew", "4");
            world.Send("submitTotalWL", "uid", "1002", "wk", lastWeek, "ew", "2");
            // The day wheel follows the current month, so it may offer February the 31st: that passes as February's last day.
            string output = game.Run("send NavigationMenu ShowFacebookConnectDialog", "send NavigationMenu OnClickAgeGateDialog", "show",
                "send NavigationMenu OnClickCloseAgeGateResultDialog", SocialWorld.Connect[0], SocialWorld.Connect[1], "pick dayPicker 31", "pick monthPicker 2", SocialWorld.Connect[2], "show",
                SocialWorld.Connect[3], "wait 2", "show", SocialWorld.Connect[3], "wait 2", "show", SocialWorld.Connect[3], "wait 3", "show");
            // shows[0] holds the output before the first "show", so shows[1] is the first
            // snapshot.
            string[] shows = output.Split("scene: ");
            // The dialog was confirmed without picking a year, and that counts as too young.
            Assert.Contains("ageGateResultDialog: Sorry, you must be 13 or older", shows[1]);
            Assert.DoesNotContain("facebookConnectDialog", shows[1]);
            Assert.Contains("facebookConnectDialog: Connect to Facebook", shows[2]);
            // The first connect pays the bonus. The second pays only the weekly 500, raising the
            // label by exactly that.
            Assert.Contains("moneyLabel: 999,889,277", shows[3]);
            Assert.Contains("You finished #1 on last week's leaderboard! You win 500 coins!", shows[4]);
            Assert.Contains("moneyLabel: 999,889,777", shows[4]);
            // The third connect moves on to gender selection.
            Assert.StartsWith("GenderSelect", shows[5]);
            Assert.DoesNotContain("Exception", output);
        }
    }

    [Fact]
    public void J15_AWonFriendMatchIsPostedAsAFacebookStoryFromTheResults()
    {
        using (SocialWorld world = new SocialWorld())
        {
            world.InProcess();
            world.LogIn();
            PlayerProfile player = UserData.playerProfile, opponent = UserData.opponentProfile;
            UserData.playerProfile = new PlayerProfile(true, "Me");
            UserData.playerProfile.LoadDefaultCharacter(Gender.Male);
            UserData.opponentProfile = new PlayerProfile(false, "Friend Two");
            UserData.opponentProfile.SetUID("1002");
            UserData.opponentProfile.isPlayer = true;
            UserData.matchInfo.Clear();
            UserData.matchInfo.matchType = MatchType.FriendVS;
            UserData.matchInfo.playerScore = 2;
            UserData.lastMatchResults = MatchResults.Win;
            object story = null;
            // The story id is captured from the Facebook callback when the event is SEND_STORY.
            FacebookWrapper.Instance.OnFacebookCallback += (e, r) => { if (e == FacebookEvent.SEND_STORY) story = r[FacebookResponseParams.STORY_ID]; };
            Host.LoadScene("ResultsScreen");
            Host.Run(1f);
            StringWriter shown = new StringWriter();
            foreach (string command in new[] { "send btnShareFacebook OnClick", "wait 0.2", "show" })
                Program.Execute(command, shown);
            // The posted story's id begins with the user id and an underscore.
            Assert.StartsWith("1001_", (string)story);
            Assert.Contains("btnShareFacebook: [SharedToFacebook]", shown.ToString());
            UserData.playerProfile = player;
            UserData.opponentProfile = opponent;
            UserData.matchInfo.Clear();
            UserData.lastMatchResults = MatchResults.NotPlayed;
        }
    }

    [Fact]
    public void AFailedClockSyncIsTriedAgainAndFriendsLevelsAskForTheGivenUser()
    {
        using (SocialWorld world = new SocialWorld())
        {
            world.InProcess();
            // Without the host mapping, the first request and the clock sync fail.
            Host.HostMap.Remove(SocialWorld.ServerHost);
            ServerConnection.Instance.currentUserId = "1001";
            bool first = false, second = false;
            ServerConnection.Instance.GetMyWinsLoses(r => first = !r.error);
            Host.Run(0.5f);
            Assert.False(ServerConnection.Instance.isTimeSet);

            Host.HostMap[SocialWorld.ServerHost] = world.Server.Address;
            Hashtable input = null;
            ServerConnection.Instance.OnServerRequestReturn += r => { if (r.action == "getFriendsCurrentLevels") input = r.input; };
            // Once the mapping is back, a new request makes the sync succeed. The first request's
            // callback also reports success, so it was retried.
            ServerConnection.Instance.GetRankList(r => second = !r.error);
            ServerConnection.Instance.GetFriendsCurrentLevels("1002");
            Host.Run(0.5f);
            Assert.True(first && second);
            // The friends-levels request carries the UID it was given, not the current user's.
            Assert.Equal("1002", input["uid"]);
        }
    }

    [Fact]
    public void ASecondLoadOfAProfileAlreadyLoadingDoesNotStayLoadingAndAFailedLoadIsAskedAgain()
    {
        using (SocialWorld world = new SocialWorld())
        {
            world.InProcess();
            PlayerProfile first = new PlayerProfile(false), second = new PlayerProfile(false);
            first.SetUID("3001");
            second.SetUID("3001");
            first.RetrieveFullProfile();
            second.RetrieveFullProfile();
            // A second load of a UID that is already loading returns at once without being marked
            // as loading.
            Assert.False(second.LoadingData);
            Assert.True(Host.RunUntil(() => !first.LoadingData, 5));

            // 3002 is given a name on the server, so a successful load can be recognised.
            world.Send("updateProfile", "uid", "3002", "prof", "name:Third");
            PlayerProfile failed = new PlayerProfile(false);
            failed.SetUID("3002");
            Host.HostMap.Remove(SocialWorld.ServerHost);
            failed.RetrieveFullProfile();
            // A load that fails while the host is unmapped still clears LoadingData.
            Assert.True(Host.RunUntil(() => !failed.LoadingData, 5));
            Host.HostMap[SocialWorld.ServerHost] = world.Server.Address;
            // A second request after the mapping returns loads the profile.
            failed.RetrieveFullProfile();
            Assert.True(Host.RunUntil(() => failed.name == "Third", 5));
        }
    }

    [Fact]
    public void TheServerConfigIsDownloadedOnlyWhenNewerAndSetsACharacterPrice()
    {
        using (SocialWorld world = new SocialWorld())
        {
            world.InProcess();
            SceneTable.Make("DataManager", typeof(DataManager));
            // The local version is already 1, so the server config is not newer: gameData stays
            // empty and the price stays at 4000.
            StorageControl.gameDataVersion = 1;
            // The flags are cleared so that UpdateNewestGameData starts a fresh check.
            DataManager.loadedGameConfigFromLocal = DataManager.loadingGameConfigFromServer = DataManager.loadedGameConfigFromServer = false;
            DataManager.instance.UpdateNewestGameData();
            Assert.True(Host.RunUntil(() => DataManager.loadedGameConfigFromServer, 5));
            Assert.Equal(string.Empty, StorageControl.gameData);
            Assert.Equal(4000, ((BillingStoreItem)BillingController.Instance.GetBillingItem("characterNickDonatello")).coins);

            // With version -1 the server's config is newer. It is downloaded, it sets the price to
            // 3500 and it stores version 1.
            StorageControl.gameDataVersion = -1;
            DataManager.loadingGameConfigFromServer = DataManager.loadedGameConfigFromServer = false;
            DataManager.instance.UpdateNewestGameData();
            Assert.True(Host.RunUntil(() => DataManager.loadedGameConfigFromServer, 5));
            Assert.Equal(3500, ((BillingStoreItem)BillingController.Instance.GetBillingItem("characterNickDonatello")).coins);
            Assert.Equal(1, StorageControl.gameDataVersion);
        }
    }

    [Fact]
    public void ABegIsGiftedBackOnlyToThoseNotGiftedToday()
    {
        using (SocialWorld world = new SocialWorld())
        {
            world.InProcess();
            SceneTable.Make("DataManager", typeof(DataManager));
            world.LogIn();
            // 1002 is marked as gifted today before the begs arrive.
            SocialController.Instance.MarkGiftedFriend("1002");
            world.Send("sendMessages", "suid", "1002", "ruids", "1001", "item", "0", "msg", "beg_1");
            world.Send("sendMessages", "suid", "1003", "ruids", "1001", "item", "0", "msg", "beg_2");
            DataManager.instance.AutoLoadInboxMessages();
            // Eleven seconds leave the inbox poll time to run and to answer the begs.
            Host.Run(11f);
            // Only 1003, who had not been gifted today, gets a gift back.
            Assert.DoesNotContain("gift_", world.Send("getInbox", "uid", "1002"));
            Assert.Contains("|1001|0|gift_", world.Send("getInbox", "uid", "1003"));
        }
    }
}
