/*
 * Turns the finished match into rewards and a results display. On start, SetWinData applies the
 * outcome to the saved user data: coins, XP, win and loss counters, tournament state and ranks,
 * and character unlocks. OnStart then fills the labels and poses the avatar, and UpdateScreen
 * plays a timed sequence of score slam, coin count-up and XP bar fill, each step held back by the
 * delayEffect countdown. Every SwitchScreen call either opens the next pending dialog (level-up,
 * character unlock, item unlock) or, once they are done, changes to a screen chosen by tutorial
 * state and match type. OnScreenExit saves the data and, for tournament wins, loads the tournament
 * or world map scene itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResultsScreen : ScreenBase
{
    /// <summary>
    /// Seconds that OnFinishTweenScoreDialog caps delayEffect to, so the animated sequence starts
    /// at most one second after the score dialog's tween ends.
    /// </summary>
    private const float FINISH_DELAY = 1f;

    [SerializeField]
    private Color winColour;

    [SerializeField]
    private Color loseColour;

    [SerializeField]
    private UISprite panelBack;

    [SerializeField]
    private UISprite panelTitle;

    [SerializeField]
    private UILabel yourScore;

    [SerializeField]
    private UILabel opponentScore;

    [SerializeField]
    private UILabel winningShots;

    [SerializeField]
    private UILabel faults;

    [SerializeField]
    private UILabel doubleFaults;

    [SerializeField]
    private UILabel specials;

    [SerializeField]
    private UILabel rank;

    [SerializeField]
    private UILabel money;

    [SerializeField]
    private UISprite xp;

    /// <summary>
    /// Set only by LoadAvatar, which returns early without setting it when the profile has no
    /// avatar data; SetTrophyAnim, StopCharacterAnimation and the character sound methods all
    /// dereference it.
    /// </summary>
    private Avatar avatar;

    [SerializeField]
    private GameObject trophyContainer;

    /// <summary>
    /// Indexed by the integer value of currentTournament, so the array order must follow the
    /// Tournaments enum.
    /// </summary>
    [SerializeField]
    private Trophy[] trophies;

    private bool animSet;

    /// <summary>
    /// Coins for this match, chosen by SetWinData from the match type and result, added to
    /// UserData.MONEY and used as the target of the coin count-up.
    /// </summary>
    private int earnMoney;

    /// <summary>
    /// Placing in the current tournament after a tournament win; it keeps its default of 0 for
    /// every other match, so trophy and unlock checks on it apply only to tournament wins.
    /// </summary>
    private int newLocalRank;

    /// <summary>
    /// Current tournament from tournament progression
    /// </summary>
    private Tournaments currentTournament;

    [SerializeField]
    private GameObject cheatLevelUpButton;

    private bool isLevelUp;
    private bool isWinChampion;
    private bool isUnlockCharacter;
    /// <summary>
    /// Gender.None means the current tournament has no character to unlock.
    /// </summary>
    private Gender unlockCharacterGender = Gender.None;

    [SerializeField]
    private GameObject endGameDialog;

    [SerializeField]
    private StatsAssignPanel statsAssignPanel;

    private PlayerAttributes stats;

    [SerializeField]
    private ItemUnlockDialog itemUnlockDialog;

    /// <summary>
    /// Each flag is set when its dialog step is taken, so the following SwitchScreen call moves on
    /// to the next step instead of repeating it.
    /// </summary>
    private bool leveUpDialogShowed;
    private bool characterUnlockDialogShowed;
    private bool itemUnlockDialogShowed;

    /// <summary>
    /// Copied from UserData and cleared there in OnStart, so it affects only this one results
    /// screen.
    /// </summary>
    private bool isJustFinishedTutorial;
    /// <summary>
    /// True when the tournament state is already 9 on entry; SetWinData then leaves the state alone
    /// and pays the state minus 3 prize, and SetTrophyAnim shows no trophy.
    /// </summary>
    private bool isPlayerAlreadyFirstRank;

    [SerializeField]
    private GameObject shopButton;
    [SerializeField]
    private GameObject lockerButton;

    [SerializeField]
    private BaseUIKeyController ui_settingButton;
    [SerializeField]
    private BaseUIKeyController ui_nextButton;
    [SerializeField]
    private BaseUIKeyController ui_shareFBButton;
    [SerializeField]
    private BaseUIKeyController ui_resetButton;

    /// <summary>
    /// Phase flags for UpdateScreen; isFillFullExp adds one full sweep of the bar before the real
    /// target when the player levelled up.
    /// </summary>
    private bool isCounterCoin;
    private bool isCounterExp;
    private bool isFillFullExp;
    /// <summary>
    /// Kept as a float so the eased count can advance by fractions of a coin between frames.
    /// </summary>
    private float currentCoin;
    private int targetCoin;
    /// <summary>
    /// Fractions of the current level's XP span, from 0 to 1, matching the sprite's fillAmount.
    /// </summary>
    private float currentExp;
    private float targetExp;
    /// <summary>
    /// The score labels start at five times their authored scale and shrink back over
    /// timerTextScale seconds, with timeTextScale as the elapsed time.
    /// </summary>
    private float currentTextScale;
    private float targetTextScale;
    private float timeTextScale;
    private float timerTextScale;
    /// <summary>
    /// Looping gauge sound, started when the coin count ends and faded out when the XP fill ends or
    /// a dialog opens.
    /// </summary>
    private AudioObject fillXPSound;
    /// <summary>
    /// Choose the share button's label and the story OnClickShareFacebook posts; all are cleared
    /// after one share.
    /// </summary>
    private bool shareWinMatch;
    private bool shareWinTournament;
    private bool shareReachLevel;
    /// <summary>
    /// Countdown in seconds that pauses UpdateScreen's sequence; it starts at 99 so nothing
    /// animates until OnFinishTweenScoreDialog lowers it, and later phases set short pauses between
    /// steps.
    /// </summary>
    private float delayEffect = 99f;
    private bool isSlamResult = true;

    protected override void OnStart()
    {
        // Read and then cleared, so a later results screen doesn't repeat the post-tutorial
        // routing.
        isJustFinishedTutorial = UserData.isJustFinishedTutorial;
        UserData.isJustFinishedTutorial = false;

        // Points the navigation menu's shared share button at this screen's GameObject, so its
        // clicks reach OnClickShareFacebook here.
        UIButtonMessage shareFaceBookButton = NavigationMenu.current.btnShareFacebook.GetComponent<UIButtonMessage>();
        if (shareFaceBookButton != null)
        {
            shareFaceBookButton.target = gameObject;
            shareFaceBookButton.GetComponent<ButtonKeyController>().GetEventFromUIButtonMessage(null);
        }

        if (UserData.matchInfo.DidPlayerWin())
        {
            DataManager.AddWinMatchLife();
        }

        currentTournament = UserData.tournamentProgression.currentTournament;
        // Read before SetWinData runs, because that method can advance or wrap
        // currentTournamentState.
        isPlayerAlreadyFirstRank = UserData.tournamentProgression.currentTournamentState == 9;

        if (UserData.matchInfo.DidPlayerWin())
        {
            panelBack.color = winColour;
            panelTitle.spriteName = "PostGameWin";
            AudioController.PlayMusic("result_match_win_lp");
        }
        else
        {
            panelBack.color = loseColour;
            yourScore.color = TennisColors.red;
            panelTitle.spriteName = "PostGameLose";
            AudioController.PlayMusic("result_match_lose_lp");
        }

        // Must run before the coin and XP setup below, because it fills earnMoney and isLevelUp
        // and updates the profile's level and exp.
        SetWinData();

        yourScore.text = UserData.matchInfo.playerScore.ToString();
        opponentScore.text = UserData.matchInfo.opponentScore.ToString();
        winningShots.text = UserData.matchInfo.winningShots.ToString();
        faults.text = UserData.matchInfo.faults.ToString();
        doubleFaults.text = UserData.matchInfo.doubleFaults.ToString();
        specials.text = UserData.matchInfo.specials.ToString();

        // Tournaments show the overall highest rank; every other match type shows the player's
        // level in the same label.
        if (UserData.matchInfo.matchType == MatchType.Tournament)
        {
            rank.text = UserData.tournamentProgression.highestRank.ToString();
        }
        else
        {
            rank.text = UserData.playerProfile.level.ToString();
        }

        // The label counts up from 0 to earnMoney in UpdateScreen.
        money.text = "0";
        currentCoin = 0;
        targetCoin = earnMoney;
        isCounterCoin = true;

        // The scores start at five times their scale and fully transparent, then UpdateScreen
        // shrinks and fades them in over 0.1 s.
        targetTextScale = yourScore.transform.localScale.x;
        currentTextScale = targetTextScale * 5f;
        Vector3 startScale = new Vector3(currentTextScale, currentTextScale, currentTextScale);
        yourScore.transform.localScale = startScale;
        opponentScore.transform.localScale = startScale;
        yourScore.alpha = 0f;
        opponentScore.alpha = 0f;
        timeTextScale = 0f;
        timerTextScale = 0.1f;
        isSlamResult = true;

        // Position within the current level, read after the XP gain. Level 1 starts at 0 XP. For
        // example, if LevelToXp gives 100 for this level and 200 for the next, exp 150 gives (150
        // − 100) / (200 − 100) = 0.5.
        float levelBegin = UserData.playerProfile.level != 1 ? LevelHelpers.LevelToXp(UserData.playerProfile.level) : 0.0f;
        float levelEnd = LevelHelpers.LevelToXp(UserData.playerProfile.level + 1);

        xp.fillAmount = 0;
        currentExp = 0;
        targetExp = (UserData.playerProfile.exp - levelBegin) / (levelEnd - levelBegin);
        isCounterExp = true;
        // After a level-up the bar sweeps to full once before filling to the new level's fraction.
        isFillFullExp = isLevelUp;

        LoadAvatar();
        // Needs the avatar that LoadAvatar has just created.
        SetTrophyAnim();

        // Tournament results also send the rank, which SetWinData may have just improved.
        if (SocialController.Instance.isConnected)
        {
            if (UserData.matchInfo.matchType == MatchType.Tournament)
            {
                UserData.playerProfile.SendExpRankAndPlayStyle();
            }
            else
            {
                UserData.playerProfile.SendExpAndPlayStyle();
            }
        }

        AudioController.Play("ui_customize_whoosh");

        if (SocialController.Instance.isConnected)
        {
            // Only one label is offered; a PvP match win takes precedence over a tournament win.
            if (shareWinMatch)
            {
                NavigationMenu.current.ShowShareFacebookButton("Won a PvP Match");
            }
            else if (shareWinTournament)
            {
                NavigationMenu.current.ShowShareFacebookButton("Won tournament");
            }
        }

        // Gives the next button the initial key or controller focus on this panel.
        PanelsKeyController.ActivePanel("ResultScreen", ui_nextButton);
    }

    /// <summary>
    /// Runs once per results screen and mutates saved data, so running it again would grant the
    /// rewards again. For a win it picks XP and coins by match type and updates win counters; for
    /// tournaments it also sets the local rank, best and highest ranks, character unlocks and the
    /// next state. A loss sets XP and coins for the loss and counts it. Then the coins and XP are
    /// granted, and isLevelUp records whether the level rose.
    /// </summary>
    private void SetWinData()
    {
        int xpGain;

        if (UserData.matchInfo.DidPlayerWin())
        {
            // Won
            xpGain = LevelHelpers.ExpGain(UserData.playerProfile.level, UserData.opponentProfile.level, true, false);

            // Tutorial replays above level 1 give 20% of the XP, truncated; for example 47 becomes
            // 9.
            if (UserData.matchInfo.matchType == MatchType.Tutorial && UserData.playerProfile.level > 1)
            {
                xpGain = (int)(xpGain * 0.2f);
            }

            if (UserData.matchInfo.matchType == MatchType.FriendVS)
            {
                // Five coins per opponent level, with the opponent's level capped at the player's
                // level plus 5. Player 10 against opponent 20 earns (10 + 5) × 5 = 75; against
                // opponent 12 it earns 60.
                if (UserData.opponentProfile.level > UserData.playerProfile.level + 5)
                {
                    earnMoney = (UserData.playerProfile.level + 5) * 5;
                }
                else
                {
                    earnMoney = UserData.opponentProfile.level * 5;
                }

                // Every exhibition win is counted in the total, but only wins against a real
                // player count in exhibitionWins and offer the share button.
                UserData.playerProfile.winsLosses.totalExhibitionWins++;
                if (UserData.opponentProfile.isPlayer)
                {
                    UserData.playerProfile.winsLosses.exhibitionWins++;
                    shareWinMatch = true;
                }
            }
            else if (UserData.matchInfo.matchType == MatchType.TwoPlayers)
            {
                // Two coins per opponent level, and 20% of the XP for beating an opponent of the
                // player's own level, whatever the real opponent's level.
                earnMoney = UserData.opponentProfile.level * 2;
                xpGain = (int)(LevelHelpers.ExpGain(UserData.playerProfile.level, UserData.playerProfile.level, true, false) * 0.2f);
            }
            else if (UserData.matchInfo.matchType == MatchType.Tutorial)
            {
                // A level 1 player earns five coins per opponent level; higher levels earn one.
                if (UserData.playerProfile.level < 2)
                {
                    earnMoney = UserData.opponentProfile.level * 5;
                }
                else
                {
                    earnMoney = UserData.opponentProfile.level * 1;
                }
            }
            else if (UserData.matchInfo.matchType == MatchType.Tournament)
            {
                // Prize slot is the state plus 1 for a normal win; when the state is already 9 it
                // uses 9 − 3 = 6 instead.
                if (isPlayerAlreadyFirstRank)
                {
                    earnMoney = TournamentProgression.tournaments[(int)currentTournament].GetPrizeMoney(true, UserData.tournamentProgression.currentTournamentState - 3);
                }
                else
                {
                    earnMoney = TournamentProgression.tournaments[(int)currentTournament].GetPrizeMoney(true, UserData.tournamentProgression.currentTournamentState + 1);
                }

                UserData.playerProfile.winsLosses.totalTournamentWins++;
                if (UserData.opponentProfile.isPlayer)
                {
                    UserData.playerProfile.winsLosses.tournamentWins++;
                }

                // State 0 gives rank 9 and state 6 gives rank 3; state 8 gives 1, and the clamp
                // holds state 9 at 1 too.
                newLocalRank = 9 - UserData.tournamentProgression.currentTournamentState;
                if (newLocalRank < 1)
                {
                    newLocalRank = 1;
                }

                // Lower ranks are better, so the best rank only ever moves down.
                if (UserData.tournamentProgression.bestRank[(int)currentTournament] > newLocalRank)
                {
                    UserData.tournamentProgression.bestRank[(int)currentTournament] = newLocalRank;
                }

                // A character unlocks only when this tournament has one and the profile lacks that
                // gender; the unlock is written to the profile immediately.
                if (newLocalRank == 1)
                {
                    isWinChampion = true;
                    unlockCharacterGender = UserData.tournamentProgression.GetCurrentTournamentUnlockCharacter();
                    if (unlockCharacterGender != Gender.None && !UserData.playerProfile.HasCharacterGender(unlockCharacterGender))
                    {
                        isUnlockCharacter = true;
                        UserData.playerProfile.UnlockCharacterByGender(unlockCharacterGender, true);
                    }
                }

                // Progression is frozen when the state was already 9 on entry.
                if (!isPlayerAlreadyFirstRank)
                {
                    if (UserData.tournamentProgression.highestTournament == UserData.tournamentProgression.currentTournament)
                    {
                        // Incremented after newLocalRank was taken from the old state, so a win at
                        // state 8 gives local rank 1 and then reaches 9, which wraps below.
                        UserData.tournamentProgression.currentTournamentState++;

                        // Overall rank counts down through tournaments in steps of ten. Highest
                        // tournament 2 with a new state of 4 gives (10 − 2) × 10 − 4 = 76, and
                        // highestRank only ever decreases.
                        int rank = (10 - (int)UserData.tournamentProgression.highestTournament) * 10 - UserData.tournamentProgression.currentTournamentState;
                        if (rank < 1)
                        {
                            rank = 1;
                        }
                        if (UserData.tournamentProgression.highestRank > rank)
                        {
                            UserData.tournamentProgression.highestRank = rank;
                        }

                        // Reaching state 9 completes the tournament; −1 is what OnScreenExit
                        // checks to move on to the next tournament. Only the furthest tournament
                        // offers a share.
                        if (UserData.tournamentProgression.currentTournamentState >= 9)
                        {
                            // finish
                            UserData.tournamentProgression.currentTournamentState = -1; // start back
                            shareWinTournament = true;
                        }
                    }
                    else
                    {
                        // Replaying an earlier tournament advances and wraps the state the same
                        // way but leaves the overall rank and the share flag alone.
                        UserData.tournamentProgression.currentTournamentState++;
                        if (UserData.tournamentProgression.currentTournamentState >= 9)
                        {
                            // finish
                            UserData.tournamentProgression.currentTournamentState = -1; // start back
                        }
                    }
                }
            }

            // Adds onto any XP already stored in matchInfo.xpGained, whereas the loss branch
            // overwrites it.
            UserData.matchInfo.xpGained += xpGain;
        }
        else
        {
            //Lost
            UserData.matchInfo.xpGained = LevelHelpers.ExpGain(UserData.playerProfile.level, UserData.opponentProfile.level, false, UserData.matchInfo.forfeit);

            // Losses pay half the win rate, truncated: opponent level 7 gives (int)17.5 = 17.
            if (UserData.matchInfo.matchType == MatchType.FriendVS)
            {
                if (UserData.opponentProfile.level > UserData.playerProfile.level + 5)
                {
                    earnMoney = (int)((UserData.playerProfile.level + 5) * 2.5f);
                }
                else
                {
                    earnMoney = (int)(UserData.opponentProfile.level * 2.5f);
                }

                UserData.playerProfile.winsLosses.totalExhibitionLosses++;
                if (UserData.opponentProfile.isPlayer)
                {
                    UserData.playerProfile.winsLosses.exhibitionLosses++;
                }
            }
            else if (UserData.matchInfo.matchType == MatchType.Tutorial)
            {
                // Tutorial losses pay one coin per opponent level; TwoPlayers losses take no
                // branch, so earnMoney stays 0.
                earnMoney = UserData.opponentProfile.level;
            }
            else if (UserData.matchInfo.matchType == MatchType.Tournament)
            {
                // The loss prize uses the state plus 1, and the state is not advanced.
                earnMoney = TournamentProgression.tournaments[(int)currentTournament].GetPrizeMoney(false, UserData.tournamentProgression.currentTournamentState + 1);

                UserData.playerProfile.winsLosses.totalTournamentLosses++;
                if (UserData.opponentProfile.isPlayer)
                {
                    UserData.playerProfile.winsLosses.tournamentLosses++;
                }
            }
        }

        //check level up
        UserData.MONEY += earnMoney;

        // isLevelUp drives the extra XP sweep in OnStart and the first dialog step in
        // SwitchScreen.
        int levelBefore = UserData.playerProfile.level;
        UserData.playerProfile.GainExperience(UserData.matchInfo.xpGained);
        int levelAfter = UserData.playerProfile.level;
        isLevelUp = levelAfter > levelBefore;

        // update money label
        NavigationMenu nav = (NavigationMenu)FindObjectOfType(typeof(NavigationMenu));
        nav.MoneyChanged();
    }

    /// <summary>
    /// Hides the ball and racket renderers (both must exist in the scene) and sets the avatar's
    /// ActionIndex: 4 with a trophy in hand for a tournament win at local rank 1 or 2 when
    /// progression was not frozen, 0 for any other win, and −1 with a sad face for a loss. The
    /// matching voice line plays by the avatar's gender, and 0.35 s later StopCharacterAnimation
    /// resets the index.
    /// </summary>
    private void SetTrophyAnim()
    {
        GameObject.Find("BallRenderers").SetActive(false);
        GameObject.Find("RacketRenderers").SetActive(false);

        Animator animControl = avatar.GetComponent<Animator>();
        if (UserData.matchInfo.DidPlayerWin())
        {
            if (!isPlayerAlreadyFirstRank && UserData.matchInfo.matchType == MatchType.Tournament && newLocalRank < 3)
            {
                // Trophy.
                PlaySoundCharacterWinTrophy();

                // The trophy model is picked by tournament, then textured for rank 1 or 2 (gold or
                // silver).
                trophies[(int)currentTournament].gameObject.SetActive(true);
                trophies[(int)currentTournament].SetTextures(newLocalRank);

                Transform handBone = avatar.FindHandTrophyBone();

                trophyContainer.SetActive(true);
                // Parenting to the hand bone makes the trophy follow the animation; localPosition
                // zero puts it at the bone's origin.
                trophyContainer.transform.parent = handBone;
                trophyContainer.transform.localPosition = Vector3.zero;

                // Each model's hand bone needs its own offset: male and female models rotate 70°
                // about X, the listed character models get a moved position, a different rotation
                // and a scale of 20, and any other gender rotates 90° about Z.
                switch (UserData.playerProfile.gender)
                {
                    case Gender.Male:
                    case Gender.Female:
                        trophyContainer.transform.localRotation = Quaternion.Euler(new Vector3(70, 0, 0));
                        break;
                    case Gender.NickSpongebob:
                    case Gender.NickPatrick:
                    case Gender.NickKrabs:
                    case Gender.NickLeonardo:
                    case Gender.NickRaphael:
                    case Gender.NickDonatello:
                    case Gender.NickMichaelangelo:
                    case Gender.NickSanjay:
                    case Gender.NickMegan:
                    case Gender.NickHector:
                    case Gender.NickSandy:
                        trophyContainer.transform.localPosition = new Vector3(0, 3f, -1.5f);
                        trophyContainer.transform.localRotation = Quaternion.Euler(new Vector3(60, -90f, 5f));
                        trophyContainer.transform.localScale = Vector3.one * 20;
                        break;
                    default:
                        trophyContainer.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
                        break;
                }

                animControl.SetInteger("ActionIndex", 4);
            }
            else
            {
                // Win
                PlaySoundCharacterWin();
                animControl.SetInteger("ActionIndex", 0);
            }
        }
        else
        {
            // Lose
            PlaySoundCharacterLose();

            animControl.SetInteger("ActionIndex", -1);
            avatar.ChangeExpression(Expression.Sad);
        }

        animSet = true;

        // Invoke looks the method up by name, so renaming StopCharacterAnimation breaks this call
        // silently.
        Invoke("StopCharacterAnimation", 0.35f);
    }

    /// <summary>
    /// Sets ActionIndex back to −10, the same resting value LoadAvatar starts with.
    /// </summary>
    private void StopCharacterAnimation()
    {
        avatar.GetComponent<Animator>().SetInteger("ActionIndex", -10);
    }

    /// <summary>
    /// Returns with avatar unset when there is no avatar data. Otherwise it creates the
    /// results-screen avatar for the saved gender, places and scales it, loads its appearance and
    /// puts its Animator into result mode. The profile's stats are copied into the avatar's
    /// attributes and recalculated by ref; the level-up dialog edits these, and OnScreenExit
    /// compares them against the profile.
    /// </summary>
    private void LoadAvatar()
    {
        AvatarData avatarData = UserData.playerProfile.avatarData;
        if (avatarData == null || avatarData.data == null || avatarData.data.Length == 0)
        {
            return;
        }
        avatar = AvatarLoader.CreateAvatarPrefab_Result(avatarData.gender);

        avatar.transform.position = new Vector3(-0.15f, 0, 0);
        avatar.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);

        avatar.LoadAvatar(avatarData);
        avatar.GetComponent<Animator>().SetInteger("ActionIndex", -10);
        avatar.GetComponent<Animator>().SetBool("AnimationResult", true);
        avatar.GetComponent<Animator>().SetTrigger("AnimationResultTrigger");

        stats = avatar.attributes;
        stats.CopyFrom(UserData.playerProfile.stats);
        avatar.CalculateStats(ref stats);
    }

    /// <summary>
    /// Only ever lowers delayEffect: if it is already at or below one second, as during a short
    /// pause between phases, the call does nothing.
    /// </summary>
    public void OnFinishTweenScoreDialog(Object sender)
    {
        if (delayEffect <= FINISH_DELAY)
        {
            return;
        }

        delayEffect = FINISH_DELAY;
    }

    /// <summary>
    /// Runs every frame. Escape takes the same path as SwitchScreen and Menu opens the options
    /// window. While delayEffect is positive the method returns early, which also skips
    /// PanelsKeyController.UpdateUIAction for those frames. Otherwise it advances the first
    /// unfinished phase of slam, coin count and XP fill.
    /// </summary>
    protected override void UpdateScreen()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SwitchScreen(null);
        }
        else if (Input.GetKeyDown(KeyCode.Menu))
        {
            NavigationMenu.current.ShowOptionsWindow();
        }

        if (delayEffect > 0)
        {
            delayEffect -= Time.deltaTime;
            return;
        }

        if (isSlamResult)
        {
            // The whoosh plays only on the first frame of the slam, while no time has accumulated.
            if (timeTextScale == 0)
            {
                AudioController.Play("ui_customize_whoosh");
            }

            timeTextScale += Time.deltaTime;
            if (timeTextScale >= timerTextScale)
            {
                timeTextScale = timerTextScale;
                // Once the slam completes, a 0.2 s pause comes before the coin count.
                delayEffect = 0.2f;
                isSlamResult = false;
                AudioController.Play("powershot_lightning_strike", 2f);
            }

            // Linear interpolation from five times the scale to the scale; at t = 0.5 the scale is
            // 5s + (s − 5s) × 0.5 = 3s, with alpha 0.5.
            float t = timeTextScale / timerTextScale;
            float newTextScale = currentTextScale + (targetTextScale - currentTextScale) * t;
            Vector3 newScale = new Vector3(newTextScale, newTextScale, newTextScale);
            yourScore.transform.localScale = newScale;
            opponentScore.transform.localScale = newScale;

            yourScore.alpha = t;
            opponentScore.alpha = t;
        }
        else if (isCounterCoin)
        {
            // Played on every frame of the count.
            AudioController.Play("ui_buy");

            // Moves 10% of the remaining gap per frame, so the speed depends on frame rate. For a
            // target of 100 it goes 10, 19, 27.1 and so on, and it snaps to the target within 0.1.
            float speed = (targetCoin - currentCoin) * 0.1f;
            currentCoin += speed;
            if (currentCoin >= targetCoin - 0.1f)
            {
                currentCoin = targetCoin;
                isCounterCoin = false;
                // A 0.1 s pause, then the XP gauge loop starts fading in.
                delayEffect = 0.1f;

                fillXPSound = AudioController.Play("tennis_results_xpgauge_lp");
                fillXPSound.FadeIn(0.1f);
            }
            money.text = string.Empty + (int)currentCoin;
        }
        else if (isCounterExp)
        {
            if (isFillFullExp)
            {
                // Adds 0.03 per frame, so the full sweep takes about 34 frames before resetting to
                // 0 and filling to the target.
                currentExp += 0.03f;
                if (currentExp >= 1.0f)
                {
                    currentExp = 0.0f;
                    isFillFullExp = false;
                }
            }
            else
            {
                currentExp += 0.03f;
                if (currentExp >= targetExp)
                {
                    currentExp = targetExp;
                    isCounterExp = false;

                    fillXPSound.FadeOut(0.5f);
                    fillXPSound.stopAfterFadeOut = true;
                }
            }
            xp.fillAmount = currentExp;
        }

        PanelsKeyController.UpdateUIAction();
    }

    /// <summary>
    /// Each call takes at most one step. Level-up comes first when the level rose. Character unlock
    /// comes next when there was no level-up, the level-up dialog has been shown, or a character
    /// was unlocked. Item unlock comes only after a level-up, once no character is pending or its
    /// dialog has been shown, or when a new tournament unlocks. After that it routes to a screen by
    /// tutorial state and match type; a match type not listed here changes no screen.
    /// </summary>
    public void SwitchScreen(Object sender)
    {
        if (!leveUpDialogShowed && isLevelUp)
        {
            ShowLevelUpDialog();
        }
        else if (!characterUnlockDialogShowed && (!isLevelUp || leveUpDialogShowed || isUnlockCharacter))
        {
            ShowCharacterUnlockDialog();
        }
        else if (!itemUnlockDialogShowed && (!isUnlockCharacter || characterUnlockDialogShowed || IsUnlockNewTournament()) && isLevelUp)
        {
            ShowItemUnlockDialog();
        }
        else if (isJustFinishedTutorial)
        {
            // The first exit after the tutorial goes to the world map once; later post-tutorial
            // exits go to the avatar editor.
            if (StorageControl.Instance.firstTimeAfterTutorial)
            {
                StorageControl.Instance.firstTimeAfterTutorial = false;
                ChangeScreen("WorldMap");
            }
            else
            {
                ChangeScreen("AvatarEditor");
            }
        }
        else if (UserData.matchInfo.matchType == MatchType.Tournament)
        {
            ChangeScreen("TournamentScreen");
        }
        else if (UserData.matchInfo.matchType == MatchType.FriendVS)
        {
            ChangeScreen("LeaderboardScreen");
        }
        else if (UserData.matchInfo.matchType == MatchType.TwoPlayers)
        {
            ChangeScreen("ExhibitionScreen");
        }
    }

    public void BackScreen(Object sender)
    {
        SwitchScreen(sender);
    }

    /// <summary>
    /// Saves after bumping the profile index. If the level-up dialog changed the assigned
    /// attributes, it writes them to the profile, bumps the index again and sends them when
    /// connected. Tournament wins then load the next scene directly instead of calling
    /// base.OnScreenExit, and matchInfo is cleared only on the other path.
    /// </summary>
    public override void OnScreenExit()
    {
        StorageControl.Instance.IncreaseProfileIndex();

        DataManager.SaveUserData();

        //Check if need to update attribute stat
        if (UserData.playerProfile.attributeDataChanged
            && stats.assign != null
            && stats.assign.isDifferent(UserData.playerProfile.stats.assign))
        {
            UserData.playerProfile.WriteAssignAttributeData(stats.assign.SaveAttributes());

            StorageControl.Instance.IncreaseProfileIndex();

            if (SocialController.Instance.isConnected)
            {
                UserData.playerProfile.SendAvatarPurchaseAttribute(false, false, true);
            }
        }
        UserData.playerProfile.attributeDataChanged = false;

        // Uses UserData.lastMatchResults rather than DidPlayerWin to choose the path.
        if (UserData.lastMatchResults == MatchResults.Win && UserData.matchInfo.matchType == MatchType.Tournament)
        {
            // A state of −1 (or 9 or more) means the tournament was completed, so
            // currentTournament moves to the next value in the enum.
            if (UserData.tournamentProgression.currentTournamentState <= -1 || UserData.tournamentProgression.currentTournamentState >= 9)
            {
                // Player won tournament!
                UserData.tournamentProgression.currentTournament = (Tournaments)((int)UserData.tournamentProgression.currentTournament + 1);
                nextScreenName = "WorldMap";

                Application.LoadLevel(nextScreenName);
            }
            else
            {
                // Back to Tournament Screen
                nextScreenName = "TournamentScreen";
                Application.LoadLevel(nextScreenName);
            }
        }
        else
        {
            UserData.lastMatchResults = MatchResults.NotPlayed;
            UserData.matchInfo.Clear();
            base.OnScreenExit();
        }
    }

    /// <summary>
    /// Sets which control the settings, next and share buttons move to when navigating up; null
    /// removes that link.
    /// </summary>
    private void SetKeyUpController(BaseUIKeyController p_upUI)
    {
        ui_settingButton.upController = p_upUI;
        ui_nextButton.upController = p_upUI;
        ui_shareFBButton.upController = p_upUI;
    }

    /// <summary>
    /// Stops both counters and fades out the gauge sound, so the bars freeze where they are. It
    /// slides the end-game panel away by playing its tween in reverse, then slides in the stats
    /// panel after 0.25 s with the attributes built by LoadAvatar. Those attributes are edited
    /// there and then compared in OnScreenExit.
    /// </summary>
    private void ShowLevelUpDialog()
    {
        isCounterExp = false;
        isCounterCoin = false;

        if (fillXPSound != null)
        {
            fillXPSound.FadeOut(0.25f);
            fillXPSound.stopAfterFadeOut = true;
        }

        leveUpDialogShowed = true;

        TweenPosition endGameTween = endGameDialog.GetComponent<TweenPosition>();
        TweenPosition statsTween = statsAssignPanel.GetComponent<TweenPosition>();

        endGameTween.delay = 0f;
        endGameTween.Play(false);

        statsAssignPanel.gameObject.SetActive(true);
        statsTween.delay = 0.25f;
        statsTween.duration = 0.25f;
        statsTween.Play(true);
        statsAssignPanel.Init();
        statsAssignPanel.SetStats(stats.assign, stats.gear);
        statsAssignPanel.DelayInitEffect(0.6f);

        AudioController.Play("tennis_results_levelup");
        NavigationMenu.current.HideShareFacebookButton();

        if (SocialController.Instance.isConnected && shareReachLevel)
        {
            NavigationMenu.current.ShowShareFacebookButton("Reach new level");
        }

        // Moving up from the bottom buttons now reaches the stats panel's reset button.
        SetKeyUpController(ui_resetButton);
    }

    /// <summary>
    /// The flag is set before the early exits, so the recursive SwitchScreen call moves past this
    /// step instead of reopening it. A newly unlocked tournament takes priority over items. With no
    /// item for the current level and gender, it skips straight to the next step.
    /// </summary>
    private void ShowItemUnlockDialog()
    {
        isCounterExp = false;
        isCounterCoin = false;

        if (fillXPSound != null)
        {
            fillXPSound.FadeOut(0.25f);
            fillXPSound.stopAfterFadeOut = true;
            fillXPSound = null;
        }

        itemUnlockDialogShowed = true;

        TweenPosition endGameTween = endGameDialog.GetComponent<TweenPosition>();
        TweenPosition statsTween = statsAssignPanel.GetComponent<TweenPosition>();
        TweenPosition itemTween = itemUnlockDialog.GetComponent<TweenPosition>();

        int currentTournamentId = (int)UserData.tournamentProgression.currentTournament;

        // Show new tournament which be unlocked
        if (IsUnlockNewTournament())
        {
            endGameTween.delay = 0f;
            endGameTween.Play(false);

            statsTween.delay = 0f;
            statsTween.Play(false);

            itemUnlockDialog.gameObject.SetActive(true);
            // The unlocked tournament is the one after the current one.
            itemUnlockDialog.SetUnlockTournament(currentTournamentId + 1);
            itemTween.delay = 0.25f;
            itemTween.duration = 0.25f;
            itemTween.Play(true);

            AudioController.Play("tennis_item_unlock_notification");
            return;
        }

        ItemUnlockVO itemUnlockData = ItemUnlockModel.Instance.GetFirstUnlockItem(UserData.playerProfile.level, UserData.playerProfile.gender);
        if (itemUnlockData == null)
        {
            SwitchScreen(null);
            return;
        }

        endGameTween.delay = 0f;
        endGameTween.Play(false);

        statsTween.delay = 0f;
        statsTween.Play(false);

        itemUnlockDialog.gameObject.SetActive(true);
        itemUnlockDialog.SetUnlockItem(itemUnlockData.id, itemUnlockData.name, itemUnlockData.desc);
        itemTween.delay = 0.25f;
        itemTween.duration = 0.25f;
        itemTween.Play(true);

        AudioController.Play("tennis_item_unlock_notification");

        if (shopButton != null)
        {
            shopButton.SetActive(true);
        }
        if (lockerButton != null)
        {
            lockerButton.SetActive(true);
        }

        // Links the shop button to the settings button and the locker button to the share button
        // for left and right navigation.
        SetKeyUpController(null);

        shopButton.GetComponent<BaseUIKeyController>().leftController = ui_settingButton;
        ui_settingButton.rightController = shopButton.GetComponent<BaseUIKeyController>();

        lockerButton.GetComponent<BaseUIKeyController>().rightController = ui_shareFBButton;
        ui_shareFBButton.leftController = lockerButton.GetComponent<BaseUIKeyController>();
    }

    /// <summary>
    /// Marks the step as shown before checking, so the early SwitchScreen calls move on. The item
    /// is looked up by "character_" followed by the Gender enum name, and a missing entry skips the
    /// dialog.
    /// </summary>
    private void ShowCharacterUnlockDialog()
    {
        isCounterExp = false;
        isCounterCoin = false;

        if (fillXPSound != null)
        {
            fillXPSound.FadeOut(0.25f);
            fillXPSound.stopAfterFadeOut = true;
            fillXPSound = null;
        }

        characterUnlockDialogShowed = true;

        if (!isUnlockCharacter)
        {
            SwitchScreen(null);
            return;
        }

        ItemUnlockVO itemUnlockData = ItemUnlockModel.Instance.GetUnlockItemById("character_" + unlockCharacterGender);
        if (itemUnlockData == null)
        {
            SwitchScreen(null);
            return;
        }

        TweenPosition endGameTween = endGameDialog.GetComponent<TweenPosition>();
        TweenPosition statsTween = statsAssignPanel.GetComponent<TweenPosition>();
        TweenPosition itemTween = itemUnlockDialog.GetComponent<TweenPosition>();

        endGameTween.delay = 0f;
        endGameTween.Play(false);

        statsTween.delay = 0f;
        statsTween.Play(false);

        itemUnlockDialog.gameObject.SetActive(true);
        itemUnlockDialog.SetUnlockCharacter(itemUnlockData.id, itemUnlockData.name, itemUnlockData.desc);
        itemTween.delay = 0.25f;
        itemTween.duration = 0.25f;
        itemTween.Play(true);

        AudioController.Play("tennis_item_unlock_notification");
    }

    /// <summary>
    /// Reads newLocalRank from SetWinData, so it is only meaningful after OnStart. It opens the
    /// item-unlock step in SwitchScreen, which still also requires a level-up, and selects the
    /// tournament panel inside ShowItemUnlockDialog.
    /// </summary>
    private bool IsUnlockNewTournament()
    {
        int currentTournamentId = (int)UserData.tournamentProgression.currentTournament;
        // A win at local rank 3 (state 6 before advancing) unlocks the next tournament, except
        // in the last one (8), which has no next.
        if (UserData.matchInfo.DidPlayerWin()
            && newLocalRank == TournamentProgression.BEST_RANK_TO_UNLOCK_NEXT_TOURNAMENT && currentTournamentId < 8)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Both buttons open the avatar editor; the static flag chooses whether it starts in the pro
    /// shop or the locker.
    /// </summary>
    public void LockerScreen(Object sender)
    {
        AvatarCreator.startInProshop = false;
        ChangeScreen("AvatarEditor");
    }

    public void ShopScreen(Object sender)
    {
        AvatarCreator.startInProshop = true;
        ChangeScreen("AvatarEditor");
    }

    public void OnClickUnlockItem(object sender)
    {

    }

    /// <summary>
    /// Falls back to the Male entry when the gender has no sound, and returns an empty string when
    /// the dictionary is null or has neither entry.
    /// </summary>
    protected string GetSoundByGender(Dictionary<Gender, string> p_soundList, Gender p_gender)
    {
        if (p_soundList == null)
        {
            return string.Empty;
        }

        if (p_soundList.ContainsKey(p_gender))
        {
            return p_soundList[p_gender];
        }

        p_gender = Gender.Male;
        if (p_soundList.ContainsKey(p_gender))
        {
            return p_soundList[p_gender];
        }

        return string.Empty;
    }

    /// <summary>
    /// Picked by the avatar's gender, which may differ from the profile gender used elsewhere.
    /// </summary>
    private void PlaySoundCharacterWin()
    {
        AudioController.Play(GetSoundByGender(SoundConfig.CHARACTER_WIN, avatar.gender));
    }

    private void PlaySoundCharacterWinTrophy()
    {
        AudioController.Play(GetSoundByGender(SoundConfig.CHARACTER_TROPHY, avatar.gender));
    }

    private void PlaySoundCharacterLose()
    {
        AudioController.Play(GetSoundByGender(SoundConfig.CHARACTER_LOSE, avatar.gender));
    }

    public void LevelUp(Object sender)
    {
    }

    /// <summary>
    /// Posts one story, with match win before tournament win before level. It then clears all three
    /// flags and locks the button, so each results screen shares at most once. Line breaks in the
    /// tournament name become spaces.
    /// </summary>
    public void OnClickShareFacebook(Object sender)
    {
        if (shareWinMatch)
        {
            ShareStoryController.WinMatch(UserData.opponentProfile.uid);
        }
        else if (shareWinTournament)
        {
            ShareStoryController.WinTournament(TournamentProgression.tournaments[(int)currentTournament].unlockName.Replace("\n", " "));
        }
        else if (shareReachLevel)
        {
            ShareStoryController.ReachLevel(UserData.playerProfile.level);
        }

        shareWinMatch = shareWinTournament = shareReachLevel = false;

        NavigationMenu.current.LockShareFacebookButton();
    }
}
