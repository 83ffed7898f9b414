/*
 * Checks the top bar's lives and coins and the in-app purchase flow. Tests either read the output
 * of a separate run, or boot the engine in this process and call NavigationMenu and the static
 * UserData directly, then confirm what was saved with a later separate run on the same data
 * folder. UserData is static and outlives a test in this process, so tests that change it store
 * LIVES and MONEY first and write them back at the end. Label reads the text of the first active
 * object with a given name.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class BillingTests
{
    /// <summary>
    /// Counted with Regex.Matches, once for each refused purchase.
    /// </summary>
    private const string Unpaid = "loadingText: The purchase was not completed. You have not been charged.";

    /// <summary>Boots in this process with the data folder of p_game, up to HomeScreen's menu.</summary>
    private static NavigationMenu Boot(Game p_game)
    {
        p_game.Boot();
        // One second of running after HomeScreen loads, before NavigationMenu.current is read.
        Host.Run(1f);
        return NavigationMenu.current;
    }

    /// <summary>
    /// Only active objects count, so a hidden object of the same name is skipped; First throws if
    /// none is active.
    /// </summary>
    private static string Label(string p_name)
    {
        return Host.AllObjects().First(o => o.name == p_name && o.activeInHierarchy).GetComponent<UILabel>().text;
    }

    [Fact]
    public void TopBarKeepsLivesAndCoinsWithinTheirCapsAcrossScenesAndRestarts()
    {
        using (Game game = new Game())
        {
            // The boot scene and a reloaded HomeScreen both show the same starting lives and
            // coins.
            Assert.Equal(2, Regex.Matches(game.Run("show", "load HomeScreen", "show"), "livesLabel: 3\n  moneyLabel: 999,888,777").Count);

            NavigationMenu menu = Boot(game);
            int lives = UserData.LIVES, money = UserData.MONEY;
            UserData.livesCapPurchased = false;
            // Without the cap purchase, adding 10 lives stops at 3.
            menu.ReadyAddLives(10);
            Assert.Equal("3", Label("livesLabel"));
            UserData.livesCapPurchased = true;
            menu.ReadyAddLives(10);
            // Taking the whole balance plus 5 would reach -5; the label stops at 0.
            menu.ReadyAddMoney(-UserData.MONEY - 5);
            Assert.Equal("0", Label("moneyLabel"));

            // A reloaded HomeScreen shows the clamped values were stored, not only drawn; with the
            // cap bought, lives stop at 6.
            Host.LoadScene("HomeScreen");
            Host.Run(1f);
            Assert.Equal("6", Label("livesLabel"));
            Assert.Equal("0", Label("moneyLabel"));
            Host.Quit();
            Assert.Empty(Host.Exceptions);
            // A separate run on the same data folder sees 6 and 0, so the values were saved by the
            // time Host.Quit returned.
            Assert.Contains("livesLabel: 6\n  moneyLabel: 0", game.Run("show", "quit"));
            UserData.LIVES = lives;
            UserData.MONEY = money;
        }
    }

    [Fact]
    public void UnpaidPurchasesShowTheFailureAndGrantNothing()
    {
        using (Game game = new Game())
        {
            // Four purchases are tried in turn, coins, lives, the lives cap and the pro feature,
            // and none of them is paid.
            string output = game.Run("send NavigationMenu AddMoney coin_pack_1", "show", "send NavigationMenu ConfirmPurchase Yes", "wait 1", "show",
                "wait 2", "send NavigationMenu AddLives", "wait 1", "show", "wait 2", "send NavigationMenu PurchaseLivesCap", "wait 1", "show",
                "wait 2", "send NavigationMenu PurchaseProFeature", "wait 1", "show", "quit");
            Assert.Contains("coinPrice: Buy 3,000 coins for $0.99 ?", output);
            Assert.Equal(4, Regex.Matches(output, Unpaid).Count);
            // All five shows keep the starting lives and coins, so no unpaid purchase granted
            // anything.
            Assert.Equal(5, Regex.Matches(output, "livesLabel: 3\n  moneyLabel: 999,888,777").Count);
            Assert.Single(Regex.Matches(output, "INVENTORY"));
            Assert.DoesNotContain("Exception", output);
        }
    }

    [Fact]
    public void PaidPurchasesGrantCoinsLivesCapAndProFeatureThatSurviveARestart()
    {
        using (Game game = new Game())
        {
            NavigationMenu menu = Boot(game);
            UserData.livesCapPurchased = UserData.isProFeaturePurchased = false;
            int lives = UserData.LIVES, money = UserData.MONEY;
            UserData.LIVES = 1;

            // PayNextPurchase is set again before each purchase so that each one goes through as
            // paid.
            StoreStandIn.PayNextPurchase = true;
            menu.AddMoney("coin_pack_1");
            Host.Run(0.5f);
            // coin_pack_1 adds exactly 3000 coins.
            Assert.Equal(money + 3000, UserData.MONEY);
            StoreStandIn.PayNextPurchase = true;
            menu.AddLives(null);
            Host.Run(0.5f);
            // Lives bought from 1 come back as 3.
            Assert.Equal(3, UserData.LIVES);
            StoreStandIn.PayNextPurchase = true;
            menu.PurchaseLivesCap(null);
            Host.Run(0.5f);
            StoreStandIn.PayNextPurchase = true;
            menu.PurchaseProFeature(null);
            Host.Run(0.5f);
            Assert.True(UserData.livesCapPurchased && UserData.isProFeaturePurchased);
            // With the cap bought, the label shows 6.
            Assert.Equal("6", Label("livesLabel"));
            Host.Quit();
            Assert.Empty(Host.Exceptions);

            // The "#,0" format adds the thousands separators the label uses.
            Assert.Contains("livesLabel: 6\n  moneyLabel: " + (money + 3000).ToString("#,0"), game.Run("show", "quit"));
            UserData.livesCapPurchased = UserData.isProFeaturePurchased = false;
            // Clearing both flags and reloading from the save brings them back, so they were
            // written to disk.
            DataManager.LoadUserData();
            Assert.True(UserData.livesCapPurchased && UserData.isProFeaturePurchased);
            UserData.LIVES = lives;
            UserData.MONEY = money;
        }
    }

    [Fact]
    public void J22_WithNoLifeTheFriendMatchOpensTheDialogCountingDownToTheLifeTheTimerGrants()
    {
        using (Game game = new Game())
        {
            Boot(game);
            int lives = UserData.LIVES;
            // With no life, starting the friend match keeps LeaderboardScreen loaded and opens
            // NoLifeDialog instead.
            UserData.LIVES = 0;
            Host.LoadScene("LeaderboardScreen");
            Host.Run(1f);
            Object.FindObjectOfType<LeaderboardScreen>().StartMatch(null);
            Host.Run(2f);
            Assert.Equal("LeaderboardScreen", Application.loadedLevelName);
            Assert.True(PanelsKeyController.IsActivating("NoLifeDialog"));
            // About 2 seconds after the dialog opens, the 30-minute countdown reads 29:5 followed
            // by one digit.
            Assert.Matches("^29:5\\d$", Label("timerText"));

            // 1800 seconds is the full 30 minutes, after which exactly one life has been granted.
            Host.Run(1800f);
            Assert.Equal(1, UserData.LIVES);
            Assert.Equal("1", Label("livesLabel"));
            Assert.Empty(Host.Exceptions);
            UserData.LIVES = lives;
        }
    }

    [Fact]
    public void NoLifeDialogSlidesInBuysLivesAsksFriendsAndHides()
    {
        using (Game game = new Game())
        {
            NavigationMenu menu = Boot(game);
            GameObject dialog = Host.AllObjects().First(o => o.name == "noLifeDialog");
            Vector3 hidden = dialog.transform.localPosition;
            Assert.False(dialog.activeSelf);

            // Each button is checked the same way: the dialog slides in to the origin within 1.5
            // seconds, and after the button is pressed it slides back to the hidden place it
            // started from.
            System.Action<string> click = p_button =>
            {
                menu.ShowNoLifeDialog();
                Host.Run(1.5f);
                Assert.Equal(Vector3.zero, dialog.transform.localPosition);
                dialog.SendMessage(p_button);
                Host.Run(1.5f);
                Assert.Equal(hidden, dialog.transform.localPosition);
            };
            click("OnClickBuy");
            // Buying records the standard lives pack as the purchase in progress.
            Assert.Equal("pack_lives_standard", BillingController.Instance.currentPurchaseStoreId);
            click("OnClickPlay");
            click("OnClickClose");
            click("OnClickAskFriends");
            // Asking friends while not connected opens IAPGate instead.
            Assert.True(PanelsKeyController.IsActivating("IAPGate"));

            FB.userJson = "{\"id\":\"1001\",\"name\":\"Player One\",\"first_name\":\"Player\",\"friends\":[],\"invitable\":[]}";
            SocialController.Instance.Login();
            Assert.True(Host.RunUntil(() => SocialController.Instance.isConnected, 10f));
            // Once the login has connected, asking friends leads to LeaderboardScreen.
            menu.ShowNoLifeDialog();
            Host.Run(1.5f);
            dialog.SendMessage("OnClickAskFriends");
            Assert.True(Host.RunUntil(() => Application.loadedLevelName == "LeaderboardScreen", 5f));
            // Cleared so the user does not carry into later tests in this process.
            FB.userJson = null;
            Assert.Empty(Host.Exceptions);
        }
    }
}
