/*
 * Runs the new-player screen: once the characters are loaded, the player picks a gender, a name
 * and a country, and these go into a fresh player profile before the next scene loads. Start
 * builds the country buttons and links them into key-controller navigation. SetAllCharactersLoaded
 * must be called before SelectGender or Update do anything. SelectGender creates the profile and
 * opens the details window, Update polls the on-screen keyboard to edit and check the name, and
 * ChangeScreen validates and saves everything and starts the exit timer. Update then counts that
 * timer past one second and calls MoveToNextScreen.
 */
using UnityEngine;
using System.Collections;
using Crosstales.BadWord;

public class GenderSelect : MonoBehaviour
{
    [HideInInspector]
    public Avatar maleAvatar;
    [HideInInspector]
    public Avatar femaleAvatar;
    [SerializeField]
    private ParticleSystem maleParticles;
    [SerializeField]
    private ParticleSystem femaleParticles;
    /// <summary>
    /// Default until CountrySelected stores a button or enum name; ChangeScreen passes it to
    /// ParseCountry.
    /// </summary>
    private string country = "Australia";
    [SerializeField]
    private TweenPosition playerSelectDialog;
    private Animator chosenAnimator;
    /// <summary>
    /// Zero while the screen is active. ChangeScreen sets it to 0.001, after which SelectGender,
    /// CountrySelected, EnterName and ChangeScreen return early and Update adds frame time until it
    /// passes 1.
    /// </summary>
    private float exiting = 0f;
    /// <summary>
    /// Null when no keyboard is being polled; while inputtingName is set, Update opens a new one
    /// whenever this is null.
    /// </summary>
    private TouchScreenKeyboard kbd;
    private bool nameSelected = false;
    private bool inputtingName = false;

    /// <summary>
    /// Language codes passed to BadWordFilter.Contains in both the per-frame name check and the
    /// check in ChangeScreen.
    /// </summary>
    private string[] badWordFilters = { "en" };

    [SerializeField]
    private TweenPosition detailsWindow;
    [SerializeField]
    private Transform windowOffset;
    [SerializeField]
    private Transform startButton;
    [SerializeField]
    private UILabel nameLabel;
    [SerializeField]
    private UIScrollView countryPanel;
    [SerializeField]
    private UIGrid countryGrid;
    [SerializeField]
    private GameObject countryButtonPrefab;

    /// <summary>
    /// The country button shown at full opacity; on each new selection the previous one is set back
    /// to semi-transparent.
    /// </summary>
    private UIButtonMessage lastPressedCountry;

    /// <summary>
    /// store current playerDialog status
    /// </summary>
    private bool isShowPlayerSelect;

    /// <summary>
    /// store character prefab loaded status
    /// </summary>
    [HideInInspector]
    public bool isAllCharactersLoaded;

    /// <summary>
    /// stores current character's animator
    /// </summary>
    private Animator currentAnimator;

    /// <summary>
    /// Set once any keyboard has been opened; Update uses it to reopen with the current name
    /// instead of the placeholder text.
    /// </summary>
    private bool openedKeyboard = false;

    void Start()
    {
		// A serialized reference takes priority; otherwise the dialog is looked up by scene object
		// name.
		if(playerSelectDialog == null)
			playerSelectDialog = GameObject.Find("ChoosePlayerDialog").GetComponent<TweenPosition>();

        // Builds the country buttons and their navigation links before the panel is activated with
        // currentButton as the focus.
        PopulateCountries();

        PanelsKeyController.ActivePanel("GenderScreen", currentButton, null);
    }

    public void PlayerSelectDialog()
    {
        // Stopping by name first means a repeated call restarts the two-second show/hide cycle
        // instead of running two overlapping ones.
        StopCoroutine("_PlayerSelectDialog");
        StartCoroutine("_PlayerSelectDialog");
    }

