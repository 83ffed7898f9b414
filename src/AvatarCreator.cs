/*
 * Runs the avatar editor screen in two modes. The shop lists every part and costume, and the
 * locker lists only purchased ones. Awake starts the PartsLoader coroutine, and LateUpdateScreen
 * waits for it to finish before pointing parts and costumes at the lists for the current mode.
 * Player input goes through ShiftPanel, which steps menuPhase through the body-part, category and
 * part lists, assigns parts or costumes and opens the colour bar; PanelShifted rebuilds a list
 * whenever the parts panel tween comes back in reverse. In the shop, avatarState keeps the owned
 * look so tries can be undone on Back, on a mode switch and on exit, and ConfirmPurchase commits a
 * buy into that snapshot. SaveAvatarData writes changed avatar, purchase, attribute, icon and misc
 * data when the screen exits or the application quits.
 */
#region Import

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

#endregion

//This class works with all stats displayed in the creator, and deals with all part changes (new part, creator colours columns )

public class AvatarCreator : ScreenBase
{
	// A dictionary to track the different avatars by gender
	private Dictionary<string, Avatar> avatars = new Dictionary<string, Avatar>();
	
	// Temporary variable to set the current avatar we are using
	private Avatar avatar;
	
	// Parts controller to make sure we only load the parts when enable/disable the profile
	private PartsLoader partsLoader;
	
	// Check for if we are done loading the parts for this character
	private bool asyncLoading;

    #region Parts
    /// <summary>
    /// Indexed by the integer value of AvatarParts, so parts[(int)AvatarParts.Hair] is the hair
    /// list. It points at either partsLoader.allParts or partsLoader.purchasedParts, is reassigned
    /// by LateUpdateScreen and SwitchShopLocker, and is not set until the first load finishes.
    /// </summary>
    [HideInInspector]
    public List<AvatarPart>[] parts;

    /// <summary>
    /// Switches between all costumes and purchased costumes at the same moments as parts. Costume
    /// menus and purchases index it with selectedItem.
    /// </summary>
    [HideInInspector]
    public List<AvatarCostume> costumes;

    #endregion
	
	//Animation in case its there during the animation stated below
	private Animator animator;

    #region Components
    /// <summary>
    /// Play(false) hides the list. PanelShifted rebuilds the list only while this tween runs in
    /// Reverse, then plays it forward again, so hiding the panel is how every list rebuild is
    /// requested.
    /// </summary>
    [SerializeField]
    private TweenPosition partsPanel;

    /// <summary>
    /// Shown by PanelShifted only while a part list is displayed, and hidden while the category
    /// list is up.
    /// </summary>
    [SerializeField]
    private GameObject partsButton;

    /// <summary>
    /// Builds the menus. After each rebuild, its firstItemUI and lastItemUI are used to relink
    /// keyboard navigation to the surrounding buttons.
    /// </summary>
    [SerializeField]
    private UIPartsList partListObject;
	#endregion

    #region Stats
    /// <summary>
    /// Guards the one-time setup in SetStats: the ranks, statsAssignPanel.Init and the first
    /// SetStats calls.
    /// </summary>
    private bool statsSet;
    [SerializeField]
    private StatsPanel statsPanel;
    [SerializeField]
    private StatsAssignPanel statsAssignPanel;
    /// <summary>
    /// Taken from avatar.attributes on the first SetStats and filled from the profile stats.
    /// CalculateStats then updates it in place through ref. SaveAvatarData writes its assign part
    /// when attribute data has changed.
    /// </summary>
    private PlayerAttributes stats;
    #endregion

    #region Special Effects
    /// <summary>
    /// Emission is switched off in Awake. AssignNewClothesFromPurchase clears it, switches emission
    /// on and emits a burst.
    /// </summary>
    [SerializeField]
    private ParticleSystem purchaseParticles;
    #endregion

    #region Selection Orders
    /// <summary>
    /// The part being tried or worn from the current list. It is null for the Face and Costume
    /// categories and after a category list is rebuilt. SetPurchasable and ConfirmPurchase take
    /// null to mean the selection is a costume.
    /// </summary>
    private AvatarPart selectedPart;
    /// <summary>
    /// Integer AvatarParts value, used both to index parts and to compare against categories such
    /// as Face and Costume.
    /// </summary>
    private int selectedCategory;
    /// <summary>
    /// Index into the current list, taken from the pressed button. It is set to -1 after an
    /// optional part is removed, and the costume paths index costumes with it.
    /// </summary>
    private int selectedItem;
    private int selectedVariation;
    /// <summary>
    /// Index into selectedPart.colourSets, or into the skin or eye colours for Face. Hiding the
    /// colour bar or removing the buttons resets it to 0. In the locker it is briefly -1 while the
    /// first owned colour is searched.
    /// </summary>
    private int selectedColour;
    #endregion

    #region Selection Behaviour

    /// <summary>
    /// Border of the chosen list item. ShiftPanel paints it yellowOrange on selection and back to
    /// skyBlue on the next shift.
    /// </summary>
    private UISprite currentMenuSprite;

    /// <summary>
    /// ShiftPanel moves it by +1 on Next and -2 on Back, and PanelShifted decides from it which
    /// list to build.
    /// </summary>
    private MenuPhase menuPhase;
    #endregion

    #region Colour Picker
    /// <summary>
    /// Play(true) slides the colour picker in and Play(false) slides it out. Before showing it,
    /// ShiftPanel rewrites the y of its from and to positions.
    /// </summary>
    [SerializeField]
    private TweenPosition colourBar;
    /// <summary>
    /// One button per colour, each named by its index so ChangeColour can parse the name back into
    /// the colour number.
    /// </summary>
    private ColourButton[] colourButtons;
    [SerializeField]
    private UIScrollView colourPanel;
    [SerializeField]
    private UIGrid colourPanelGrid;
    [SerializeField]
    private ColourButton colourButtonPrefab;

    #endregion
	
	//Restore buy IOS button
	[SerializeField]
	private GameObject btnIOSRestore;
	
	//The sprite of shop button
	[SerializeField]
	private UISprite shopButtonSprite;
	
	//ProShop button of the avatar editor screen
	[SerializeField]
	private	GameObject btnProShop;
	//Locker button of the avatar editor screen
	[SerializeField]
	private	GameObject btnLocker;
	
	//The background for locker editor screen
	[SerializeField]
	private Texture2D backgroundLocker;
	//The background for shop editor screen
	[SerializeField]
	private Texture2D backgroundProShop;
	//The background display on the screen
	[SerializeField]
	private UITexture backgroundObject;
	
    #region Shopping Mechanics

    /// <summary>
    /// Chooses between the shop (all items, with a purchase panel) and the locker (owned items
    /// only). Awake seeds it from startInProshop, and SwitchShopLocker changes it.
    /// </summary>
    private bool shopping;//check shop is opened or not?
    /// <summary>
    /// Set when something is tried in the shop. Back uses it to play the negative voice line only
    /// if a try is being undone.
    /// </summary>
    private bool triedNewPart = false;
    /// <summary>
    /// While set, UpdateScreen plays the uncertain voice line once, 5 seconds after
    /// timeUncertainChoice.
    /// </summary>
    private bool isUncertainChoice = false;
    private float timeUncertainChoice = 0;
    /// <summary>
    /// Idle timer, reset by input. UpdateScreen triggers the waiting line once 15 seconds have
    /// passed since it.
    /// </summary>
    private float timeDoingNothing = 0;
    [SerializeField]
    private PurchaseItem purchasePanel;
    [SerializeField]
    private TweenScale alertWindow;
    /// <summary>
    /// Snapshot of the look the player owns. It is taken on load, when entering the shop and after
    /// a purchase, and loaded back to undo shop tries.
    /// </summary>
    private AvatarState avatarState;
    /// <summary>
    /// Gear stats of the committed look. SetShoppingInfo subtracts it from the current gear to show
    /// how much a tried item changes them.
    /// </summary>
    private AttributeVO avatarGearStats;
    #endregion

