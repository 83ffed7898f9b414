/*
 * Runs the shared menu bar and its pop-up dialogs: the lives and coin counters, life regeneration,
 * store purchases, options, help, quit, rating, social login with its rewards, and an age gate.
 * Awake publishes the instance through the static current field, and Start points
 * BillingController at this object and its loading dialog before any purchase runs. A coin
 * purchase goes from AddMoney(sender) through the confirm panel and ConfirmPurchase to
 * AddMoney(string). OnBillingPurchaseSuccess then updates UserData for the bought item. Each
 * dialog is registered with PanelsKeyController under a string key when shown and removed under
 * the same key when hidden.
 */
using UnityEngine;
using System;
using System.Globalization;
using com.braravan.gamecontroller;

public class NavigationMenu : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other classes such as NoLifeDialog can reach the menu of the loaded scene.
    /// </summary>
    public static NavigationMenu current;
    /// <summary>
    /// Raised at the end of OnBillingPurchaseSuccess, after UserData already holds the purchase.
    /// </summary>
    public Action<BillingStoreItem> OnForwardBillingPurchaseSuccess;

    [SerializeField] private TweenScale livesTween;
    [SerializeField] private UILabel    livesLabel;
    [SerializeField] private TweenScale moneyTween;
    [SerializeField] private UILabel    moneyLabel;

    [SerializeField] private GameObject transitionLoading;
    [SerializeField] private UILabel transitionLoadingText;
    [SerializeField] private GameObject helpDialog;
    [SerializeField] private GameObject controllerHelpDialog;
    [SerializeField] private TweenPosition proFeatureDialog;
    [SerializeField] private TweenPosition optionsWindow;
    [SerializeField] private TweenPosition cashWindow;
    [SerializeField] private TweenPosition livesWindow;
    [SerializeField] private GameObject livesCapObject;
    [SerializeField] private TweenPosition quitDialog;
    [SerializeField] private LoadingDialog purchaseLoadingDialog;
    [SerializeField] public LoadingDialog loadingDialog;
    [SerializeField] private GameObject facebookConnectDialog;
    [SerializeField] private Transform facebookConnectDialogContent;
    [SerializeField] private GameObject rateDialog;
    [SerializeField] public GameObject btnShareFacebook;
    [SerializeField] private NoLifeDialog noLifeDialog;
    [SerializeField] private LoadingDialog facebookRewardDialog;
    [SerializeField] private WeeklyLeaderboardRewardDialog weeklyLeaderboardRewardDialog;
    [SerializeField] private UISprite btnHelpIcon;
    [SerializeField] private UISprite parentsButton;
    [SerializeField] private GameObject iapDialog;

    [SerializeField] private GameObject ageGateDialog;
    [SerializeField] private IPNumberPicker dayPicker;
    [SerializeField] private IPNumberPicker monthPicker;
    [SerializeField] private IPNumberPicker yearPicker;
    [SerializeField] private GameObject ageGateResultDialog;

    /// <summary>
    /// Tracks whether the options window is open, so ShowOptionsWindow can toggle it.
    /// </summary>
    private bool isShowOptionMenu;
    private bool isActiveRating = false;
	private float activationDelay; // used to permit initial focus movements

    private string parentsButtonName = "BTN_Parents";
    private string friendsButtonName = "TrophiesButton";

    /// <summary>
    /// Publishes this instance and hides the transition loading overlay when the scene loads.
    /// </summary>
    public void Awake()
    {
        current = this;
        ShowTransitionScreenLoading(false);
    }

    void Start()
    {
        // Every menu shows the current count, so a life gained or spent on one screen shows on the next.
        livesLabel.text = UserData.LIVES.ToString();
        activationDelay = Time.timeSinceLevelLoad + 1.5f;

        // "#,0" keeps a balance of 0 as "0", as ReadyAddMoney writes it.
        moneyLabel.text = UserData.MONEY.ToString("#,0");
        DisableLivesCapButton();
        SetParentsButton();
        // Hands the billing controller this menu's purchase loading dialog and this object as its
        // callback target.
        BillingController.Instance.dialog = purchaseLoadingDialog;
        BillingController.Instance.objectCallback = gameObject;
    }

	void Update () {
		// A life spent from full starts the 30-minute timer, and a due timer grants the next life.
		if (UserData.timeOfNextLife < 0 && UserData.LIVES < (UserData.livesCapPurchased ? 6 : 3))
			UserData.timeOfNextLife = Time.realtimeSinceStartup + 1800;
		// Grants a life when the timer is due.
		if (UserData.timeOfNextLife >= 0 && Time.realtimeSinceStartup >= UserData.timeOfNextLife) {
			DataManager.AddTimeLife();
			LivesChanged();
		}

		// Refreshes the no-life countdown each frame while that dialog is up; for example, 125.7
		// seconds left truncates to 125 and shows as 2:05.
		if (noLifeDialog.isShowing && UserData.timeOfNextLife >= 0) {
			int remainSecs = (int)(UserData.timeOfNextLife - Time.realtimeSinceStartup);
			noLifeDialog.ShowTime(remainSecs / 60, remainSecs % 60);
		}
	}

    #region IBM PURCHASE

    [SerializeField] private GameObject purchaseConfirmDialog;
    [SerializeField] private GameObject coinPrice;
    // Buy Coin
    private string selectedStoreId;

    /// <summary>
    /// Applies a finished purchase by checking the item type first and then the item id. An item
    /// that matches no branch changes nothing here but is still forwarded.
    /// </summary>
    public void OnBillingPurchaseSuccess(BillingStoreItem p_item)
    {
        if (p_item.type == "coinpack")
        {
            ReadyAddMoney(p_item.coins);
        }
        else if (p_item.id == "pack_lives_standard")
        {
            // With the larger cap bought, adding 6 always fills to the cap after clamping;
            // otherwise the item's own amount is added.
            if (UserData.livesCapPurchased)
                ReadyAddLives(6);
            else
                ReadyAddLives(p_item.increaseLives);
        }
        else if (p_item.id == "extra_lives")
        {
            // The cap flag must be set before ReadyAddLives, so the clamp uses 6 rather than 3;
            // for example, 2 lives become 8 and are clamped to 6.
            UserData.livesCapPurchased = true;
            ReadyAddLives(6);
            DisableLivesCapButton();
            LivesChanged();
        }
        else if (p_item.id == "pro_feature")
        {
            UserData.isProFeaturePurchased = true;
            CloseProFeatureDialog();
        }
        else if (p_item.id == "ticket_4")
        {
            UserData.firstTicketPurchased = true;
        }
        else if (p_item.id == "ticket_7")
        {
            UserData.secondTicketPurchased = true;
        }
        else if (p_item.id == "ticket_9")
        {
            UserData.thirdTicketPurchased = true;
        }

        if (OnForwardBillingPurchaseSuccess != null) {
            OnForwardBillingPurchaseSuccess(p_item);
        }
    }

    #endregion



    public void LivesChanged()
    {
        livesTween.ResetToBeginning();
        livesTween.Play(true);
        livesLabel.text = UserData.LIVES.ToString();
    }

    public void MoneyChanged()
    {
        moneyTween.ResetToBeginning();
        moneyTween.Play(true);
        moneyLabel.text = UserData.MONEY.ToString("#,0");
    }

    /// <summary>
    /// First step of a coin purchase: the pressed button's passedValue is the store id, which is
    /// kept until the player answers the confirm panel.
    /// </summary>
    public void AddMoney(UnityEngine.Object sender)
    {
        UIButtonMessage buttonMessage = sender as UIButtonMessage;
        string storeID = buttonMessage.passedValue;

        selectedStoreId = storeID;
        ShowConfirmPurchasePanel();
    }

    /// <summary>
    /// Sets the confirm text from the selected pack id. An id not listed here leaves the label's
    /// previous text in place.
    /// </summary>
    private void ShowConfirmPurchasePanel() {
        if (selectedStoreId == "coin_pack_1")
        {
            coinPrice.GetComponent<UILabel>().text = "Buy 3,000 coins for $0.99 ?";
        }
        else if (selectedStoreId == "coin_pack_2")
        {
            coinPrice.GetComponent<UILabel>().text = "Buy 10,000 coins for $2.99 ?";
        }
        else if (selectedStoreId == "coin_pack_3")
        {
            coinPrice.GetComponent<UILabel>().text = "Buy 25,000 coins for $4.99 ?";
        }
        else if (selectedStoreId == "coin_pack_4")
        {
            coinPrice.GetComponent<UILabel>().text = "Buy 50,000 coins for $8.99 ?";
        }

        purchaseConfirmDialog.SetActive(true);
        TweenScale twn = purchaseConfirmDialog.GetComponent<TweenScale>();
        twn.Play(true);
        twn.ResetToBeginning();

        PanelsKeyController.ActivePanel("CoinPurchaseDialog", purchaseConfirmDialog);
    }

    /// <summary>
    /// Only a passedValue of exactly "Yes" buys; any other value plays the negative sound and drops
    /// the selection.
    /// </summary>
    public void ConfirmPurchase(UnityEngine.Object sender)
    {
        TweenScale twn = purchaseConfirmDialog.GetComponent<TweenScale>();
        twn.Play(false);
        PanelsKeyController.RemovePanel("CoinPurchaseDialog");

        UIButtonMessage buttonMessage = sender as UIButtonMessage;
        string passedValue = buttonMessage.passedValue;
        bool isAddMoney = passedValue == "Yes" ? true : false;
        AudioController.Play(isAddMoney ? "ui_buy_confirm" : "ui_negative");

        if (!isAddMoney) {
            selectedStoreId = null;
            return;
        }

        // With no selection stored, a "Yes" does nothing.
        if (selectedStoreId != null) {
            AddMoney(selectedStoreId);
        }
    }

    /// <summary>
    /// Starts the store purchase and clears the selection, so a later confirm cannot buy the same
    /// pack again.
    /// </summary>
    public void AddMoney(string p_storeId)
    {
        BillingController.Instance.PurchaseItem(p_storeId);
        selectedStoreId = null;
    }

    /// <summary>
    /// Adds a coin amount, or spends one when it is negative, and floors the balance at zero; for
    /// example, 500 plus -800 gives -300, which becomes 0.
    /// </summary>
    public void ReadyAddMoney(int value)
    {
        UserData.MONEY += value;
        if (UserData.MONEY < 0)
        {
            UserData.MONEY = 0;
        }

        // "#,#" would print nothing for zero, so zero is written as "0".
        if (UserData.MONEY == 0)
        {
            moneyLabel.text = "0";
        }
        else {
            moneyLabel.text = UserData.MONEY.ToString("#,#");
        }

        // Replays the counter tween and writes the label again with "#,0".
        MoneyChanged();
    }

    public void AddLives(UnityEngine.Object sender)
    {
        BillingController.Instance.PurchaseItem("pack_lives_standard");
    }

    /// <summary>
    /// Adds lives and clamps only the top, at 6 with the cap bought or 3 without; for example, 2
    /// plus 3 without the cap gives 5, clamped to 3.
    /// </summary>
    public void ReadyAddLives(int lives)
    {
        UserData.LIVES                               += lives;
        if (UserData.LIVES > (UserData.livesCapPurchased ? 6 : 3))
            UserData.LIVES = UserData.livesCapPurchased ? 6 : 3;
        LivesChanged();
    }

    public void PurchaseLivesCap(UnityEngine.Object sender)
    {
        BillingController.Instance.PurchaseItem("extra_lives");
    }

    public void PurchaseProFeature(UnityEngine.Object sender)
    {
        BillingController.Instance.PurchaseItem("pro_feature");
    }

    public void PurchaseCharacter(string p_characterId) {
        BillingController.Instance.PurchaseItem(p_characterId);
    }

    public bool RestoreIOSPurchases()
    {
        return BillingController.Instance.RestoreIOSPurchases();
    }

    /// <summary>
    /// Greys out and disables the cap purchase button once the cap is owned. If the button is
    /// inactive in the hierarchy, nothing is changed.
    /// </summary>
    void DisableLivesCapButton()
    {
        if (UserData.livesCapPurchased)
        {
            if (livesCapObject.gameObject.activeInHierarchy)
            {
                livesCapObject.GetComponent<Collider>().enabled = false;
                livesCapObject.GetComponent<UIButtonMessage>().enabled = false;
                livesCapObject.GetComponentInChildren<UISprite>().color = Color.grey;
            }
        }
    }

    public void ShowPurchaseCashDialog()
    {
        cashWindow.gameObject.SetActive(true);
        cashWindow.Play(true);
        PanelsKeyController.ActivePanel("PurchaseCoinDialog", cashWindow.gameObject);
    }

    /// <summary>
    /// Plays the window tween backward and unregisters it; the object itself is not deactivated
    /// here.
    /// </summary>
    public void CloseCashWindow(UnityEngine.Object sender = null)
    {
        cashWindow.Play(false);
        PanelsKeyController.RemovePanel("PurchaseCoinDialog");
    }

    public void ShowPurchaseLivesDialog()
    {
        livesWindow.gameObject.SetActive(true);
        livesWindow.Play(true);
        PanelsKeyController.ActivePanel("PurchaseLifeDialog", livesWindow.gameObject);
    }

    public void CloseLivesWindow(UnityEngine.Object sender = null)
    {
        livesWindow.Play(false);
        PanelsKeyController.RemovePanel("PurchaseLifeDialog");
    }

    /// <summary>
    /// Each call flips the window between open and closed.
    /// </summary>
    public void ShowOptionsWindow()
    {

        isShowOptionMenu = !isShowOptionMenu;
        if (isShowOptionMenu)
        {
            optionsWindow.Play(true);
            PanelsKeyController.ActivePanel("Menu", optionsWindow.gameObject);
        }
        else
        {
            CloseOptionsWindow();
        }
    }

    public void CloseOptionsWindow(UnityEngine.Object sender = null)
    {
        // Clearing the flag here means the next ShowOptionsWindow call opens the window, even when
        // it was closed from elsewhere.
        isShowOptionMenu = false;
        optionsWindow.Play(false);
        PanelsKeyController.RemovePanel("Menu");
    }

    public void BackScreen(UnityEngine.Object sender)
    {
        NavigationMenu.current.CloseOptionsWindow();
        ScreenBase.current.ChangeScreen(ScreenBase.current.backButtonScreen);
    }

    public void LockerScreen(UnityEngine.Object sender)
    {
        // Set before the screen change so the avatar editor opens on the locker, not the shop.
        AvatarCreator.startInProshop = false;
        ScreenBase.current.ChangeScreen("AvatarEditor");
    }

    public void ShopScreen(UnityEngine.Object sender)
    {
        AvatarCreator.startInProshop = true;
        ScreenBase.current.ChangeScreen("AvatarEditor");
    }

    public void OnClickCharacterSelectionScreen(UnityEngine.Object sender)
    {
        ScreenBase.current.ChangeScreen("CharacterSelection");
    }

    public void ShowProFeatureDialog()
    {
        proFeatureDialog.gameObject.SetActive(true);
        proFeatureDialog.Play(true);
        PanelsKeyController.ActivePanel("ProFeatureDialog", proFeatureDialog.gameObject);
    }

    public void CloseProFeatureDialog()
    {
        proFeatureDialog.Play(false);
        PanelsKeyController.RemovePanel("ProFeatureDialog");
    }

    public void OnClickButtonHelp(UnityEngine.Object sender)
    {
        CloseOptionsWindow();
        HelpWindowClickCoach(null);
    }

    public void CloseHelpWindow(UnityEngine.Object sender)
    {
        PanelsKeyController.RemovePanel("HelpDialog");
        helpDialog.gameObject.SetActive(false);
    }

    /// <summary>
    /// Chooses the control scheme from how the button was selected: controller navigation sets
    /// GameController, anything else sets Joystick.
    /// </summary>
    public void HelpWindowClickCoach(UnityEngine.Object sender)
    {
		if (PanelsKeyController.IsSelectedByController()) {
			UserData.controls = ControlScheme.GameController;
			UserData.controls2 = ControlScheme.None;
		}
		else {
			UserData.controls = ControlScheme.Joystick;
			UserData.controls2 = ControlScheme.None;
		}

        CloseHelpWindow(null);
        // With no "av.dat" save, the home screen starts a match directly and other screens do
        // nothing more. With the save present, a tutorial match against a premade opponent is set
        // up and opened.
        if (!ES2.Exists("av.dat")) {
            if (Application.loadedLevelName == "HomeScreen")
            {
                ScreenBase.current.gameObject.GetComponent<HomeScreen>().StartMatch();
            }
        }
        else {
            UserData.opponentProfile.LoadAllPremadeData("Anita Beks");
            UserData.matchInfo.matchType = MatchType.Tutorial;
            UserData.matchInfo.stadiumType = StadiumType.Default;
            UserData.matchInfo.courtType = CourtType.None;
            UserData.matchInfo.firstTutorial = false;
            ControlsScreen.selectedOpponent = true;
            ScreenBase.current.ChangeScreen("PlayTutorial");
        }
    }

    /// <summary>
    /// The controller help reuses the "HelpDialog" key, so CloseControllerHelpWindow removes the
    /// same panel entry.
    /// </summary>
    public void HelpWindowClickController(UnityEngine.Object sender)
    {
        CloseHelpWindow(null);
        controllerHelpDialog.gameObject.SetActive(true);
        PanelsKeyController.ActivePanel("HelpDialog", controllerHelpDialog.gameObject);
    }

    public void CloseControllerHelpWindow(UnityEngine.Object sender)
    {
        controllerHelpDialog.gameObject.SetActive(false);
        PanelsKeyController.RemovePanel("HelpDialog");
    }

    public void QuitGame(UnityEngine.Object sender)
    {
        AudioController.Play("ui_negative");
        quitDialog.gameObject.SetActive(true);
        quitDialog.Play(true);
        // Closes the options window first, so its "Menu" panel is unregistered before the quit
        // dialog takes focus.
        CloseOptionsWindow();
        PanelsKeyController.ActivePanel("QuitDialog", quitDialog.gameObject);
    }

    public void QuitGameDialogYes(UnityEngine.Object sender = null)
    {
        // Clears every registered panel and stops the controller wrapper before handing the quit
        // to the current screen.
        PanelsKeyController.RemoveAllPanels ();
		ControllerWrapper.Instance.Stop ();
        ScreenBase.current.CallQuitGame();
    }

    public void QuitGameDialogNo(UnityEngine.Object sender = null)
    {
        quitDialog.Play(false);
        PanelsKeyController.RemovePanel("QuitDialog");
    }

    public void ShowNoLifeDialog()
    {
        noLifeDialog.Show();
    }

    /// <summary>
    /// Returns true only when every check passes. For example, with the tutorial done, internet
    /// reachable, no opt-out, an install 3 days old and the last display 30 hours ago, it returns
    /// true. Static so it can be checked without a menu instance.
    /// </summary>
    public static bool IsRateDialogShowable() {
        if (UserData.isFinishedTutorial == false)
            return false;

        if (SocialController.Instance.isInternetReachable == false)
            return false;

        if (StorageControl.Instance.DontShowRate())
            return false;

        TimeSpan spanFromInstallDay = DateTime.Now - StorageControl.Instance.GetInitInstallDay();
        if (spanFromInstallDay.TotalDays < 2)
            return false;

        TimeSpan spanFromLastShowRateDay = DateTime.Now - StorageControl.Instance.GetLastTimeShowRateDialog();
        if (spanFromLastShowRateDay.TotalHours < 24)
            return false;

        return true;
    }

    public void ShowRateDialog()
    {
        if (IsRateDialogShowable() == false)
            return;

        rateDialog.SetActive(true);
        // Records the display time, so the 24-hour wait counts from showing the dialog, whatever
        // the player answers.
        StorageControl.Instance.SaveLastTimeShowRateDialog(DateTime.Now);
      	        PanelsKeyController.ActivePanel("RateDialog", rateDialog.gameObject);
    }

    public void HideRateDialog()
    {
        rateDialog.SetActive(false);
        PanelsKeyController.RemovePanel("RateDialog");
    }

    public void OnClickRateDialogClose(UnityEngine.Object sender = null)
    {
        HideRateDialog();
    }

    public void OnClickRateDialogRate(UnityEngine.Object sender = null)
    {
        HideRateDialog();
        isActiveRating = true;

        // Marks the app as rated before opening the store page. Platforms other than Android and
        // iPhone open nothing.
        StorageControl.Instance.RatedApp();
        if (Application.platform == RuntimePlatform.Android)
        {
            Application.OpenURL("market://details?id=YOUR_PACKAGE_ID");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (iOSVersion() >= 7)
                Application.OpenURL("itms-apps://itunes.apple.com/app/idYOUR_APP_ID");
            else
                Application.OpenURL("itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=YOUR_APP_ID");
        }
    }

    public void OnClickRateDialogDontAsk(UnityEngine.Object sender = null)
    {
        HideRateDialog();
        StorageControl.Instance.DontAskRateAgain();
    }

    /// <summary>
    /// Reads the major version after "iPhone OS ", so "10.3" yields 10. Returns 0 if it is not a
    /// number, as TryParse leaves it.
    /// </summary>
    float iOSVersion()
    {
        float version = -1;
        string strSysVersion = SystemInfo.operatingSystem.Replace("iPhone OS ", string.Empty);
        // Only the text before the first dot is parsed; a version string without dots is parsed
        // whole.
        float.TryParse(strSysVersion.Split('.')[0], out version);
        return version;
    }

    /// <summary>
    /// Skips the dialog and goes straight to the leaderboard when already connected. Otherwise the
    /// age gate is shown first until it has been passed once, which sets DontAskAge.
    /// </summary>
    public void ShowFacebookConnectDialog() {
		if (SocialController.Instance.isConnected) {
            ScreenBase.current.ChangeScreen("LeaderboardScreen");
			return;
		}

        // Resets the content scale on each open.
        facebookConnectDialogContent.localScale = Vector3.one * 1.5f;

		if (StorageControl.Instance.DontAskAge == false) {
            ShowAgeGateDialog();
		}
		else {
            facebookConnectDialog.SetActive(true);
            PanelsKeyController.ActivePanel("ConnectFBDialog", facebookConnectDialog.gameObject);
		}
    }

    public void HideFacebookConnectDialog() {
        facebookConnectDialog.SetActive(false);
        PanelsKeyController.RemovePanel("ConnectFBDialog");
    }

    public void OnClickCloseFacebookConnectDialog(UnityEngine.Object sender) {
        HideFacebookConnectDialog();
    }

    /// <summary>
    /// Gives the social controller its loading dialog and this object as the callback target before
    /// logging in.
    /// </summary>
    public void OnClickConnectFacebook(UnityEngine.Object sender) {
		HideFacebookConnectDialog();

        SocialController.Instance.loadingDialog = loadingDialog;
        SocialController.Instance.objectCallback = this.gameObject;
        SocialController.Instance.Login();

    }

    /// <summary>
    /// On success, initializes notifications and logs the result, then runs the reward chain with
    /// the next-screen step as its close action and saves the list of playing friends. On failure
    /// only the result is logged.
    /// </summary>
    public void OnSocialConnected(bool p_success)
    {
        if (p_success)
        {
			UTNotifications.Manager notificationManager = UTNotifications.Manager.Instance;
			bool initialized = notificationManager.Initialize(false);
			Debug.Log (">> UTNotifications Initialize: " + initialized + " / enable: " + notificationManager.NotificationsEnabled());
            AnalyticsWrapper.Log_ConnectSocialSuccess(p_success, "facebook");
            FirstTimeConnectSocial(OnSocialConnectedNextScreen);
            StorageControl.Instance.SaveNotificationFriends(SocialController.Instance.playingFriends);
        } 
        else
        {
            AnalyticsWrapper.Log_ConnectSocialSuccess(p_success, "facebook");
        }
    }

    /// <summary>
    /// Runs after the reward dialogs close, or at once when there is no reward. Creating an avatar
    /// takes priority when the game config forces it.
    /// </summary>
    void OnSocialConnectedNextScreen() {
        if (GameConfig.FORCE_CREATE_AVATAR) {
            // when init Avatar done, direct to LeaderboardScreen
            ScreenBase.current.ChangeScreen("GenderSelect");
        }
        else {
            if (Application.loadedLevelName == "HomeScreen")
            {
                ScreenBase.current.gameObject.GetComponent<HomeScreen>().StartMatch();
            }
            else {
                ScreenBase.current.ChangeScreen("LeaderboardScreen");
            }
        }
    }

    /// <summary>
    /// The first-connect reward takes precedence. On later connections the close action passes to
    /// the weekly ranking check instead, so that action runs once in either case.
    /// </summary>
    public void FirstTimeConnectSocial(Action p_onClickClose) {
		if (SocialController.Instance.isFirstTimeConnectSocial == false) {
			NewRankingRewardWeek(p_onClickClose);
            return;
        }

		// The flag is cleared before the coins are paid, so the bonus is granted only once.
		SocialController.Instance.isFirstTimeConnectSocial = false;
        facebookRewardDialog.SetActive(true);
		facebookRewardDialog.allowClickClose = true;
        facebookRewardDialog.actionWhenClose = p_onClickClose;

        ReadyAddMoney(GameConfig.BONUS_CONNECT_SOCIAL_COIN);

        PanelsKeyController.ActivePanel("RewardFBDialog");
        AudioController.Play(SoundConfig.GetSoundByUmpire(SoundConfig.CROWD_MATCH_INTRO, UmpireType.Default));
    }

	/// <summary>
	/// Without a pending weekly reward, the close action runs immediately.
	/// </summary>
	public void NewRankingRewardWeek(Action p_onClickClose) {
		if (SocialController.Instance.isNewRankingRewardWeek == false) {
			if (p_onClickClose != null)
				p_onClickClose();
			
			return;
		}

		SocialController.Instance.isNewRankingRewardWeek = false;

		// +100, +300, +500 coins

		int lastWeekRanking = SocialController.Instance.lastWeekRanking;

        // Only ranks 1 to 3 earn coins; any other rank still gets the dialog with no payment.
        if (lastWeekRanking == 1) ReadyAddMoney(GameConfig.WEEKLY_REWARD_RANK_1);
        else if (lastWeekRanking == 2) ReadyAddMoney(GameConfig.WEEKLY_REWARD_RANK_2);
        else if (lastWeekRanking == 3) ReadyAddMoney(GameConfig.WEEKLY_REWARD_RANK_3);

        weeklyLeaderboardRewardDialog.Show(lastWeekRanking);
		weeklyLeaderboardRewardDialog.actionWhenClose = p_onClickClose;

        PanelsKeyController.ActivePanel("RewardLeaderboardDialog");
	}

    /// <summary>
    /// The share button may be unassigned on some screens, so each share method returns early when
    /// it is null.
    /// </summary>
    public void ShowShareFacebookButton(string p_text = "") {
        if (btnShareFacebook == null)
            return;
            
        btnShareFacebook.SetActive(true);
        btnShareFacebook.GetComponent<BaseUIKeyController>().isDisabled = false;
    }

    public void LockShareFacebookButton() {
		if (btnShareFacebook == null)
			return;
		
		// Disables the button for key navigation, swaps its sprite and turns off its collider, so
		// neither key nor touch input can press it again.
		PanelsKeyController.DisableUI(btnShareFacebook.GetComponent<BaseUIKeyController>());
        
		UISprite sprite = btnShareFacebook.GetComponentInChildren<UISprite>();
		if (sprite != null) 
			sprite.spriteName = "SharedToFacebook";		
        
		BoxCollider boxCollier = btnShareFacebook.GetComponent<BoxCollider>();
        if (boxCollier != null)
            boxCollier.enabled = false;
    }

    public void HideShareFacebookButton() {
        if (btnShareFacebook != null)
            btnShareFacebook.SetActive(false);
    }

    public void ShowTransitionScreenLoading(bool p_show = true) {
        if (transitionLoading != null) {
            transitionLoading.SetActive(p_show);
        }
    }

    // IAP Gate
    public void ShowIAPDialog() {
        iapDialog.SetActive(true);
        PanelsKeyController.ActivePanel("IAPDialog", iapDialog.gameObject);
    }

    public void HideIAPDialog() {
        iapDialog.SetActive(false);
        PanelsKeyController.RemovePanel("IAPDialog");
    }

    public void OnClickCloseIAPDialog(UnityEngine.Object sender = null)
    {
        HideIAPDialog();
    }

    /// <summary>
    /// Shows the parents sprite until the age gate has been passed, and the friends sprite after.
    /// </summary>
    public void SetParentsButton() {
        if (!StorageControl.Instance.DontAskAge)
        {
            parentsButton.spriteName = parentsButtonName;
        }
        else {
            parentsButton.spriteName = friendsButtonName;
        }
    }

    // Age Gate
    public void SetAgeGateDialog() {
        dayPicker.max = DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month) + 1;
        yearPicker.max = DateTime.Now.Year + 1;

        dayPicker.initValue = DateTime.Now.Day;
        monthPicker.initValue = DateTime.Now.Month;
        yearPicker.initValue = DateTime.Now.Year;
    }

    public void ShowAgeGateDialog() {
        SetAgeGateDialog();

        ageGateDialog.SetActive(true);
        PanelsKeyController.ActivePanel("IAPGate", ageGateDialog.gameObject);
    }

    public void HideAgeGateDialog() {
        ageGateDialog.SetActive(false);
        PanelsKeyController.RemovePanel("IAPGate");
    }

    public void OnClickCloseAgeGateDialog(UnityEngine.Object sender = null)
    {
        HideAgeGateDialog();
    }

    public void OnClickAgeGateDialog(UnityEngine.Object sender = null)
    {
		bool OK13OrMore = false;
		int day = 0;
		int month = 0;
		int year = 0;

        HideAgeGateDialog();

        day = dayPicker.CurrentValue;
        month = monthPicker.CurrentValue;
        year = yearPicker.CurrentValue;

        // A day of 0 falls back to today's day.
        if (day == 0) {
            day = DateTime.Now.Day;
        }
        // The day range follows the current month, so a day past the chosen month's end, such as
        // 2/30, counts as that month's last day.
        day = Math.Min(day, DateTime.DaysInMonth(year, month));
		
		// Built as month/day/year to match the en-US parse.
		string birthday = month + "/" + day + "/"+ year;

        var culture = new CultureInfo("en-US", true);
		DateTime birth = DateTime.Parse(birthday, culture, DateTimeStyles.AssumeLocal);
        TimeSpan span = DateTime.Now.Subtract(birth);

        // Age in years is elapsed days over 365.25; for example, a birth 3652 days ago gives about
        // 10.0 and fails the 13-year check.
        if (span.TotalDays / 365.25 >= 13)
        {
            OK13OrMore = true;
        }
        else
        {
            OK13OrMore = false;
        }

        if (OK13OrMore)
        {
            // Passing sets DontAskAge, so later connect attempts skip the gate. Failing leaves it
            // unset, so the gate appears again next time.
            StorageControl.Instance.DontAskAge = true;
            facebookConnectDialog.SetActive(true);
            PanelsKeyController.ActivePanel("ConnectFBDialog", facebookConnectDialog.gameObject);
        }
        else {
            ShowAgeGateResultDialog();
        }
    }

    public void ShowAgeGateResultDialog() {
        ageGateResultDialog.SetActive(true);
        PanelsKeyController.ActivePanel("IAPGateResult", ageGateResultDialog.gameObject);
    }

    public void HideAgeGateResultDialog() {
        ageGateResultDialog.SetActive(false);
        PanelsKeyController.RemovePanel("IAPGateResult");
    }

    public void OnClickCloseAgeGateResultDialog(UnityEngine.Object sender = null) {
        HideAgeGateResultDialog();
    }

    public void OnClickWorldTour(UnityEngine.Object sender = null) {
        ScreenBase.current.ChangeScreen("WorldMap");
    }
}