    IEnumerator _PlayerSelectDialog()
    {
        ShowPlayerSelectDialog();
        yield return new WaitForSeconds(2);
        HidePlayerSelectDialog();
    }

    private void ShowPlayerSelectDialog()
    {
        // Toggles rather than sets: if the dialog was already flagged as shown, this call hides
        // it.
        isShowPlayerSelect = !isShowPlayerSelect;
        if (isShowPlayerSelect)
        {
            AudioController.Play("split_whoosh_in", 0.7f, 0f, 0f);
            playerSelectDialog.Play(true);
        }
        else HidePlayerSelectDialog();
    }

    /// <summary>
    /// Slides the dialog out to x = 3000 from its current position, keeping y and z, by rewriting
    /// the tween's endpoints and replaying it forward from the start.
    /// </summary>
    private void HidePlayerSelectDialog(Object sender = null)
    {
        AudioController.Play("split_whoosh_out", 0.7f, 0f, 0f);
        isShowPlayerSelect = false;

        playerSelectDialog.enabled = true;
        // from must be reset to the current position so the slide-out starts where the dialog
        // actually sits.
        playerSelectDialog.from = playerSelectDialog.gameObject.transform.localPosition;
        playerSelectDialog.to = new Vector3(3000, playerSelectDialog.gameObject.transform.localPosition.y, playerSelectDialog.gameObject.transform.localPosition.z);
        playerSelectDialog.ResetToBeginning();
        playerSelectDialog.Play(true);
    }

    /// <summary>
    /// Unblocks SelectGender and Update, then shows the player-select dialog for two seconds.
    /// </summary>
    public void SetAllCharactersLoaded()
    {
        isAllCharactersLoaded = true;
        PlayerSelectDialog();
    }

    public void SelectGender(Object sender)
    {
        SelectGender(((UIButtonMessage)sender).passedValue);

    }
    /// <summary>
    /// Starts a new profile under a placeholder UID, replaces the UID and name with the social
    /// account's when connected, copies the chosen avatar's data in, and passes both avatars to
    /// UnlockCharacter, the chosen one first.
    /// </summary>
    public void SelectGender(string p_gender)
    {
        //return if characters are not resetted in correct position
        if (!isAllCharactersLoaded) return;

        if (exiting > 0) { return; }

        //setup userdata
        UserData.playerProfile = new PlayerProfile(false);
        UserData.playerProfile.SetUID("DefaultUserId");
        UserData.playerProfile.isMe = UserData.playerProfile.isPlayer = true;

        if (UserData.playerProfile.playStyleRecord == null)
            UserData.playerProfile.playStyleRecord = new PlayerPlayingStyleRecording();

        //update uid if login to fb
        if (SocialController.Instance.isConnected)
        {
            UserData.playerProfile.SetUID(SocialController.Instance.currentUser.id);
            UserData.playerProfile.SetName(SocialController.Instance.currentUser.name);
            nameLabel.text = UserData.playerProfile.name;
        }

        Log("New UID: " + UserData.playerProfile.uid);
        // Any value other than "M" takes the female branch.
        if (p_gender == "M")
        {
            UserData.playerProfile.ParseAvatarData(maleAvatar.SaveAvatar());
            UserData.playerProfile.UnlockCharacter(maleAvatar.SaveAvatar(), false);
            UserData.playerProfile.UnlockCharacter(femaleAvatar.SaveAvatar(), false);

            chosenAnimator = maleAvatar.GetComponent<Animator>();
            maleParticles.Emit(30);

            // Offsets the details window horizontally: -300 for male, +300 for female.
            windowOffset.localPosition = Vector3.right * -300;
        }
        else
        {
            UserData.playerProfile.ParseAvatarData(femaleAvatar.SaveAvatar());
            UserData.playerProfile.UnlockCharacter(femaleAvatar.SaveAvatar(), false);
            UserData.playerProfile.UnlockCharacter(maleAvatar.SaveAvatar(), false);

            chosenAnimator = femaleAvatar.GetComponent<Animator>();
            femaleParticles.Emit(30);

            windowOffset.localPosition = Vector3.right * 300;
        }

        detailsWindow.Play(true);
        AudioController.Play("create_avatar", 1f, 0f, 0f);
        AudioController.Play("ui_positive");

        // Random.Range with int arguments excludes the upper bound, so ActionIndex is 0 or 1.
        chosenAnimator.SetInteger("ActionIndex", Random.Range(0, 2));
        chosenAnimator.SetBool("DoAction", true);
        currentAnimator = chosenAnimator;
    
        // DoAction is cleared 0.1 s later, so it acts as a short pulse rather than staying set.
        Invoke("StopCharacterAnimation", 0.1f);

        // Moves key-controller focus to the name button once the details window opens.
        PanelsKeyController.currentUI = nameUIButton;
    }

