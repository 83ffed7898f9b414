/*
 * Drives the avatar editor end to end through separate game runs that share one data folder. The
 * Sanjay steps create a profile past the tutorial, and later runs buy in the shop, dress in the
 * locker and check what was saved. Show splits the printed output at each "scene: " marker, so
 * index n holds the nth show, and saved files are read back through the SavedDataTests helpers. A
 * further test checks the shop's list of costume parts in-process.
 */
using System.IO;
using System.Linq;
using Xunit;

/// <summary>The avatar editor (J26): shop and locker, run from the start.</summary>
public class AvatarEditorTests
{
    /// <summary>A player past the tutorial makes Sanjay's profile and lands in the locker.</summary>
    private static readonly string[] Sanjay =
    {
        "send HomeScreen StartMatch", "wait 5", "send NickSanjayCharacter_selection(Clone) OnSelectChooseItem",
        "send GenderSelectUI EnterName", "type Ace", "send Japan OnClick", "send GenderSelectUI ChangeScreen", "wait 3",
    };

    /// <summary>
    /// Marks the tutorial as done in the fresh data folder before any run, so creating a profile
    /// ends in the avatar editor rather than the tutorial.
    /// </summary>
    private static Game NewGame()
    {
        Game game = new Game();
        File.WriteAllText(Path.Combine(game.DataPath, "tutorialFinished"), "True");
        return game;
    }

    /// <summary>
    /// Index 0 is everything printed before the first show, so shows[1] starts with the first
    /// show's scene and its listing.
    /// </summary>
    private static string[] Show(string p_output)
    {
        return p_output.Split("scene: ");
    }

    [Fact]
    public void J26_TheShopSellsATriedRacketInItsColourAndTheLockerDressesFromWhatIsOwned()
    {
        using (Game game = NewGame())
        {
            // The setup run buys the male character in character selection, so the player owns a
            // second character; its output is not checked.
            game.Run(Sanjay.Concat(new[] { "load CharacterSelection", "wait 4", "send MaleCharacter_selection(Clone) OnSelectBuyItem",
                "send CharacterSelectionUI ConfirmPurchase Yes", "wait 2", "send CharacterSelectionUI ShopScreen", "wait 3", "quit" }).ToArray());
            // Read before the shop run so the later assertion can check that ProfileIndex rose by
            // exactly one.
            string index = File.ReadAllText(Path.Combine(game.DataPath, "ProfileIndex"));
            string output = game.Run("send NavigationMenu ShopScreen", "wait 3", "show",
                "send Racket OnClick", "wait 1", "send 0 OnClick", "wait 1", "send colourGrid/1 OnClick", "show",
                "send AvatarCreator Purchase", "send AvatarCreator ConfirmPurchase Yes", "wait 1", "show",
                "send AvatarCreator SwitchLocker", "wait 1", "send Face OnClick", "wait 1", "send 0 OnClick", "wait 1", "send colourGrid/3 OnClick",
                "send AvatarCreator ChangeScreen", "wait 2", "show", "quit");
            string[] shows = Show(output);

            // Before any category is opened, the shop lists each part slot as an entry of its own.
            Assert.Contains("  Hair: [Hair]\n  HeadAccessory: [HeadAccessory]\n  FaceAccessory: [FaceAccessory]\n  Costume: [Costume]\n  Racket: [Racket]\n", shows[1]);
            Assert.Contains("  0: [HumanRacket1Whirlwind]\n  1: [HumanRacket3Bomb]\n  text: Lvl 5\n  2: [MaleRacket1]", shows[2]);
            // In saved avatar strings each part is a triplet of slot, name and colour; 8 is the
            // racket slot, and the trailing 1 matches the colourGrid/1 pick.
            Assert.Contains("8,HumanRacket1Whirlwind,1,", shows[2]);
            Assert.Contains("arrowPower: +3\n  arrowAccuracy: +2", shows[2]);
            Assert.Contains("coins: 400", shows[2]);
            // 999,887,377 is 1,400 below the 999,888,777 a fresh save shows, the total taken by
            // the character and racket purchases.
            Assert.Contains("moneyLabel: 999,887,377", shows[3]);
            Assert.Contains("  1: [Tick]", shows[3]);
            Assert.Equal("WorldMap", shows[4].Split('\n')[0]);
            Assert.Contains("Male,Japan,3,0,0,CloseCroppedHair,0,3,MaleTopHoodie,0,5,MaleShortsLong1,0,8,HumanRacket1Whirlwind,1,", string.Join(",", SavedDataTests.ReadFields(Path.Combine(game.DataPath, "av.dat"))));
            Assert.Contains("HumanRacket1Whirlwind,1", string.Join(",", SavedDataTests.ReadFields(Path.Combine(game.DataPath, "ap.dat"))));
            Assert.True(File.Exists(Path.Combine(game.DataPath, "ic.dat")));
            Assert.Equal(int.Parse(index) + 1, int.Parse(File.ReadAllText(Path.Combine(game.DataPath, "ProfileIndex"))));
            Assert.DoesNotContain("Exception", output);

            // A new run reopens the locker, which lists only owned rackets, so the second racket
            // the shop offered is absent.
            shows = Show(game.Run("send NavigationMenu LockerScreen", "wait 3", "send Racket OnClick", "wait 1", "show",
                "send 0 OnClick", "wait 1", "send colourGrid/2 OnClick", "show", "quit"));
            Assert.Contains("  0: [HumanRacket1Whirlwind]\n  1: [MaleRacket1]\n", shows[1]);
            // Picking colour 2, which was never bought, raises the shop colour alert, and the
            // saved racket keeps colour 1.
            Assert.Contains("panel: ShopColourAlertDialog", shows[2]);
            Assert.Contains("8,HumanRacket1Whirlwind,1,", shows[2]);
        }
    }