    ////levelup
    [SerializeField]
    private GameObject cheatLevelUpButton;
    /// <summary>
    /// Read once in Awake and then reset to true, so setting it to false opens only the next
    /// creator screen in the locker.
    /// </summary>
    public static bool startInProshop = true;
    /// <summary>
    /// When set, SaveAvatarData writes misc data, bumps the profile index, sends experience if
    /// connected and clears the flag.
    /// </summary>
    private bool miscDataChanged = false;
	
    /////ui controller
    //play button
    [SerializeField]
    private BaseUIKeyController ui_playButton;
    //coin board button
    [SerializeField]
    private BaseUIKeyController ui_coinButton;
    //setting button
    [SerializeField]
    private BaseUIKeyController ui_settingButton;
    //prohsop button
    [SerializeField]
    private BaseUIKeyController ui_shopButton;
    //locker Button
    [SerializeField]
    private BaseUIKeyController ui_lockerButton;
    //buy button
    [SerializeField]
    private BaseUIKeyController ui_buyButton;
    //close button
    [SerializeField]
    private BaseUIKeyController ui_closeButton;

    /// <summary>
    /// Kept so that StopCharacterAnimation, invoked 0.1 seconds later, can clear DoAction on the
    /// same animator.
    /// </summary>
    private Animator currentAnimator;
	
	//Tutorial locker
	[SerializeField]
	private GameObject tutorialShopLocker;
	
	//Re-write calling Awake function
	private void Awake() {
		//start in shop?
		shopping = startInProshop;
		//setbutton type
		SetTabButtonActive(

			shopping);
		
		// The same mode-based choice is made again in ChangeShoppingAesthetics after every mode
		// switch.
		backgroundObject.mainTexture = !shopping ? backgroundLocker : backgroundProShop;
		
		//restore startinproshpos
		if(!startInProshop){
			
			// Restores the default, so later screens open in the shop unless the flag is cleared
			// again.
			startInProshop = true;
		}
		// Must be true before the coroutine starts, so LateUpdateScreen waits for PartsLoader
		// before parts and costumes are assigned.
		asyncLoading = true;
		
		// Start loading all the assets
        partsLoader = GetComponent<PartsLoader>();
		
		//make the parts loader stsrt loading
        StartCoroutine(partsLoader.LoadParts());

		//remove the colord
        colourBar.ResetToBeginning();
		
		//make sure we query for new data
        if (!ES2.Exists("av.dat")) UserData.playerProfile.avatarDataChanged = true;
        // Like the av.dat check, a missing saved icon marks the icon as changed so the next
        // SaveAvatarData regenerates and writes it.
        if (!ES2.Exists("ic.dat")) UserData.playerProfile.iconChanged = true;
		
		//Display the bodypart selection
        selectedCategory = 0;
		
		//remove the colors
        colourBar.ResetToBeginning();
		
        // The stats panel starts visible and the assign panel hidden.
        statsPanel.gameObject.SetActive(true);
        statsAssignPanel.gameObject.SetActive(false);
		
		//record the time to make sure its not belonging to the time player waiting for the ads
        timeDoingNothing = Time.time;
		
		//park effect
        purchaseParticles.enableEmission = false;
		
		//change screen
		ScreenBase.current = this;
		
        // Combines internet reachability, the social connection and the stored restore flags.
        // Whatever value it ends with decides both whether the button is shown and whether the
        // counter below is increased.
        bool isShowIOSRestoreButton = BillingController.Instance.isInternetReachable && !SocialController.Instance.isConnected && StorageControl.Instance.IsShowIOSRestoreButton() && !BillingController.Instance.IsRestoredIOSTransactions();
        
        //the restore button stays hidden
        isShowIOSRestoreButton = false;
        
        // The restore button may be unassigned in the scene, so it is only toggled when present.
        if(btnIOSRestore != null)
        {
            btnIOSRestore.SetActive(isShowIOSRestoreButton);
        }
        if(isShowIOSRestoreButton)
        {
            StorageControl.Instance.IncreaseIOSRestoreButtonCounter();
        }
		
		
        //Check for the first time in shop and display the tutorial if there!
        if(StorageControl.Instance.firstTimeInShop)
			StartCoroutine("ShowShopTutorial");
		else tutorialShopLocker.SetActive(false);
		
       
    }
	
	/// <summary>
	/// Waits 5 seconds and clears firstTimeInShop before showing the overlay, so the tutorial
	/// appears only once. SwitchLocker also clears the flag and hides the overlay.
	/// </summary>
	IEnumerator ShowShopTutorial()
	{
		
		yield return new WaitForSeconds(5);
		
		StorageControl.Instance.firstTimeInShop=false;
		
		
		tutorialShopLocker.SetActive(true);
		
		yield return null;
	}
	
	
	/// <summary>
	/// Plays the assign-panel tween backward with no delay and shows the loading overlay, which
	/// LateUpdateScreen hides once loading is done. The avatar is loaded before SetStats because
	/// SetStats returns early without an avatar.
	/// </summary>
	protected override void OnStart()
	{
		
		base.OnStart();
		
        // ChangeScreen plays the same tween backward with a 0.25 second delay when leaving.
        TweenPosition tp = statsAssignPanel.GetComponent<TweenPosition>();
        tp.delay = 0.0f;
        tp.Play(false);
		
		if(NavigationMenu.current != null) NavigationMenu.current.ShowTransitionScreenLoading(true);
		
		LoadAvatar();
		
		
		SetStats();
		
		//panel delegate
		PanelsKeyController.ActivePanel("ShopScreen", ui_coinButton, ui_closeButton);

	}
	
	
	//Get The icon library
	private UIAtlas GetAtlas(Gender p_gender)
	{
		// Builds the Resources path from the enum name, for example Gender.Female gives
		// "atlas/FemaleIconsAtlas". When the atlas is missing, it logs an error and loads the Male
		// atlas instead.
		string gender = p_gender.ToString();
		GameObject atlasGenderIcons = Resources.Load<GameObject>("atlas/"+gender+"IconsAtlas");
		if(atlasGenderIcons == null)
		{
			Debug.LogError("Didn't found character atlas: Resources/atlas/"+gender+"IconsAtlas");
			return GetAtlas(Gender.Male);
		}
		return atlasGenderIcons.GetComponent<UIAtlas>();
	}
	
    //Create a new avatar
	private void LoadAvatar()
	{
        //Get level Clean Up
        if(avatar != null){
            // The previous avatar is cleared and hidden but stays in avatars, so switching gender
            // back reuses it.
            avatar.ClearAvatar();
            avatar.Hide();
            avatar = null;
        }

		// The gender name is the dictionary key, so each gender's avatar is created at most once
		// for this screen.
		Gender gender = UserData.playerProfile.gender;
		
		// Check if we already have this avatar in the scene
		if (avatars.ContainsKey(gender.ToString()) && avatars[gender.ToString()]!=null)
		{
			avatar = avatars[gender.ToString()];
		}
		else // create a new one
		{
			//create the avatar character and place it on screen
			avatar = AvatarLoader.CreateAvatarPrefab_Selection(gender);
            // A new avatar is placed at the origin and scaled uniformly by 1.3.
            avatar.transform.position = new Vector3(0, 0, 0);
            avatar.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);

            //set camera
            avatar.AddHeadCamera();

			//save this avatar
			avatars[gender.ToString()] = avatar;
		}
		