    private void StopCharacterAnimation()
    {
        if (currentAnimator != null)
        {
            currentAnimator.SetBool("DoAction", false);
        }
    }

    void Update()
    {
        // Nothing runs here, not even controller navigation, until SetAllCharactersLoaded has been
        // called.
        if (!isAllCharactersLoaded) return;

        if (exiting > 0)
        {
            // Counts seconds since ChangeScreen; at 60 fps, 0.001 plus 60 frames of about 0.0167 s
            // gives 1.001, so the next screen loads after about one second.
            exiting += Time.deltaTime;
            if (exiting > 1) { MoveToNextScreen(); }
            return;
        }


        if (inputtingName)
        {
            bool badwordfound = false;
            if (kbd == null)
            {
                // The first opening shows the placeholder, and later ones start from the current
                // label text; returning here means polling begins on the next frame.
                kbd = TouchScreenKeyboard.Open(!openedKeyboard ? "Aplhanumeric only" : nameLabel.text, TouchScreenKeyboardType.ASCIICapable);
                openedKeyboard = true;
                return;
            }
            else
            {
                // While a placeholder is still in the text, it is stripped only once the text
                // grows past the placeholder's length (17 or 10 characters), so the typed
                // characters remain: "Aplhanumeric onlyBob" (20 characters) becomes "Bob".
                if (kbd.text.IndexOf("Aplhanumeric only") > -1)
                {
                    if (kbd.text.Length > 17)
                    {
                        kbd.text = kbd.text.Replace("Aplhanumeric only", string.Empty);
                    }
                }else if (kbd.text.IndexOf("Enter Name") > -1)
                {
                    if (kbd.text.Length > 10)
                    {
                        kbd.text = kbd.text.Replace("Enter Name", string.Empty);
                    }
                }else
                    if (kbd.text.Length > 17) { kbd.text = kbd.text.Substring(0, 17); }

                nameLabel.text = kbd.text;
                // Checked every frame so the label turns red as soon as a filtered word appears.
                badwordfound = BadWordFilter.Contains(nameLabel.text, badWordFilters);

                nameLabel.color = badwordfound ? Color.red : Color.black;

                if (kbd.done)
                {
                    string nameToCheck = kbd.text;

                    //removed non-alphanumeric chars if found.
                    for (int ii = nameToCheck.Length - 1; ii >= 0; ii--)
                    {
                        if (!System.Char.IsLetterOrDigit(nameToCheck[ii]))
                        {
                            nameToCheck = nameToCheck.Remove(ii, 1);
                        }
                    }

                    // A filtered word, or fewer than two letters and digits, closes the keyboard
                    // without accepting the name, and ChangeScreen checks the name again.
                    // nameToCheck is used only for this test: on success the label keeps the raw
                    // keyboard text, symbols included.
                    if (badwordfound || nameToCheck == null || nameToCheck.Length <= 1)
                    {
                        inputtingName = false;
                        kbd = null;
                        return;
                    }
                    else
                    {
                        nameLabel.text = kbd.text;

                        inputtingName = false;
                        nameSelected = true;
                    }
                }
                else if (kbd.wasCanceled)
                {
                    // Cancelling drops the keyboard and ends input; the label keeps the text it
                    // last copied from the keyboard.
                    kbd = null;
                    inputtingName = false;
                    nameSelected = false;
                    return;
                }
            }
        }

        // Not reached on frames where a keyboard was just opened, rejected or cancelled, because
        // those paths return early.
        ProcessControllerKey();
    }
    