    [Fact]
    public void TheShopListsThePiecesOfEachCostumeOnce()
    {
        AvatarPartTracking.Initialise();
        // Names are compared rather than objects, so a piece listed twice under one name fails the
        // Distinct check.
        string[] krabs = AvatarPartTracking.GetShoppingAvatarParts(Gender.NickKrabs).Select(p_info => p_info.name).ToArray();
        string[] sandy = AvatarPartTracking.GetShoppingAvatarParts(Gender.NickSandy).Select(p_info => p_info.name).ToArray();

        // Assert.Equal compares the sequences in order, so this passes only when Distinct removed
        // nothing.
        Assert.Equal(krabs.Distinct(), krabs);
        Assert.Equal(sandy.Distinct(), sandy);
        Assert.Contains("SandyCostume3Part3", sandy);
        Assert.Contains("SandyCostume4Part3", sandy);
    }

    [Fact]
    public void ACostumeBoughtWithoutAHairListDressesSanjayTooFewCoinsAreRefusedAndLeavingSendsThePurchases()
    {
        using (SocialWorld world = new SocialWorld())
        using (Game game = world.Game())
        {
            // The game comes from the shared SocialWorld rather than NewGame, so its folder is
            // marked past the tutorial here.
            File.WriteAllText(Path.Combine(game.DataPath, "tutorialFinished"), "True");
            game.Run(SocialWorld.Connect.Concat(Sanjay).Append("quit").ToArray());
            string file = Path.Combine(game.DataPath, "ud.dat");
            string[] fields = SavedDataTests.ReadFields(file);
            // Field 3 of ud.dat holds the coins the next run starts with: 250 pays for one costume
            // but not a second.
            fields[3] = "250";
            SavedDataTests.WriteFields(file, fields);

            string output = game.Run("send NavigationMenu ShopScreen", "wait 3", "send Costume OnClick", "wait 1",
                "send 0 OnClick", "wait 1", "send AvatarCreator Purchase", "send AvatarCreator ConfirmPurchase Yes", "wait 1", "show",
                "send 1 OnClick", "wait 1", "key DownArrow", "send AvatarCreator Purchase", "show", "send AvatarCreator ChangeScreen", "wait 2", "quit");
            string[] shows = Show(output);

            // 250 minus the costume's price leaves 50, and the avatar string gains a C triplet for
            // the costume next to the racket and body triplets.
            Assert.Contains("avatar NickSanjay,Japan,0,0,8,SanjayRacket1,0,10,NickSanjayBody,0,C,SanjayCostume1,0", shows[1]);
            Assert.Contains("moneyLabel: 50", shows[1]);
            // The second costume is refused: the coin button is highlighted and the balance stays
            // at 50.
            Assert.Contains("highlight: btnCoins", shows[2]);
            Assert.Contains("moneyLabel: 50", shows[2]);
            Assert.EndsWith("C,SanjayCostume1,0", SavedDataTests.ReadFields(Path.Combine(game.DataPath, "av.dat"), '|')[0]);
            // The server's purchase data for the profile holds the costume once the editor has
            // been left.
            Assert.Contains("SanjayCostume1,0", world.Send("getProfile", "uid", "1001", "prof", ServerConnection.PROFILE_PURCHASE_DATA));
            Assert.DoesNotContain("Exception", output);
        }
    }
}