		// Set the avatar stats
		if(avatar!=null)
		{
            // Loads the profile's avatar data and starts the creator animation. It then snapshots
            // the look with SaveState so shop tries can be rolled back to it.
            avatar.Show();
            avatar.LoadAvatar(UserData.playerProfile.avatarData);
            avatar.GetComponent<Animator>().SetBool("AnimationCreator", true);
            avatar.GetComponent<Animator>().SetTrigger("AnimationCreatorTrigger");
            avatarState = avatar.SaveState();
		}
	}
    /// <summary>
    /// For each slot index in parts, an empty slot that is not optional (the four accessories and
    /// facial hair) gets the first non-null part from its list. It is called after a costume is
    /// removed, so the avatar is not left without its base parts.
    /// </summary>
    private void FillEmptySlots()
    {
        for (int i = 0; i < parts.Length; i++)
        {
            if (avatar.IsSlotEmpty((AvatarParts)i) && i != (int)AvatarParts.ArmAccessory
                && i != (int)AvatarParts.FaceAccessory
                && i != (int)AvatarParts.HeadAccessory
                && i != (int)AvatarParts.LegAccessory
                && i != (int)AvatarParts.FacialHair)
            {
                for (int n = 0; n < parts[i].Count; n++)
                {
                    if (parts[i][n] != null)
                    {
                        avatar.AddPart(parts[i][n], false);
                        break;
                    }
                }
            }
        }
    }
	
	//Time to link the controller to the list
	private void ReloadListKeyControllerLink(BaseUIKeyController p_firstItem, BaseUIKeyController p_lastItem)
	{
		
		//Check if the list is not available then
		//update the key controller here!
		if(p_firstItem ==null){
		
			//reset
			ui_coinButton.downController = ui_playButton;
			
			//Set up the key controller for ui
			ui_settingButton.upController = ui_coinButton;
			// With no list, navigation loops among the top buttons: coin goes down to play, and
			// the setting, shop and locker buttons go both up and down to coin.
			ui_shopButton.upController = ui_coinButton;
			ui_lockerButton.upController = ui_coinButton;
			
			ui_settingButton.downController = ui_coinButton;
			ui_shopButton.downController = ui_coinButton;
			ui_lockerButton.downController = ui_coinButton;
			
		}else{
			//Set
			p_firstItem.upController = ui_coinButton;
			// With a list, coin leads down into the first item and the last item leads down to the
			// shop button. The three tab buttons go up to the last item and down to the first,
			// which closes the loop around the list.
			ui_coinButton.downController = p_firstItem;
			
			p_lastItem.downController = ui_shopButton;
			
			
			//Set up the key controller for ui
			ui_settingButton.upController = p_lastItem;
			ui_shopButton.upController = p_lastItem;
			ui_lockerButton.upController = p_lastItem;
			
			ui_settingButton.downController = p_firstItem;
			ui_shopButton.downController = p_firstItem;
			ui_lockerButton.downController = p_firstItem;
            ui_lockerButton.downController = p_firstItem; //need here to call again because when we replace the last controller
		}
	}
	
    //Switch between males and females
    protected void SwitchGender(Object sender)
    {
        // Advances to the next gender and wraps to 0 at Gender.Max, so the last gender before Max
        // goes back to the first.
        const int genderCount = (int)Gender.Max;
        int genderIndex = (int)UserData.playerProfile.gender + 1;
        if(genderIndex >= genderCount)
        {
            genderIndex = 0;
        }
        UserData.playerProfile.gender = (Gender)genderIndex;

        // Do the same for the opponent
        if (UserData.playerProfile.gender == Gender.Male)
        {
            // The opponent profile gets a premade set chosen by the new gender. Its avatarData is
            // then copied to the player, who takes on that premade look.
            UserData.opponentProfile.LoadAllPremadeData("Radekk Stepan");
        }
        else
        {
            UserData.opponentProfile.LoadAllPremadeData("Anita Beks");
        }
        // Set the same avatar data
        UserData.playerProfile.avatarData = UserData.opponentProfile.avatarData;

        // LoadAvatar runs first because SetPartsCategory reads avatar.gender. The parts are then
        // reloaded for the new gender, with asyncLoading set so LateUpdateScreen reassigns the
        // lists.
        LoadAvatar();
        SetPartsCategory();
        asyncLoading = true;
        StartCoroutine(partsLoader.LoadParts());
    }
	
    protected override void UpdateScreen()
    {
        // Plays once, 5 seconds after a shop try. A Back or a purchase clears isUncertainChoice
        // before that happens.
        if(isUncertainChoice && Time.time - timeUncertainChoice > 5)
        {
            isUncertainChoice = false;
            PlaySoundCharacterUncertain();
        }
        // Checked every 15 seconds of idling, and PlaySoundCharacterWaiting skips about half of
        // those chances.
        if(Time.time - timeDoingNothing > 15)
        {
            timeDoingNothing = Time.time;
            PlaySoundCharacterWaiting();
        }
        base.UpdateScreen();

        ///update action, for now it is only here, not in locker and other screen
        PanelsKeyController.UpdateUIAction();

    }
    protected override void LateUpdateScreen()
    {
        //Wait for the loading
        if (asyncLoading)
        {
            
			// The flag is cleared before partsPanel.Play(false) so that PanelShifted, which
			// ignores calls while loading, builds the first menu from the lists just assigned.
			if(!partsLoader.Loading)
			{
				
                asyncLoading = false;
                if (shopping)
                {
                    parts = partsLoader.allParts;
                    costumes = partsLoader.allCostumes;
                }
                else
                {
                    parts = partsLoader.purchasedParts;
                    costumes = partsLoader.purchasedCostumes;
                }
                partsPanel.Play(false);
            }
        }
        else if (NavigationMenu.current != null) NavigationMenu.current.ShowTransitionScreenLoading(false);

        // The animator is fetched only once, after an avatar exists, and DoAction is cleared so no
        // action is playing at start.
        if (animator == null && avatar != null)
        {
			
            animator = avatar.GetComponent<Animator>();
            animator.SetBool("DoAction", false);
		}
    }
    private void SetPartsCategory()
    {
		
		//Check the gender to get the correct shit!
        bool isMaleOrFemale = avatar.gender == Gender.Male || avatar.gender == Gender.Female;
        // Menu entries are the AvatarParts names, which ShiftPanel later turns back into a
        // category through the button name.
        List<string> menu = new List<string>();
        // The Face entry appears only in the locker, and only for Male or Female.
        if(!shopping)
        {
            if (isMaleOrFemale)
            {
                menu.Add(AvatarParts.Face.ToString());
            }
        }
        // In the shop, or in the locker with no costume worn, Male and Female get the full
        // category list and other genders only Costume and Racket. With a costume worn in the
        // locker, Hair is left out when the costume removes hair.
        if (shopping || avatar.GetCurrentCostume == null)
        {
            if (avatar.gender == Gender.Male || avatar.gender == Gender.Female)
            {
                menu.Add(AvatarParts.Hair.ToString());
                menu.Add(AvatarParts.HeadAccessory.ToString());
                menu.Add(AvatarParts.FaceAccessory.ToString());
                menu.Add(AvatarParts.Costume.ToString());
                menu.Add(AvatarParts.Racket.ToString());
            }
            else
            {
                menu.Add(AvatarParts.Costume.ToString());
                menu.Add(AvatarParts.Racket.ToString());
            }
        }
        else
        {
            if (avatar.gender == Gender.Male || avatar.gender == Gender.Female)
            {
                if(!avatar.GetCurrentCostume.removeHair)
                {
                    menu.Add(AvatarParts.Hair.ToString());
                }
                menu.Add(AvatarParts.HeadAccessory.ToString());
                menu.Add(AvatarParts.FaceAccessory.ToString());
                menu.Add(AvatarParts.Costume.ToString());
                menu.Add(AvatarParts.Racket.ToString());
            }
            else
            {
                menu.Add(AvatarParts.Costume.ToString());
                menu.Add(AvatarParts.Racket.ToString());
            }
        }
        if(!menu.Contains(AvatarParts.Costume.ToString()) && costumes.Count > 0) menu.Add(AvatarParts.Costume.ToString());

        // The false flag and null levels mark this as the top-level category menu. Part lists pass
        // true, and in the shop they also pass level locks.
        partListObject.CreateNewMenu(menu.ToArray(), false, this.GetAtlas(avatar.gender), null);

        ///11/12/2014 control upper key
        partListObject.SetRightController(ui_closeButton);
		//Reload the controller assigned to the list of the UI 
		this.ReloadListKeyControllerLink(partListObject.firstItemUI, partListObject.lastItemUI);
		
		
		//Set current controller for the UI
		PanelsKeyController.SetCurrentUI(partListObject.firstItemUI, false);
        // Clears the selection, resets and hides the colour bar and hides the purchase panel, so
        // nothing from the previous category stays selected.
        selectedPart = null;


        //handle here when the user change back to the slot part
        colourBar.ResetToBeginning();
        ShowColourPanel(false);
        purchasePanel.Show(false);

    }
    private void SetPartsParts(AvatarParts category)
    {
        // Face gets a fixed two-entry menu, and ChangeColour and SetColourButtonColours rely on
        // item 0 being skin. Other categories list their item names in list order, so a button's
        // index matches the index into parts or costumes.
        selectedCategory = (int)category;
        string[] menu;
        if (category == AvatarParts.Face)
        {
            menu = new string[2];
            menu[0] = "Skin";
            menu[1] = "Eyes";
        }
        else if (category == AvatarParts.Costume)
        {
            menu = new string[costumes.Count];
            for (int n = 0; n < costumes.Count; n++)
            {
                menu[n] = costumes[n].name;
            }
        }
        else
        {
            menu = new string[parts[selectedCategory].Count];
            for (int z = 0; z < parts[selectedCategory].Count; z++)
            {
                menu[z] = parts[selectedCategory][z].name;
            }
        }
		
		
        // Only the shop shows level locks. The locker holds purchased items, so it passes no
        // levels.
        if (shopping)
        {
			
			//Check how many level you have !!!
            int[] menuLevels = new int[menu.Length];
            // Each entry gets its unlock level when that level is above the player's, and -1
            // otherwise. For example, at player level 3 an item unlocked at 5 gets 5, and one
            // unlocked at 2 gets -1.
            for (int n = 0; n < menuLevels.Length; n++)
            {
                if (selectedCategory == (int)AvatarParts.Costume)
                {
                    if (costumes[n].shopInfo.levelUnlocked > UserData.playerProfile.level)
                    {
                        menuLevels[n] = costumes[n].shopInfo.levelUnlocked;
                    }
                    else menuLevels[n] = -1;
                }
                else
                {
                    if (parts[selectedCategory][n].shopInfo.levelUnlocked > UserData.playerProfile.level)
                    {
                        menuLevels[n] = parts[selectedCategory][n].shopInfo.levelUnlocked;
                    }
                    else menuLevels[n] = -1;
                }
            }
            //property panel if we not have enough amount of level to buy that item now!.

            partListObject.CreateNewMenu(menu, true, this.GetAtlas(avatar.gender), menuLevels);

        }
        else
        {
			//Not need to have the level for the locket
            partListObject.CreateNewMenu(menu, true, this.GetAtlas(avatar.gender), null);
        }

		
		
		// Link the controller to the NEW list!!! we need to assign them because there are changes
		this.ReloadListKeyControllerLink(partListObject.firstItemUI, partListObject.lastItemUI);
        //handle here when the user change back to the slot part
        partListObject.SetRightController(ui_closeButton);
		
		//Set the current controller
		PanelsKeyController.SetCurrentUI(partListObject.firstItemUI, false);

        // A fresh list starts with the colour bar hidden and selectedColour reset.
        ShowColourPanel(false);
    }
    /// <summary>
    /// Has three outcomes. Face assigns nothing, selecting the worn optional part again removes it,
    /// and anything else equips the chosen part. Any open colour alert is closed first.
    /// </summary>
    private void AssignPart()
    {
        CloseAlertBuyNewColourShop();
        // The Face category has no parts list, so there is nothing to assign; the selection and colour
        // buttons are cleared.
        if (selectedCategory == (int)AvatarParts.Face)
        {
            selectedPart = null;
            RemoveColourButtons();
            return;
        }
        ///for now, the player rarely change many part in one turn, so we can update for every changes 
        /// in part functionality if that part not the face, then
        if (selectedCategory == (int)AvatarParts.Hair 
            || selectedCategory == (int)AvatarParts.HeadAccessory 
            || selectedCategory == (int)AvatarParts.FaceAccessory
            || selectedCategory == (int)AvatarParts.FacialHair)
        {
            // The icon is marked for regeneration only in the locker, because shop tries are
            // undone before saving.
            if (!shopping)
            {
                UserData.playerProfile.iconChanged = true;
            }
        }

		//Let's assign the selected item to the parts
        if (selectedItem >= 0 && selectedPart == parts[selectedCategory][selectedItem])
        {
            if (selectedPart.part == AvatarParts.ArmAccessory
                || selectedPart.part == AvatarParts.LegAccessory
                || selectedPart.part == AvatarParts.HeadAccessory
                || selectedPart.part == AvatarParts.FaceAccessory
                || selectedPart.part == AvatarParts.FacialHair)
            {
                avatar.RemovePart(selectedPart.part);
                if (shopping)
                {
                    // The owned part in that slot comes from avatarState, not from the live
                    // avatar. Its stats are shown negated, as what removing it would lose; with
                    // nothing owned there, plain stats are shown.
                    AvatarPart cPart = ((selectedPart == null) ? null : avatarState.GetPart(selectedPart.part));
                    ShopInfo shopInfo = ((cPart == null) ? null : cPart.shopInfo);
                    avatar.CalculateStats(ref stats);
                    statsAssignPanel.SetStats(stats.assign, stats.gear);
                    if (shopInfo == null)
                    {
                        statsPanel.SetStats(stats.assign, stats.gear);
                    }
                    else
                    {
                        statsPanel.SetStats(stats.assign, stats.gear, shopInfo.stats.Clone().SwitchNegative());
                    }
                }
                else
                {
                    // In the locker the removal is kept, so the gear baseline is refreshed from
                    // the new stats.
                    avatar.CalculateStats(ref stats);
                    avatarGearStats = stats.gear.Clone();
                    statsPanel.SetStats(stats.assign, stats.gear);
                    statsAssignPanel.SetStats(stats.assign, stats.gear);
                }
                // With no selection left, the colour bar and purchase panel are hidden.
                selectedItem = -1;
                selectedPart = null;
                ShowColourPanel(false);
                purchasePanel.Show(false);
            }
        }
        else
        {
            // Replace the part
            avatar.AddPart(parts[selectedCategory][selectedItem]);
			
            // Read back from the list after AddPart and used for the asset reload, the colour
            // search and the purchase info.
            selectedPart = parts[selectedCategory][selectedItem];
			
			//Check the part
			if(selectedPart!=null) AssetManager.ReloadItemPartInfo(selectedPart);

            // A shop try starts at colour 0 and starts the uncertainty timer, and triedNewPart
            // makes a later Back play the negative line.
            if (shopping)
            {
                selectedColour = 0;
                AudioController.Play("ui_customize_scroll");
                triedNewPart = true;
                isUncertainChoice = true;
                timeUncertainChoice = Time.time;
            }
            else
            {
                if(Random.value < 0.5f) 
                    PlaySoundCharacterPositive();
                AudioController.Play("tennis_costume_zip");
                // The locker applies the first colour set the player owns. For example, with three
                // sets where only index 2 is owned, selectedColour becomes 2 and is applied; if
                // none is owned, it falls back to 0.
                selectedColour = -1;
                for (int n = 0; n < selectedPart.colourSets.Length; n++)
                {
                    if (partsLoader.IsPurchased(selectedPart.name, n))
                    {
                        selectedColour = n;
                        avatar.SetColours(selectedPart.part, n);
                        break;
                    }
                }
                if (selectedColour == -1) selectedColour = 0;
            }
            // In the shop this refreshes the purchase panel for the new part; in the locker it
            // recomputes and commits the stats.
            SetStats();
        }
    }
    private void AssignCostume()
    {
        CloseAlertBuyNewColourShop();
        // The costume is re-added only when its name differs from the one worn. Selecting the same
        // costume again just refreshes the stats.
        if (avatar.GetCurrentCostume == null || avatar.GetCurrentCostume.name != costumes[selectedItem].name)
        {
            AudioController.Play("tennis_costume_zip");

            avatar.AddCostume(costumes[selectedItem]);
            // When the costume keeps hair and the hair slot is empty, the first hair part is
            // equipped so the head is not bare.
            if (!avatar.GetCurrentCostume.removeHair && avatar.IsSlotEmpty(AvatarParts.Hair) && parts[(int)AvatarParts.Hair].Count > 0)
            {
                avatar.AddPart(parts[(int)AvatarParts.Hair][0], false);
            }
        }
        selectedColour = 0;
        SetStats();

        if (shopping)
        {
            triedNewPart = true;
            isUncertainChoice = true;
            timeUncertainChoice = Time.time;
        }
        else
        {
            if(Random.value < 0.5f) 
                PlaySoundCharacterPositive();
        }
    }
    public void ChangeColour(object sender)
    {
        timeDoingNothing = Time.time;
        // Button names are their indices, set in SetColourButtonColours, so a button named "3"
        // selects colour 3. A non-numeric name would make int.Parse throw.
        int colour = int.Parse(((sender as MonoBehaviour).name));
        AudioController.Play("ui_colour_choice_scroll");
        // With the Face category the list is Skin/Eyes, as built for the Face menu: item 0 is skin,
        // anything else is eyes. Changing the eyes also removes the face accessory.
        if (selectedCategory == (int)AvatarParts.Face)
        {
            // Item 0 in the Face list is skin and anything else is eyes.
            if (selectedItem == 0)
            {
                avatar.SetSkinColor(colour);
            }
            else
            {
                avatar.SetEyeColor(colour);
                avatar.RemovePart(AvatarParts.FaceAccessory);
            }
            return;
        }
        // With no part selected there is nothing to colour, so the buttons are removed.
        if (selectedCategory == (int)AvatarParts.Face || selectedPart == null)
        {
            RemoveColourButtons();
            return;
        }
        // The locker refuses colours that are not owned and opens the buy alert instead. The shop
        // lets any colour be tried.
        if (!shopping && !partsLoader.IsPurchased(selectedPart.name, colour))
        {
            alertWindow.Play(true);

            PanelsKeyController.ActivePanel("ShopColourAlertDialog", alertWindow.gameObject);
            return;
        }
        avatar.SetColours(selectedPart.part, colour);

        (sender as UIButtonMessage).GetComponent<ColourButton>().Select();

        selectedColour = colour;
        // In the shop, the purchase button is updated for this colour and the uncertainty timer
        // restarts.
        if (shopping)
        {
            SetPurchasable();
            timeUncertainChoice = Time.time;
        }
        else
        {
            if(Random.value < 0.2f)  
                PlaySoundCharacterPositive();
        }
    }
    /// <summary>
    /// Starts from the owned snapshot and applies only the bought item, so everything else tried in
    /// the shop is dropped and the bought item becomes part of the new snapshot.
    /// </summary>
    private void AssignNewClothesFromPurchase()
    {
        //reload the state in the proshop but keep it non-purchased actually!
        avatar.LoadState(avatarState);

        //for now, the player rarely change many part in one turn, so we can update for every changes 
        /// in part functionality if that part not the face, then
        if (selectedCategory == (int)AvatarParts.Hair 
            || selectedCategory == (int)AvatarParts.HeadAccessory 
            || selectedCategory == (int)AvatarParts.FaceAccessory
            || selectedCategory == (int)AvatarParts.FacialHair)
        {
            if (!shopping)
            {
                UserData.playerProfile.iconChanged = true;
            }
        }
        
        // Takes the part path when a part is selected and the costume path otherwise, matching the
        // null convention used by SetPurchasable and ConfirmPurchase.
        if (!!selectedPart)
        {
            // Only categories whose enum value is below Racket can clash with a worn costume.
            if (avatar.GetCurrentCostume != null && selectedCategory < (int)AvatarParts.Racket)
            {
				
                // The costume is taken off for any such category except FaceAccessory and Hair.
                // For those two, it is taken off only when the costume removes that slot. The
                // emptied base slots are then refilled.
                if ((selectedCategory != (int)AvatarParts.FaceAccessory && selectedCategory != (int)AvatarParts.Hair) || (selectedCategory == (int)AvatarParts.FaceAccessory && avatar.GetCurrentCostume.removeFaceAccessory) || (selectedCategory == (int)AvatarParts.Hair && avatar.GetCurrentCostume.removeHair))
                {
                    avatar.RemoveCostume();
                    FillEmptySlots();
                }
            }
            avatar.AddPart(selectedPart);

            //New code, select the choosen color!
            //=======================================
            if (selectedColour >= 0)
            {
                // The bought colour is applied on top of the part's default colours.
                avatar.SetColours(selectedPart.part, selectedColour);
            }
            //=======================================

            if (UnityEngine.Random.value < 0.3f) 
                PlaySoundCharacterPositive();
        }
        else
        {
            // Same costume handling as AssignCostume, including equipping the first hair part when
            // the slot is empty and hair is kept.
            avatar.AddCostume(costumes[selectedItem]);
            if (!avatar.GetCurrentCostume.removeHair && avatar.IsSlotEmpty(AvatarParts.Hair) && parts[(int)AvatarParts.Hair].Count > 0)
            {
                avatar.AddPart(parts[(int)AvatarParts.Hair][0], false);
            }
        }

		//Save the new avatar
        avatarState = avatar.SaveState();

        // The purchased look becomes the new gear baseline, so later shop differences are measured
        // from it.
        avatar.CalculateStats(ref stats);
        avatarGearStats = stats.gear.Clone();
        statsPanel.SetStats(stats.assign, stats.gear);
        statsAssignPanel.SetStats(stats.assign, stats.gear);

        // Effects of buying new clothes
        purchaseParticles.Clear();
        // Emission is switched on only for the purchase effect, and Clear removes any particles
        // left from before.
        purchaseParticles.enableEmission = true;
        purchaseParticles.Emit(30);

        currentAnimator = avatar.GetComponent<Animator>();
        // Random.Range with ints excludes the upper bound, so the action index is 0 or 1. DoAction
        // is cleared 0.1 seconds later, which triggers the action once.
        currentAnimator.SetInteger("ActionIndex", Random.Range(0, 2));
        currentAnimator.SetBool("DoAction", true);
        Invoke("StopCharacterAnimation", 0.1f);
    }
    private void StopCharacterAnimation()
    {
        if (currentAnimator != null)
        {
            currentAnimator.SetBool("DoAction", false);
        }
    }

    public void ShiftPanel(Object sender)
    {
        // Next moves the phase forward by one and Back moves it back by two. A null sender or any
        // passed value other than "Back" counts as Next.
        const int directionNext = 1, directionBack = -2;
        int shiftDir = (sender == null || (sender as UIButtonMessage).passedValue != "Back") ? directionNext : directionBack;

        // True in the locker and forced true for Face. It sets the colour bar's y to 90 instead of
        // 0 before showing it.
        bool manualEnableDisable = !shopping;

        timeDoingNothing = Time.time;

        // Sound
        if (shiftDir == directionBack)
        {
            AudioController.Play("ui_negative");

            // In shopping mode, resetting
            if (shopping)
            {
                // In the shop, Back restores the owned look and its stats, and the negative line
                // plays only if something was tried.
                avatar.LoadState(avatarState);
                avatar.CalculateStats(ref stats);
                statsPanel.SetStats(stats.assign, stats.gear);
                statsAssignPanel.SetStats(stats.assign, stats.gear);
                if (triedNewPart)
                {
                    PlaySoundCharacterNegative();
                }
                triedNewPart = false;
                isUncertainChoice = false;
            }
        }
        else
        {
            AudioController.Play("ui_customize_scroll");
            timeUncertainChoice = Time.time;
        }
        ////////////////
        // Change menu phase
        ////////////////
        menuPhase += shiftDir;
        // Restores the previously chosen item's border to the unselected colour before the phase
        // is handled.
        if (currentMenuSprite != null)
        {
            currentMenuSprite.color = TennisColors.skyBlue;
        }
        // A Next while already picking a part pushes the phase to Max or beyond; it is stepped back by
        // one so the player can keep picking parts in the same list.
        if (shiftDir == directionNext && menuPhase == MenuPhase.SelectPart || menuPhase >= MenuPhase.Max)
        {
            // Because && binds tighter than ||, this branch runs for a Next that lands on
            // SelectPart or for any phase at or past Max. In the second case the phase is pulled
            // back by one.
            if (menuPhase >= MenuPhase.Max)
            {
                menuPhase -= 1;
            }
            // The item index comes from the pressed button's name. The same button becomes the
            // left target of the close button and the up target of the shop button.
            selectedItem = (int)AvatarPart.EnumAvatarParts(sender.name);
            currentMenuSprite = (sender as UIButtonMessage).GetComponent<AvatarEditorItem>().border;
            currentMenuSprite.color = TennisColors.yellowOrange;

            partListObject.SetRightController(ui_closeButton);
            //set left controller
            ui_closeButton.leftController = (sender as UIButtonMessage).GetComponent<BaseUIKeyController>();
            //set upcontroller in prochosp
            ui_shopButton.upController = (sender as UIButtonMessage).GetComponent<BaseUIKeyController>();

            if (selectedCategory == (int)AvatarParts.Costume)
            {
                AssignCostume();
            }
            else
            {
                bool isShowColorUI = true;

                // The colour bar is skipped when the item is locked by level or has fewer than two
                // colour sets, and the part is assigned straight away.
                if (selectedCategory == (int)AvatarParts.Face)
                {
                    manualEnableDisable = true;
                }
                else if (parts[selectedCategory][selectedItem].shopInfo.levelUnlocked > UserData.playerProfile.level)
                {
                    isShowColorUI = false;
                }
                else if (parts[selectedCategory][selectedItem].colourSets.Length < 2)
                {
                    isShowColorUI = false;
                }
                else
                {
                    isShowColorUI = true;
                }
                if (!isShowColorUI)
                {
                    ShowColourPanel(false);
                    AssignPart();
                }
                else
                {
                    if (manualEnableDisable)
                    {
                        colourBar.to = new Vector3(colourBar.to.x, 90, 0);
                        colourBar.from = new Vector3(colourBar.from.x, 90, 0);
                    }
                    else
                    {
                        colourBar.to = new Vector3(colourBar.to.x, 0, 0);
                        colourBar.from = new Vector3(colourBar.from.x, 0, 0);
                    }
                    // The order matters: AssignPart sets selectedPart, and SetColourButtonColours
                    // needs it to build the buttons.
                    ShowColourPanel(true);
                    AssignPart();
                    SetColourButtonColours();
                }
            }
        }
        else
        {
            // A Back that drops below None is raised by one. If it is still at or below None, the
            // phase becomes SelectBodyPart and the method returns without hiding the panels.
            if (menuPhase <= MenuPhase.None)
            {
                menuPhase += 1;
            }
            if (shiftDir < 0)
            {
                if (menuPhase <= MenuPhase.None)
                {
                    menuPhase = MenuPhase.SelectBodyPart;
                    return;
                }
            } 
            else if (menuPhase == MenuPhase.SelectCategory)
            {
                // Moving into the category phase records which category button was pressed.
                selectedCategory = (int)AvatarPart.EnumAvatarParts(sender.name);
            }
            ShowColourPanel(false);
            // Hiding the parts panel is what makes PanelShifted rebuild the list for the new
            // phase.
            partsPanel.Play(false);
            purchasePanel.Show(false);
			
            CloseAlertBuyNewColourShop();
        }
    }
    private void PanelShifted()
    {

        // Ignored while parts are loading, because the lists it builds are not assigned yet.
        if (asyncLoading) return;
        // Only a hidden panel is rebuilt. Phases other than the two cases keep the current list,
        // which is still played forward.
        if (partsPanel.direction == AnimationOrTween.Direction.Reverse)
        {
            switch (menuPhase)
            {
                case MenuPhase.SelectBodyPart:
                    partsButton.SetActive(false);
                    SetPartsCategory();
                    break;
                case MenuPhase.SelectCategory:
                    partsButton.SetActive(true);
                    SetPartsParts((AvatarParts)selectedCategory);
                    break;
            }
            partsPanel.Play(true);
        }
    }

    private void ShowColourPanel(bool p_show)
    {
		
		//Check the avatar and if the colour is not available!
		if (p_show)
        {
			colourBar.Play(true);
        }
        else
        {

			// Hiding resets selectedColour to 0 and links the buy button and coin button to each
			// other for key navigation.
			colourBar.Play(false);
            selectedColour = 0;
			
			

            ui_buyButton.upController = ui_coinButton;
            ui_coinButton.downController = ui_buyButton;

        }
    }
    private void SetColourButtonColours()
    {
        ColourButton btn = null;
        // Skin offers two fewer buttons than skinColours has entries, so its last two entries are
        // never shown. Eyes show every entry.
        int colourButtonCount = -1;
        RemoveColourButtons();
        if (selectedCategory == (int)AvatarParts.Face)
        {
            if (selectedItem == 0)
            {
                //skin
                colourButtonCount = AvatarColours.skinColours.Length - 2;
            }
            else
            {
                //eye
                colourButtonCount = AvatarColours.eyeColours.Length;
            };
        }
        else
        {
            // A part gets no buttons when nothing is selected or its unlock level is above the
            // player's, and the old buttons stay removed.
            if (selectedPart == null || selectedPart.shopInfo.levelUnlocked > UserData.playerProfile.level)
            {
                return;
            }
            colourButtonCount = selectedPart.colourSets.Length;
        }
        colourButtons = new ColourButton[colourButtonCount];
        ScrollButtonKeyController firstColourButton = null;
        ScrollButtonKeyController lastColourButton = null;
        ScrollButtonKeyController currentColourButton = null;
        for (int n = 0; n < colourButtonCount; n++)
        {
            // Each button is added under the grid, named by its index and sends its messages to
            // this object. The buttons are chained left and right to their neighbours and down to
            // the buy button.
            GameObject nGUIButtonUI = NGUITools.AddChild(colourPanelGrid.gameObject, colourButtonPrefab.gameObject);
            btn = nGUIButtonUI.GetComponent<ColourButton>();
            btn.name = n.ToString();
            btn.GetComponent<UIButtonMessage>().target = gameObject;
            btn.GetComponent<UIDragScrollView>().scrollView = colourPanel;
            colourButtons[n] = btn;

            currentColourButton = btn.gameObject.AddComponent<ScrollButtonKeyController>();
            currentColourButton.dragHorizontal = true;
            currentColourButton.dragPanel = colourPanel;
            currentColourButton.leftController = lastColourButton;
            currentColourButton.downController = ui_buyButton;

            if(firstColourButton == null) firstColourButton = currentColourButton;
            if(lastColourButton != null) lastColourButton.rightController = currentColourButton;
            lastColourButton = currentColourButton;

            if (selectedCategory == (int)AvatarParts.Face)
            {
                if (selectedItem == 0)
                {
                    btn.SetColours(AvatarColours.skinColours[n], AvatarColours.skinColours[n], AvatarColours.skinColours[n]);
                }
                else
                {
                    btn.SetColours(AvatarColours.eyeColours[n], AvatarColours.eyeColours[n], AvatarColours.eyeColours[n]);
                }
            }
            else
            {
                // The shop shows every colour and ticks the owned ones. The locker shows owned
                // colours normally and the rest in white with a locked tick.
                if (shopping)
                {
                    // Display all colour options in proshop
                    btn.SetColours(selectedPart.colourSets[n].colour1, selectedPart.colourSets[n].colour2, selectedPart.colourSets[n].colour3);

                    // Hide all shoe colours already purchased
                    if (partsLoader.IsPurchased(selectedPart.name, n))
                    {
                        btn.SetTick(true, false);
                    }
                    else
                    {
                        btn.SetTick(false, false);
                    }


                }
                else if (partsLoader.IsPurchased(selectedPart.name, n)) // Display shoe colours already purchased
                {
                    btn.SetColours(selectedPart.colourSets[n].colour1, selectedPart.colourSets[n].colour2, selectedPart.colourSets[n].colour3);
                    btn.SetTick(false, false);
                }
                else // Display all other shoe colours in white, with a lock tick
                {
                    btn.SetColours(TennisColors.white, TennisColors.white, TennisColors.white);
                    btn.SetTick(true, true);
                }
                // Highlights the colour set the part is currently wearing.
                if (n == selectedPart.currentColourSet)
                {
                    btn.Select();
                }
            }
        }
        // The first button becomes reachable from the right of the list and from above the buy
        // button.
        if (firstColourButton != null)
        {
            firstColourButton.isAllowChangeLeftController = true;
            partListObject.SetRightController(firstColourButton);
			
            ui_buyButton.upController = firstColourButton;
			
        }
        colourPanelGrid.Reposition();
		
		
        // The scroll view is reset after the grid is repositioned, and then nudged slightly.
        colourPanel.ResetPosition();
        colourPanel.Scroll(-0.01f);
    }
    private void RemoveColourButtons()
    {
        if (colourButtons == null) return;
        for (int n = colourButtons.Length-1; n >= 0; n--)
        {
            // DestroyImmediate removes the buttons at once, so the Reposition below lays out the
            // grid without them.
            DestroyImmediate(colourButtons[n].gameObject);
        }
        selectedColour = 0;
        colourButtons = null;
        colourPanelGrid.Reposition();
    }
    public void ShiftColours(object sender)
    {
        // Scrolls by the passed value times 0.2, so "-1" scrolls by -0.2. A non-numeric value
        // makes int.Parse throw.
        colourPanel.Scroll(int.Parse((sender as UIButtonMessage).passedValue) * 0.2f);
    }

    public void ChangeScreen(Object sender)
    {

        // Leaving from the shop first switches to the locker, which restores the owned look before
        // the screen changes.
        if(shopping) SwitchLocker(null);
        ShowColourPanel(false);
        CloseAlertBuyNewColourShop();
        purchasePanel.Show(false);

        //hide
        partsPanel.Play(false);

        // Hide screen transition
        TweenPosition tp = statsAssignPanel.GetComponent<TweenPosition>();
        tp.delay = 0.25f;
        tp.Play(false);

        //Go tot he world map
        if (lastScreen == "HomeScreen" || lastScreen == "PlayTennis" || lastScreen == "PlayTutorial")
        {
            lastScreen = "WorldMap";
        }
        base.ChangeScreen(lastScreen);
    }

    public void StartMatch(Object sender)
    {
        ///call to play and carier mode
        lastScreen = "WorldMap";
        // With lastScreen set to WorldMap, ChangeScreen goes there.
        ChangeScreen(sender);
    }

    private void OnApplicationQuit()
    {
        // Quitting saves the same way as leaving the screen.
        SaveAvatarData();
    }

    public override void OnScreenExit()
    {
        // Saving runs before the base exit handling.
        SaveAvatarData();
        base.OnScreenExit();
    }
    private void SaveAvatarData()
    {
        //return good avatar state
        if (shopping) avatar.LoadState(avatarState);

		//Not sure what's going on here ?? Just set to save
		if(UserData.playerProfile.avatarData == null) UserData.playerProfile.avatarDataChanged = true;
        // A missing icon or missing purchase data in the profile forces that data to be written.
        if (UserData.playerProfile.icon == null) UserData.playerProfile.iconChanged = true;
		if(UserData.playerProfile.purchaseData == null) UserData.playerProfile.playerPurchasesChanged = true;
		
		//Save avatar data
        bool avatarDataUpdated = false;

        bool purchasedPartUpdated = false;

        bool attributeUpdated = false;
		
		// The serialized avatar is compared with the stored string, and any difference marks both
		// the avatar and the icon as changed.
		string avatarData = (avatar == null) ? null : avatar.SaveAvatar().Save();
		string avatarCurrentData = UserData.playerProfile.GetAvatarDataString();
		if(avatarData != null && avatarCurrentData != avatarData){
			UserData.playerProfile.avatarDataChanged = true;
            UserData.playerProfile.iconChanged = true;
		}
		
		//Save avatar data info
		if(UserData.playerProfile.avatarDataChanged && avatar != null)
		{
			// Written only when flagged and an avatar exists.
			UserData.playerProfile.WriteAvatarData(avatar.SaveAvatar());
            avatarDataUpdated = true;
		}
		
		
		//Save potchased data
		if(UserData.playerProfile.playerPurchasesChanged && partsLoader != null)
		{
			
			// The purchase list comes from PartsLoader, which ConfirmPurchase updates.
			UserData.playerProfile.WritePurchaseData(partsLoader.SavePurchases());
            purchasedPartUpdated = true;
		}
		
        // Attributes are written only when flagged and stats were set up by SetStats.
        if (UserData.playerProfile.attributeDataChanged && stats != null && stats.assign != null)
        {
            UserData.playerProfile.WriteAssignAttributeData(stats.assign.SaveAttributes());
            attributeUpdated = true;
        }

        // One profile index increase covers all three writes. The online send happens only when
        // connected, and the flags say which parts to send.
        if(avatarDataUpdated || purchasedPartUpdated || attributeUpdated)
        {
            StorageControl.Instance.IncreaseProfileIndex();
            if(SocialController.Instance.isConnected)
                UserData.playerProfile.SendAvatarPurchaseAttribute(avatarDataUpdated, purchasedPartUpdated, attributeUpdated);
        }
		//Set icons
        if (UserData.playerProfile.iconChanged && avatar != null)
        {
            // The icon is a head-camera screenshot, written and then read back into the profile.
            avatar.AddHeadCamera().TakeScreenshot(out UserData.playerProfile.icon);
            UserData.playerProfile.WriteIconData();
            UserData.playerProfile.ReadIconData();
        }

        // The flag is cleared before writing, so each change is written once.
        if (miscDataChanged)
        {
            miscDataChanged = false;
            UserData.playerProfile.WriteMiscData();
            StorageControl.Instance.IncreaseProfileIndex();
            if (SocialController.Instance.isConnected)
                UserData.playerProfile.SendExperience();
        }
    }
    private void SetStats()
    {
        // Nothing can be shown without an avatar.
        if (avatar == null) return;
        if (stats == null)
        {
            // On the first call, the avatar's attributes are filled from the profile stats, and
            // the resulting gear becomes the baseline.
            stats = avatar.attributes;
            stats.CopyFrom(UserData.playerProfile.stats);
            avatar.CalculateStats(ref stats);
            avatarGearStats = stats.gear.Clone();
        }
        // The ranks and the assign panel are set up only once.
        if (!statsSet)
        {
            statsSet = true;
            statsPanel.SetHighestRank(UserData.tournamentProgression.highestRank);
            statsPanel.SetRank(UserData.playerProfile.exp);
            statsPanel.SetStats(stats.assign, stats.gear);
            statsAssignPanel.Init();
            statsAssignPanel.SetStats(stats.assign, stats.gear);
        }
        // In the shop the panels show the tried item against the baseline. In the locker the
        // current stats are committed as the new baseline.
        if (shopping)
        {
            SetShoppingInfo();
        }
        else
        {
            avatar.CalculateStats(ref stats);
            avatarGearStats = stats.gear.Clone();
            statsPanel.SetStats(stats.assign, stats.gear);
            statsAssignPanel.SetStats(stats.assign, stats.gear);
        }
    }
    private void SetShoppingInfo()
    {
        purchasePanel.Show(true);
        ShopInfo curShopInfo = null;
        ShopInfo avaShopInfo = null;
        // The selected part is compared with the part the owned look has in the same slot. An
        // empty ShopInfo stands in when that slot is empty.
        if (selectedPart != null)
        {
            curShopInfo = selectedPart.shopInfo;
            AvatarPart tempPart = avatarState.GetPart(selectedPart.part);
            if (tempPart == null)
            {
                avaShopInfo = new ShopInfo();
            }
            else
            {
                avaShopInfo = avatarState.GetPart(selectedPart.part).shopInfo;
            }
        }
        else if (selectedCategory == (int)AvatarParts.Costume && selectedItem != -1)
        {
            curShopInfo = costumes[selectedItem].shopInfo;
            AvatarCostume currentCostume = avatarState.GetCostume();
            if(currentCostume == null)
            {
                avaShopInfo = new ShopInfo();
            }
            else
            {
                avaShopInfo = currentCostume.shopInfo;
            }
        }
        else
        {
            // With no part and no costume selected, there is nothing to price, so the panel is
            // hidden.
            purchasePanel.Show(false);
            return;
        }
        purchasePanel.SetStats(curShopInfo.stats);
        purchasePanel.SetCoins(curShopInfo.price);
        purchasePanel.SetPowersEffect(curShopInfo.unlocks);

        avatar.CalculateStats(ref stats);
        // Shows current gear minus the baseline. For example, a gear value of 10 in the baseline
        // and 14 with the tried item is shown as 4.
        statsPanel.SetStats(stats.assign, stats.gear, stats.gear.Clone().Subtract(avatarGearStats));
        statsAssignPanel.SetStats(stats.assign, stats.gear);
        SetPurchasable();
    }
    private void SetPurchasable()
    {
        string fileName = string.Empty;
        ShopInfo _shopInfo = null;
        // A null selectedPart means a costume, which must have a valid selectedItem index.
        if (selectedPart != null)
        {
            _shopInfo = selectedPart.shopInfo;
            fileName = selectedPart.name;
        }
        else
        {
            _shopInfo = costumes[selectedItem].shopInfo;
            fileName = costumes[selectedItem].name;
        }
        //in case, the require the higher levels than the playe had
        if (_shopInfo.levelUnlocked > UserData.playerProfile.level)
        {
            purchasePanel.SetLocked();
        }
        else
        {
            // The item can be bought when its (name, colour) pair is not owned. Costumes are
            // checked with selectedColour, which AssignCostume sets to 0.
            purchasePanel.SetPurchasable(!partsLoader.IsPurchased(fileName, selectedColour));
        }

    }

	//Close the alert window
    public void CloseAlertBuyNewColourShop()
    {
        // Closing the alert also removes its key-navigation panel.
        alertWindow.Play(false);

        // Remove alert window's controller
        PanelsKeyController.RemovePanel("ShopColourAlertDialog");
    }

    //Switch Shopping Mode
    public void SwitchShopping(Object sender)
    {
        // Ignored while parts are loading or when the shop is already open.
        if(partsLoader.Loading) return;
        if(shopping) return;
        SwitchShopLocker(true);
    }
    public void SwitchLocker(Object sender)
    {
		//Remove the tutorial
		StorageControl.Instance.firstTimeInShop=false;
		// The tutorial is dismissed even if the switch itself is ignored.
		tutorialShopLocker.SetActive(false);
        if(partsLoader.Loading) return;
        if(!shopping) return;
        SwitchShopLocker(false);
    }
    public void SwitchShopBuyItem(Object sender)
    {
        // From the colour alert, closes it and opens the shop so the colour can be bought.
        this.CloseAlertBuyNewColourShop();
        this.SwitchShopLocker(true);
    }

    //Switch Shopping Mode
    public void SwitchShopLocker(bool p_shop)
    {
        // Entering the shop snapshots the current look. Leaving restores that snapshot, recomputes
        // the stats and hides the purchase panel.
        shopping = p_shop;
        if (shopping)
        {
            avatarState = avatar.SaveState();
            parts = partsLoader.allParts;
            costumes = partsLoader.allCostumes;
        }
        else
        {
            avatar.LoadState(avatarState);
            avatar.CalculateStats(ref stats);
            parts = partsLoader.purchasedParts;
            costumes = partsLoader.purchasedCostumes;

            purchasePanel.Show(false);
            statsPanel.SetStats(stats.assign, stats.gear);
            statsAssignPanel.SetStats(stats.assign, stats.gear);
        }
        // Resets to the body-part phase, and hiding the parts panel makes PanelShifted build the
        // category menu from the new lists.
        menuPhase = MenuPhase.SelectBodyPart;
        partsPanel.Play(false);

        StartCoroutine(ChangeShoppingAesthetics());
    }

    IEnumerator ChangeShoppingAesthetics()
    {
        // The tabs update at once, and the background changes after 0.5 seconds.
        SetTabButtonActive(shopping);
        yield return new WaitForSeconds(0.5f);
        backgroundObject.mainTexture = !shopping ? backgroundLocker : backgroundProShop;
    }

    //Set which button is active based on the screen we are currently in
	private void SetTabButtonActive(bool p_proShop)
	{
		//Reset to the locker
		UISprite innerTabButtonSprite;
		
		// The tab of the active mode has its collider off and its inner sprite on. The other tab
		// stays clickable with its sprite hidden.
		BoxCollider proShopBoxCollider = btnProShop.GetComponent<BoxCollider>();
		innerTabButtonSprite = btnProShop.GetComponentInChildren<UISprite>();
		
		
		proShopBoxCollider.enabled = !p_proShop;
		innerTabButtonSprite.enabled = p_proShop ? true : false;
		
		
		//Calculate for the locker button
		BoxCollider lockerBoxButton = btnLocker.GetComponent<BoxCollider>();
		innerTabButtonSprite = btnLocker.GetComponentInChildren<UISprite>();
		
		lockerBoxButton.enabled = p_proShop;
		innerTabButtonSprite.enabled = p_proShop ? false: true;
		
		
		
		
	}
    //Function to make a purchase
    public void Purchase(Object sender)
    {
        // Only gives feedback, and the actual buy happens in ConfirmPurchase. When the price is
        // above UserData.MONEY, focus moves to the coin button.
        timeDoingNothing = Time.time;

        triedNewPart = false;
        isUncertainChoice = false;
        if (purchasePanel.GetItemPrice() > UserData.MONEY)
        {
            PlaySoundCharacterNegative();
            PanelsKeyController.SetCurrentUI(ui_coinButton, PanelsKeyController.IsCurrentUISelected());
        }
        else
        {
            PlaySoundCharacterPositive();
        }
    }
    public void ConfirmPurchase(Object sender)
    {
        // Only "Yes" confirms. Any other value is passed to the panel as a refusal and stops here.
        bool choice = (sender as UIButtonMessage).passedValue == "Yes";
        purchasePanel.MakePurchase(choice);
        if (!choice) return;

        UserData.playerProfile.playerPurchasesChanged = true;
		
		//What item we bought 
        if (selectedPart != null)
        {
            // The part is recorded with its selected colour, while costumes are recorded without a
            // colour.
            partsLoader.MakePurchase(selectedPart, selectedColour);

            purchasePanel.SetCoins(selectedPart.shopInfo.price);
        }
        else
        {
            partsLoader.MakePurchase(costumes[selectedItem]);

            purchasePanel.SetCoins(costumes[selectedItem].shopInfo.price);
        }
		
		//Let's not change this to much
        if (colourButtons != null && selectedColour >= 0 && selectedColour < colourButtons.Length)
            colourButtons[selectedColour].SetTick(true, false);
		
        // Applies the bought item on the owned snapshot and plays the purchase effects.
        AssignNewClothesFromPurchase();
    }

    //Handle stats here
    public void OnActiveStatsAssign(Object sender)
    {
        
    }
    public void OnStatsAssignGoBack(Object sender)
    {
        
    }

	//What to do when the button is clicked
    public void OnClickRestoreIOSPurchase(Object sender)
    {
        // The button is hidden when the restore call returns true.
        bool isShowRestoreButton = NavigationMenu.current.RestoreIOSPurchases();
        if(isShowRestoreButton && btnIOSRestore != null)
        {
            btnIOSRestore.SetActive(false);
        }
    }


    #region level up
    public void LevelUp(Object sender)
    {

    }
    #endregion

    #region sound
    private string GetSoundByGender(Dictionary<Gender, string> p_soundList, Gender p_gender)
    {
        // A null list gives an empty name. A gender with no entry falls back to Male, and to an
        // empty name if Male is missing too.
        if(p_soundList == null) return string.Empty;
        if(p_soundList.ContainsKey(p_gender)) return p_soundList[p_gender];
        
        p_gender = Gender.Male;
        if(p_soundList.ContainsKey(p_gender)) return p_soundList[p_gender];

        return string.Empty;
    }
    private void PlaySoundCharacterNegative(){
        AudioController.Play(GetSoundByGender(SoundConfig.CHARACTER_NEGATIVE, avatar.gender));
    }
    private void PlaySoundCharacterPositive(){
        AudioController.Play(GetSoundByGender(SoundConfig.CHARACTER_POSITIVE, avatar.gender));
    }
    private void PlaySoundCharacterUncertain(){
        AudioController.Play(GetSoundByGender(SoundConfig.CHARACTER_UNCERTAIN, avatar.gender));
    }
    private void PlaySoundCharacterWaiting()
    {
        // Plays only about half the time it is called.
        if(Random.value > 0.5f) return;
        AudioController.Play(GetSoundByGender(SoundConfig.CHARACTER_WAITING, avatar.gender));
    }
    #endregion
}
