/*
 * These tests cover saved game data in two ways. SavedDataTests runs the game as separate starts:
 * it edits ud.dat between them with ReadFields and WriteFields and checks what the next start
 * shows and writes back. ProfileDataTests works in-process, pointing GAME_DATA_PATH at a new
 * temporary folder for each test. It then saves and reads profiles, storage flags, premade
 * opponents and the unlock list.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>Saved progress (ud.dat) across restarts of the start, and the lives it regenerates.</summary>
public class SavedDataTests
{
    /// <summary>The fields of a game file: UTF-32 with its bytes reversed, split on p_separator.</summary>
    public static string[] ReadFields(string p_file, char p_separator = ',')
    {
        byte[] bytes = File.ReadAllBytes(p_file);
        // WriteFields reverses the UTF-32 bytes it produces, so reversing them again here gives
        // back the original bytes before decoding. The two methods are inverses.
        Array.Reverse(bytes);
        return Encoding.UTF32.GetString(bytes).Split(p_separator);
    }

    public static void WriteFields(string p_file, string[] p_fields)
    {
        // Fields are always joined with a comma, whatever separator they were read with.
        byte[] bytes = Encoding.UTF32.GetBytes(string.Join(",", p_fields));
        Array.Reverse(bytes);
        File.WriteAllBytes(p_file, bytes);
    }

    [Fact]
    public void ProgressIsWrittenOnQuitAndReadAtTheNextStart()
    {
        using (Game game = new Game())
        {
            // The first start and quit create ud.dat with its default fields, which the test then
            // edits.
            game.Run("quit");
            string file = Path.Combine(game.DataPath, "ud.dat");
            string[] fields = ReadFields(file);
            // The comma inside the name is written unescaped, so the next start reads it as two
            // fields, as the test expects.
            fields[0] = "Ann, Jr";
            fields[1] = "2";
            fields[3] = "1234";
            fields[5] = "0";
            fields[8] = ((int)MatchMode.OneSetMatch).ToString();
            // This tournament string is written unchanged and is expected back in the same form
            // after the next start.
            fields[12] = "3:5:42:2:a~b~~~~~~~~:1~2~11~11~11~11~11~11~11";
            WriteFields(file, fields);

            string output = game.Run("show", "quit");
            Assert.Contains("livesLabel: 2", output);
            // The money label shows 1234 with a thousands separator.
            Assert.Contains("moneyLabel: 1,234", output);
            // The comma in the name makes it two fields, and every later one comes a field later.
            string[] saved = ReadFields(file);
            Assert.Equal(new[] { "Ann", " Jr", "2", "1234", "0", fields[8], fields[12] }, new[] { saved[0], saved[1], saved[2], saved[4], saved[6], saved[9], saved[13] });
            // md.dat separates its fields with '|', so the same name survives there whole as its
            // second field.
            Assert.Equal("Ann, Jr", ReadFields(Path.Combine(game.DataPath, "md.dat"), '|')[1]);
        }
    }

    [Fact]
    public void LivesRegenerateOfflineOnceUpToTheCap()
    {
        using (Game game = new Game())
        {
            game.Run("quit");
            string file = Path.Combine(game.DataPath, "ud.dat");
            string[] fields = ReadFields(file);
            // Zero lives, field 2 at 0, and field 4 holding a time given in ticks 75 minutes ago.
            fields[1] = "0";
            fields[2] = "0";
            fields[4] = DateTime.Now.AddMinutes(-75).Ticks.ToString();
            WriteFields(file, fields);
            // 75 minutes regenerate two lives. The second start reads the file the first start's
            // quit wrote back, and it still shows 2, so the offline time is counted only once.
            Assert.Contains("livesLabel: 2", game.Run("show", "quit"));
            Assert.Contains("livesLabel: 2", game.Run("show", "quit"));

            // Ten hours would be many lives, but the count stops at 3.
            fields[4] = DateTime.Now.AddHours(-10).Ticks.ToString();
            WriteFields(file, fields);
            Assert.Contains("livesLabel: 3", game.Run("show", "quit"));

            // With field 2 set to 1, the same ten hours give 6, so this field raises the cap.
            fields[2] = "1";
            WriteFields(file, fields);
            Assert.Contains("livesLabel: 6", game.Run("show", "quit"));
        }
    }
}

/// <summary>Rules of the saved data, run in-process on a data folder of the test's own.</summary>
public class ProfileDataTests
{
    /// <summary>
    /// A new folder for each call, set through a process-wide environment variable. Any code that
    /// reads GAME_DATA_PATH afterwards in this process uses it.
    /// </summary>
    private static string UseDataFolder()
    {
        string path = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(path);
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", path);
        return path;
    }

    [Fact]
    public void OfflineLivesLeaveTheNextLifeDueLaterAndAWonMatchAddsOne()
    {
        string file = Path.Combine(UseDataFolder(), "ud.dat");
        // The file is saved first so that it exists with current fields before field 4 is edited.
        UserData.livesCapPurchased = false;
        UserData.LIVES = 0;
        DataManager.SaveUserData();
        string[] fields = SavedDataTests.ReadFields(file);
        fields[4] = DateTime.Now.AddMinutes(-75).Ticks.ToString();
        SavedDataTests.WriteFields(file, fields);
        DataManager.LoadUserData();
        // The 75 minutes fit a 30-minute interval: 75 = 2×30 + 15, giving 2 lives with 15 of the
        // next 30 minutes used.
        Assert.Equal(2, UserData.LIVES);
        // timeOfNextLife is on the realtimeSinceStartup clock. With 15 minutes left, it sits about
        // 900 seconds ahead.
        float due = UserData.timeOfNextLife - Time.realtimeSinceStartup;
        Assert.InRange(due, 850f, 950f);

        // A won match adds a life up to 3. At the cap, the count stays and timeOfNextLife becomes
        // -1.
        DataManager.AddWinMatchLife();
        Assert.Equal(3, UserData.LIVES);
        DataManager.AddWinMatchLife();
        Assert.Equal(3, UserData.LIVES);
        Assert.Equal(-1f, UserData.timeOfNextLife);
    }

    [Fact]
    public void ProfileFilesAreWrittenAndReadBack()
    {
        string path = UseDataFolder();
        PlayerProfile profile = new PlayerProfile(true, string.Empty);
        // An empty name falls back to "Player".
        Assert.Equal("Player", profile.name);
        profile.SetName("Ann");
        // 250 experience from the start reaches level 3, which is read back below.
        profile.GainExperience(250);
        profile.ParseAvatarData(PlayerProfile.GenerateDefaultAvatarByGender(Gender.Female, Country.Spain));
        profile.purchaseData = new[] { "MaleRacket2", "Ball" };
        profile.stats.assign.power = 12;
        profile.stats.assign.defence = 3;
        profile.playStyle.tactic = PlayTactic.AttackNet;
        profile.icon = new Texture2D(2, 2);
        profile.icon.SetPixel(1, 1, Color.red);
        profile.iconChanged = true;
        // Profile data, icon and unlock are each written to files in the test's folder.
        profile.ForceWriteAllData();
        profile.WriteIconData();
        profile.UnlockCharacterByGender(Gender.NickSanjay);

        // A new player profile reads those files when it is constructed, so every asserted value
        // below comes from disk.
        PlayerProfile read = new PlayerProfile(true, string.Empty);
        Assert.Equal("Ann", read.name);
        Assert.Equal(3, read.level);
        Assert.Equal(Gender.Female, read.gender);
        Assert.Equal(Country.Spain, read.country);
        Assert.Equal(profile.avatarData.Save(), read.avatarData.Save());
        Assert.True(read.HasCharacterGender(Gender.NickSanjay));
        Assert.Equal("MaleRacket2,Ball", read.GetPurchaseDataString());
        Assert.Equal("12,0,0,0,0,0,0,0,0,0,3", read.GetAssignAttributeString());
        Assert.Equal(PlayTactic.AttackNet, read.playStyle.tactic);
        // The icon's pixels are saved too, not just its size.
        Assert.Equal(Color.red, read.icon.GetPixel(1, 1));
        Assert.True(File.Exists(Path.Combine(path, "pd.dat")));

        // On a device whose numbers take a decimal comma, the play style and its record read back whole.
        System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
        // de-DE formats 0.5 as "0,5", which could split a comma-separated record. The asserts
        // check that the floats still come back whole.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try
        {
            profile.playStyle.toughness = 0.5f;
            profile.playStyle.data = new[] { "a", "b" };
            profile.ForceWriteAllData();
            profile.playStyleRecord.style_offend = 0.3f;
            profile.WritePlayStyleRecord(profile.playStyleRecord.Save());
            read = new PlayerProfile(true, string.Empty);
            Assert.Equal(0.5f, read.playStyle.toughness);
            Assert.Equal(new[] { "a", "b" }, read.playStyle.data);
            Assert.Equal(0.3f, read.playStyleRecord.style_offend);
        }
        finally
        {
            // The culture is restored in finally so that a failed assert does not leave de-DE for
            // later tests.
            System.Globalization.CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void PremadeProfilesLoadByNameAndServerRowsOverrideThem()
    {
        UseDataFolder();
        PlayerProfile opponent = new PlayerProfile(false, string.Empty);
        // Loading by name fills the profile's gender, country, avatar, level and stats, but leaves
        // it a non-player.
        opponent.LoadAllPremadeData("Anita Beks");
        Assert.Equal("Anita Beks", opponent.name);
        Assert.False(opponent.isPlayer);
        Assert.Equal(Gender.Female, opponent.gender);
        Assert.Equal(Country.Germany, opponent.country);
        Assert.StartsWith("Female,Germany,1,2,0,FemaleHairShort", opponent.avatarData.Save());
        Assert.Equal(1, opponent.level);
        Assert.Equal(10, opponent.stats.assign.power);

        // Loading by the id "1002" leaves the name from the earlier load unchanged.
        opponent.LoadAllPremadeData("1002");
        Assert.Equal("Anita Beks", opponent.name);
        // Switching to a default character changes the gender but keeps the name.
        opponent.LoadDefaultCharacter(Gender.NickSanjay);
        Assert.Equal(Gender.NickSanjay, opponent.gender);
        Assert.Equal("Anita Beks", opponent.name);

        // Every gender in sortedGenders produces a default avatar of that same gender.
        foreach (Gender gender in GenderUtils.sortedGenders)
            Assert.Equal(gender, PlayerProfile.GenerateDefaultAvatarByGender(gender).gender);

        // A row given through LoadAIInfos takes over from the premade data for that name. Its
        // second and last entries appear as rank 7 and power 30.
        AssetManager.LoadAIInfos(new Hashtable { { "Radekk Stepan", new ArrayList { 450, 7, 0, 1, 0, 30 } } });
        opponent.LoadAllPremadeData("Radekk Stepan");
        Assert.Equal(Gender.Male, opponent.gender);
        Assert.Equal(4, opponent.level);
        Assert.Equal(7, opponent.rank);
        Assert.Equal(30, opponent.stats.assign.power);
    }

    [Fact]
    public void StorageFlagsAndListsPersist()
    {
        UseDataFolder();
        // The singleton is disposed first so that the next Instance is created fresh against the
        // new data folder.
        StorageControl.Instance.CallDispose();
        StorageControl storage = StorageControl.Instance;
        ES2.SaveRaw(new byte[0], "av.dat");
        storage.SaveProfileIndex(4);
        // Index 4 is incremented to 5.
        storage.IncreaseProfileIndex();
        storage.SaveSocialConnection(true);
        storage.SaveWeeklyRankingReward(12);
        storage.SaveLeaderboardPlayers(new System.Collections.Generic.List<System.Collections.Generic.List<string>> { new System.Collections.Generic.List<string> { "1002", "Friend Two" } });
        storage.SaveInboxMessages(new System.Collections.Generic.List<InboxMessageVO> { new InboxMessageVO("m1", "1002", "gift_1", "") });
        storage.firstTimeInShop = false;
        storage.DontAskAge = true;
        storage.IncreaseIOSRestoreButtonCounter();
        storage.IncreaseIOSRestoreButtonCounter();
        // Dispose ends this instance, and the next Instance reads everything back from storage.
        storage.CallDispose();

        StorageControl read = StorageControl.Instance;
        Assert.Equal(5, read.profileIndex);
        Assert.True(read.socialConnected);
        Assert.Equal(12, read.GetWeeklyRankingReward());
        Assert.Equal("Friend Two", read.GetLeaderboardPlayers().Single()[1]);
        // The type is the part of "gift_1" before the underscore.
        Assert.Equal("gift", read.GetInboxMessages().Single().type);
        Assert.False(read.firstTimeInShop);
        Assert.True(read.DontAskAge);
        // firstTimePowerShot was never set, so it reads back at its default of true.
        Assert.True(read.firstTimePowerShot);
        // After two restore-counter increases, the restore button is no longer shown.
        Assert.False(read.IsShowIOSRestoreButton());
    }

    [Fact]
    public void UnlockItemsComeFromTheShippedListByLevelAndGender()
    {
        UseDataFolder();
        ItemUnlockModel model = ItemUnlockModel.Instance;
        // Items depend on both level and gender. A character gender can have its own item at the
        // same level.
        Assert.Equal("Longsweatband1", model.GetFirstUnlockItem(2, Gender.Female).id);
        Assert.Equal("MeganArmband1", model.GetFirstUnlockItem(2, Gender.NickMegan).id);
        Assert.Equal("Ball", model.GetFirstUnlockItem(5, Gender.NickSandy).id);
        Assert.Equal("A new ball,just for you!", model.GetFirstUnlockItem(5, Gender.Male).desc);
        Assert.Equal(AvatarParts.Racket, model.GetFirstUnlockItem(10, Gender.Female).part);
        // A level with no entry for that gender gives null.
        Assert.Null(model.GetFirstUnlockItem(2, Gender.NickHector));
        Assert.Equal("Sanjay and Craig", model.GetUnlockItemById("character_NickSanjay").name);
    }
}