    /// <summary>
    /// Creates one button per Country value in enum order until it reaches Sewer, BikiniBottom or
    /// TrailerPark, and chains the buttons left and right for key navigation, with the name button
    /// above and the OK button below each one.
    /// </summary>
    private void PopulateCountries()
    {
        string countryName;
        UIButtonMessage ub;

        ScrollButtonKeyController keyController = null;
        ScrollButtonKeyController leftKeyController = null;

        Country defaultCountry = Country.Australia;
        GameObject defaultCountryItem = null;
         
        for (int i = 0; i < (int)Country.Max; i++)
        {
            if (i == (int)Country.Sewer || i == (int)Country.BikiniBottom || i == (int)Country.TrailerPark) break; //skip the last 3 countries

            // The enum name serves as the object name, the sprite name and the value that key
            // activation passes to CountrySelected.
            countryName = System.Enum.GetName((typeof(Country)), (Country)i);

            ub = Instantiate(countryButtonPrefab).GetComponent<UIButtonMessage>();
            ub.transform.parent = countryGrid.transform;
            // Places button i at i cell widths along x; Reposition below then lays out the grid.
            ub.transform.localPosition = Vector3.right * countryGrid.cellWidth * i;
            ub.transform.localScale = Vector3.one;
            ub.GetComponent<UIDragScrollView>().scrollView = countryPanel;
            ub.name = countryName;
            ub.target = gameObject;
            ub.functionName = "CountrySelected";
            ub.GetComponentInChildren<UISprite>().spriteName = countryName;

            countryGrid.Reposition();
            countryPanel.transform.localPosition = Vector3.zero;
            countryPanel.ResetPosition();

            keyController = ub.gameObject.AddComponent<ScrollButtonKeyController>();
            keyController.dragHorizontal = true;
            keyController.dragPanel = countryPanel;
            keyController.upController = nameUIButton;
            keyController.downController = okUIButton;

            keyController.eventHandler = gameObject;
            // Key activation calls CountrySelected with the country name string, while a click
            // passes the button object and reaches the other overload.
            keyController.activeMethod = ub.functionName;
            keyController.activeParam = countryName;

            // Links each button to the previous one, forming a row linked both ways; the first
            // button has no left neighbour and the last has no right one.
            if (leftKeyController != null)
            {
                leftKeyController.rightController = keyController;
                keyController.leftController = leftKeyController;
            }

            leftKeyController = keyController;

            if (i == (int)defaultCountry)
            {
                defaultCountryItem = ub.gameObject;
            }
        }

        // After the loop leftKeyController holds the last button created, so moving down from the
        // name button or up from OK lands on the rightmost country.
        nameUIButton.downController = leftKeyController;
        okUIButton.upController = leftKeyController;

        countryPanel.RestrictWithinBounds(true);

        //show australia as the default slot
        StartCoroutine(CenterDefaultCountry(defaultCountryItem));
    }

    /// <summary>
    /// Centres the default country after a 0.2 s delay; nothing happens if its button was not
    /// created.
    /// </summary>
    IEnumerator CenterDefaultCountry(GameObject defaultCountryItem)
    {
        yield return new WaitForSeconds(0.2f);

        if (defaultCountryItem != null)
        {
            CenterItemPos(defaultCountryItem);
        }
    }

    /// <summary>
    /// Adds the panel's offset to the item's local position to get the item's x relative to the
    /// panel's parent, then moves the panel by the negative of that x so the item lands at 0. For
    /// an item at 400 with the panel at -100, the panel moves by -300.
    /// </summary>
    void CenterItemPos(GameObject p_item)
    {
        Vector3 abs = p_item.transform.localPosition;
        Vector3 panelPosition = countryPanel.transform.localPosition;

        abs += panelPosition;
        abs.z = 0;
        abs.y = 0;

        countryPanel.MoveRelative(-abs);
        // The bounds restriction can pull the panel back from the computed position when the item
        // is near either end of the row.
        countryPanel.RestrictWithinBounds(true);
    }

    /// <summary>
    /// called when user click a country
    /// </summary>
    /// <param name="sender"></param>
    public void CountrySelected(Object sender)
    {
        if (exiting > 0) { return; }

        // Uses the clicked object's name, which PopulateCountries set to the enum name.
        country = sender.name;
        if (lastPressedCountry != null)
        {
            lastPressedCountry.GetComponentInChildren<UISprite>().color = TennisColors.semiTransparent;
        }
        // The cast throws if sender is not a UIButtonMessage.
        lastPressedCountry = (UIButtonMessage)sender;
        lastPressedCountry.GetComponentInChildren<UISprite>().color = TennisColors.white;
    }

    /// <summary>
    /// called when user use keyboard controller to select key
    /// </summary>
    /// <param name="p_name"></param>
    public void CountrySelected(string p_name)
    {
        if (exiting > 0) { return; }

        country = p_name;
        if (lastPressedCountry != null)
        {
            lastPressedCountry.GetComponentInChildren<UISprite>().color = TennisColors.semiTransparent;
        }
        // The highlighted button comes from the key controller's current focus, not from p_name,
        // so focus must be on a country button when this runs.
        lastPressedCountry = PanelsKeyController.currentUI.gameObject.GetComponent<UIButtonMessage>();
        lastPressedCountry.GetComponentInChildren<UISprite>().color = TennisColors.white;
    }

    public void EnterName(Object sender)
    {
        if (exiting > 0) { return; }

        inputtingName = true;

        // Shows the placeholder when the name has fewer than two characters; otherwise the current
        // name is edited.
        kbd = TouchScreenKeyboard.Open(nameLabel.text.Length < 2 ? "Enter Name" : nameLabel.text, TouchScreenKeyboardType.ASCIICapable);
        openedKeyboard = true;
    }

    public void ShiftPanel(Object sender)
    {
        // Any value other than "Right" scrolls the opposite way.
        if (((UIButtonMessage)sender).passedValue =="Right")
        {
            countryPanel.Scroll(-0.15f);
        }
        else
        {
            countryPanel.Scroll(0.15f);
        }
    }

    public void ChangeScreen(Object sender)
    {
        if (exiting > 0) { return; }

        // Each of three checks reopens the keyboard and aborts: a name under two characters, a
        // filtered word, or the placeholder or an all-space name.
        if (nameLabel.text.Length < 2)
        {
            inputtingName = true;
            kbd = TouchScreenKeyboard.Open("Enter Name", TouchScreenKeyboardType.ASCIICapable);
            nameSelected = false;
            return;
        }
        bool badwordfound = BadWordFilter.Contains(nameLabel.text, badWordFilters);

        nameLabel.color = badwordfound ? Color.red : Color.black;

        if (badwordfound)
        {
            inputtingName = true;
            kbd = TouchScreenKeyboard.Open(nameLabel.text.Length < 2 ? "Enter Name" : nameLabel.text, TouchScreenKeyboardType.ASCIICapable);
            nameSelected = false;
            return;
        }

        if ((nameLabel.text == "Enter Name") || (nameLabel.text.Replace(" ", string.Empty) == string.Empty))
        {
            inputtingName = true;
            kbd = TouchScreenKeyboard.Open(nameLabel.text.Length < 2 ? "Enter Name" : nameLabel.text, TouchScreenKeyboardType.ASCIICapable);
            nameSelected = false;
            return;
        }

        // From here the name is accepted: the window closes and the profile data is written.
        detailsWindow.Play(false);

        if (ES2.Exists("av.dat")) { ES2.Delete("av.dat"); }
        // If selection came through the controller, the control scheme becomes GameController;
        // otherwise it becomes Joystick. The second control slot is always set to None.
        if (PanelsKeyController.IsSelectedByController())
        {
            UserData.controls = ControlScheme.GameController;
        }
        else
        {
            UserData.controls = ControlScheme.Joystick;
        }
        UserData.controls2 = ControlScheme.None;

        // Any positive value starts the exit countdown in Update and blocks further input to the
        // guarded handlers.
        exiting = 0.001f;
        nameSelected = false;

        UserData.playerProfile.SetName(nameLabel.text);

        // Passes the country chosen earlier, or the default if none was picked.
        UserData.playerProfile.ParseCountry(country, true);
        UserData.playerProfile.avatarDataChanged = true;
        UserData.playerProfile.attributeDataChanged = true;

        UserData.playerProfile.WriteMiscData();
        UserData.playerProfile.WriteAvatarData(UserData.playerProfile.avatarData);
        UserData.playerProfile.WriteAssignAttributeData(UserData.playerProfile.stats.assign.SaveAttributes());

        //update to server which profile index is to be used
        StorageControl.Instance.SaveProfileIndex(1L);
        if (SocialController.Instance.isConnected)
        {
            UserData.playerProfile.SendInitProfile();
        }

        //take snapshot of avatar for fb profile
        if (UserData.playerProfile.gender == maleAvatar.gender)
        {
            // Captures the head of whichever avatar matches the profile's gender and stores it as
            // the profile icon.
            Texture2D tex;
            maleAvatar.AddHeadCamera().TakeScreenshot(out tex);
            UserData.playerProfile.icon = tex;
        }
        else
        {
            Texture2D tex;
            femaleAvatar.AddHeadCamera().TakeScreenshot(out tex);
            UserData.playerProfile.icon = tex;
        }
        UserData.playerProfile.iconChanged = true;
        UserData.playerProfile.WriteIconData();//write icon, to be reuse again
        UserData.playerProfile.ReadIconData(); //read it again to make sure its intact since later time icon is sent through network
    }

    /// <summary>
    /// Shows the loading transition if a navigation menu exists. It then loads the avatar editor if
    /// the tutorial is finished; otherwise it sets up a first tutorial match and loads that scene.
    /// </summary>
    private void MoveToNextScreen()
    {
        if (NavigationMenu.current != null)
        {
            NavigationMenu.current.ShowTransitionScreenLoading(true);
        }

        if (UserData.isFinishedTutorial)
        {
            AvatarCreator.startInProshop = false;
            Application.LoadLevel("AvatarEditor");
        }
        else
        {
            UserData.matchInfo.matchType = MatchType.Tutorial;
            UserData.matchInfo.stadiumType = StadiumType.SanjayAndCraig;
            UserData.matchInfo.courtType = CourtType.None;
            UserData.matchInfo.firstTutorial = true;
            Application.LoadLevel("PlayTutorial");
        }
    }

    /// <summary>
    /// Does nothing with its argument, so calls such as the UID message produce no output.
    /// </summary>
    private void Log(string p_data)
    {
    }
    #region NEW UI KEY CONTROLLER

    /// <summary>
    /// currentButton gets the initial focus in Start; nameUIButton and okUIButton are the up and
    /// down neighbours of every country button.
    /// </summary>
    [SerializeField]
    private BaseUIKeyController currentButton;
    [SerializeField]
    private BaseUIKeyController nameUIButton;
    [SerializeField]
    private BaseUIKeyController okUIButton;

    /// <summary>
    /// Hands this frame's key and controller input to the shared PanelsKeyController.
    /// </summary>
    void ProcessControllerKey()
    {
        PanelsKeyController.UpdateUIAction();
    }
    #endregion
}
