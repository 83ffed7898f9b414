/*
 * Holds the game's fixed settings and player-facing text as constants and static fields on two
 * classes, and runs one-time start-up of the shared services. ContentDictionary supplies display
 * strings for connection progress, power names, store messages and social posts. GameConfig
 * carries build switches, economy numbers, scene names, controller bindings and the Initialize
 * entry point. Values declared const are copied into each caller when it is compiled, so changing
 * one needs that code rebuilt, while static fields are read at run time and can be reassigned
 * while the game runs. IsCharacterAvaiable is the only member that takes input, and it checks a
 * gender against the optional PLAYABLE_CHARACTERS list.
 */
using System.Collections.Generic;
using com.braravan.gamecontroller;


/// <summary>
/// Text table grouped by regions, where each sentence is reached through its own named member, so
/// one sentence can sit under several keys and each key can be reworded on its own.
/// </summary>
public class ContentDictionary {
    #region Title and Connection
    // Common message
    public const string GAME_TITLE		= "All Stars Tennis";

    /// <summary>
    /// TEXT_CONNECTING and TEXT_GETTING_INFO hold identical text but are separate constants, so
    /// editing one leaves the other unchanged.
    /// </summary>
    public const string TEXT_CONNECTING = "Connecting to Facebook...";
    public const string TEXT_GETTING_INFO = "Connecting to Facebook...";
    public const string TEXT_ALREADY_CONNECTED = "You are now connected to Facebook!";
    public const string TEXT_FACEBOOK_ERROR_LOGIN = "Unable to login to Facebook.";
    public const string TEXT_FACEBOOK_ERROR_GENERAL = "Unable to connect to Facebook. Please make sure you are logged in to Facebook first.";

    /// <summary>
    /// The four checking and fetching steps below share one sentence and the three syncing steps
    /// share another. Each step still has its own constant, so any one message can be changed
    /// without touching the rest.
    /// </summary>
    public const string TEXT_SERVER_CONNECTING = "Fetching Friends...";
    public const string TEXT_SERVER_CHECKING_VERSION = "Fetching Friends...";
    public const string TEXT_SERVER_WEEKLY_RANKING = "Fetching Friends...";
    public const string TEXT_SERVER_CHECKING_DATA = "Fetching Friends...";
    public const string TEXT_SERVER_SYNCING_DATA = "Loading Leaderboards...";
    public const string TEXT_SERVER_SYNCING_ATTRIBUTES = "Loading Leaderboards...";
    public const string TEXT_SERVER_SYNCING_FRIENDS = "Loading Leaderboards...";
    public const string TEXT_SERVER_NO_INTERNET = "Please make sure you have internet connectivity and try again.";
    public const string TEXT_SERVER_NO_RESPONSE = "Failed to get a response from server. Please try again.";
    public const string TEXT_SERVER_UNKNOWN_ERROR = "An unknown error has occured. Please try again.";
    public const string TEXT_SERVER_NOT_LOGIN = "You haven't logged in yet";
    #endregion

    #region Power name
    /// <summary>
    /// Display names for powers. These are plain labels, and nothing in this class links them to
    /// the PowerEffect values used in GameConfig.
    /// </summary>
    public const string POWER_SLIDING_MOVE = "Sliding";
    public const string POWER_DIVING_MOVE = "Diving";
    public const string POWER_TIME_SLOW = "Time Slow";
    public const string POWER_SUPER_DASH = "Super Dash";
    public const string POWER_BOOMERANG = "Boomerang";
    public const string POWER_POWER_SHOT = "Power Shot";
    public const string POWER_BOMB_SHOT = "Bomb Shot";
    public const string POWER_CURVE_SHOT = "Curve Shot";
    public const string POWER_LIGHT_SHOT = "Lightning Shot";
    public const string POWER_WHIRLWIND = "Whirlwind";
    public const string POWER_SLIME_BOMB = "Slime Bomb";
    #endregion
    // Billing
    #region Bill
    public static string BILLING_WAITING_ANDROID = "Waiting for Google Play...";
    public static string BILLING_WAITING_AMAZON = "Waiting for Amazon Store";
    public static string BILLING_WAITING_IOS = "Waiting for App Store...";

    /// <summary>
    /// The store messages are static fields rather than const, so callers read the current value at
    /// run time and the text can be replaced while the game runs.
    /// </summary>
    public static string BILLING_ERROR_NOT_INITIALISED = "Billing is not initialised.";
    public static string BILLING_ERROR_NOT_FOUND = "Cannot find the item to purchase.";
    public static string BILLING_ERROR_UNAVAILABLE = "Billing is not available on your device.";
    public static string BILLING_ERROR_NO_ITEM_RESTORE = "No previously purchased items to restore.";

    public static string BILLING_BUSY = "The billing service is currently busy. Please wait a moment and try again.";
    public static string BILLING_PURCHASE_CANCELED = "Transaction canceled. You have not been charged.";
    public static string BILLING_RESTORE_CANCELED = "Restore process canceled.";
    public static string BILLING_PURCHASE_TIMEOUT = "Connection timed out. Please wait a moment and try again.";
    public static string BILLING_RESTORE_TIMEOUT = "Connection timed out. Please wait a moment and try again.";
    /// <summary>
    /// {1} is the second format slot. If these strings are filled through string.Format, the item
    /// name must be passed as the second argument. A call that supplies only one argument throws
    /// FormatException, because index 1 has nothing to fill it.
    /// </summary>
    public static string BILLING_STATE_PURCHASE = "Congratulations! You own\n{1}!";
    public static string BILLING_STATE_CANCELED = "Your purchase of {1} has been canceled.";
    public static string BILLING_STATE_REFUNDED = "Your purchase of {1} has been refunded successfully!";
    public static string BILLING_STATE_ERROR = "An error occured while purchasing {1}.";
    #endregion

    #region Message Dialog
    /// <summary>
    /// The coin pack texts also use slot {1} for the coin count, and packs three and four carry the
    /// same sentence.
    /// </summary>
    public static string COIN_PACK_1 = "Congrats!\nYou've now got {1} coins in pocket change!";
    public static string COIN_PACK_2 = "Score!\nYou're now fully loaded with {1} coins!";
    public static string COIN_PACK_3 = "Ka-Ching!\nGo wild with your epic stash of {1} coins!";
    public static string COIN_PACK_4 = "Ka-Ching!\nGo wild with your epic stash of {1} coins!";

    /// <summary>
    /// Each social message kind comes in four numbered variants. All four challenge lines take a
    /// {1} value, the win results take one only in variants one and four, and the other kinds take
    /// none.
    /// </summary>
    public static string MESSAGE_INVITE_1 = "Dreams of a Grand Slam win!? Play All Stars Tennis with me for free!";
    public static string MESSAGE_INVITE_2 = "Let's rock the Court! Come play All Stars Tennis with me for free!";
    public static string MESSAGE_INVITE_3 = "Come play All Stars Tennis, a super awesome new free game!";
    public static string MESSAGE_INVITE_4 = "Come play All Stars Tennis, a smash hit new free game!";

    public static string MESSAGE_GIFT_1 = "Here's a bonus energy drink for you! See you on the Court!";
    public static string MESSAGE_GIFT_2 = "Here's a gift for you my friend! See ya in All Stars Tennis!";
    public static string MESSAGE_GIFT_3 = "I've sent a grand slam gift for All Stars Tennis! Come play!";
    public static string MESSAGE_GIFT_4 = "Enjoy a bonus energy drink... play like you own it, make it count!";

    public static string MESSAGE_TAUNT_1 = "I'm an All Stars Tennis superstar! Think you can outdo me?";
    public static string MESSAGE_TAUNT_2 = "Have you got what it takes to beat me on the Court?";
    public static string MESSAGE_TAUNT_3 = "I own the Leaderboards at All Stars Tennis... Bam!";
    public static string MESSAGE_TAUNT_4 = "I'm number One! Just try to beat me at All Stars Tennis!";

    public static string MESSAGE_BEG_1 = "Send me a life in All Stars Tennis? And I'll owe you one!";
    public static string MESSAGE_BEG_2 = "Please help me out! Can you send me a life in All Stars Tennis?";
    public static string MESSAGE_BEG_3 = "I'm climbing the Tennis Ranks! Can you spare me a life?";
    public static string MESSAGE_BEG_4 = "My Tennis game is on the up and up, can you spare a life?";

    public static string MESSAGE_MATCH_INIT_1 = "You have been challenged to a Tennis match by {1}";
    public static string MESSAGE_MATCH_INIT_2 = "{1} just challenged you to a game in All Stars Tennis!";
    public static string MESSAGE_MATCH_INIT_3 = "Hey! {1} thinks they've got more game than you!";
    public static string MESSAGE_MATCH_INIT_4 = "{1} wants to take your spot in the Tennis Ranks!";

    public static string MESSAGE_MATCH_RESULT_WIN_1 = "{1} tried your beat your score... and FAILED!";
    public static string MESSAGE_MATCH_RESULT_WIN_2 = "Your spot in the All Stars Tennis Leaderboards is safe!";
    public static string MESSAGE_MATCH_RESULT_WIN_3 = "You survived a challenge for All Stars Tennis ranks domination!";
    public static string MESSAGE_MATCH_RESULT_WIN_4 = "{1} failed to beat your player in Tennis... you're awesome!";

    public static string MESSAGE_MATCH_RESULT_LOSE_1 = "Your All Stars Tennis player got beat! Better step it up!";
    public static string MESSAGE_MATCH_RESULT_LOSE_2 = "Was that your best Tennis game? Better try harder!";
    public static string MESSAGE_MATCH_RESULT_LOSE_3 = "You just got OWNED in Tennis! Whatcha gonna do 'bout it?!";
    public static string MESSAGE_MATCH_RESULT_LOSE_4 = "You got beat in the All Stars Tennis Leaderboards! Ouch!";
    #endregion

    #region Congratulation Dialog
    public static string UNLOCK_TOURNAMENT_DESCRIPTION = "Well done! You've been invited to play in the next tournament. Go ACE it!";
    #endregion

    /// <summary>
    /// The embedded newline splits the confirmation over two lines in whatever label shows it.
    /// </summary>
    public static string SHARED_FACEBOOK = "You have shared\nto Facebook.";

}

/// <summary>
/// The static members that can change at run time are FORCE_CREATE_AVATAR, GAMES_PER_SET,
/// SETS_PER_MATCH and PLAYABLE_CHARACTERS. Every other public field in this class is const.
/// </summary>
public class GameConfig {

	#region Version Config

    /// <summary>
    /// Because these flags are const false, any test on them is a compile-time constant and the
    /// branches they guard are dead in this build. The C# compiler can report that code as
    /// unreachable.
    /// </summary>
    public const bool DEBUG = false;
    public const bool CHEAT = false;
    #endregion

    #region Game cheat config
    // Shop and Billing
    public const bool CHEAT_BILLING = false;


    public const bool CHEAT_FORCE_WIN_RESULT = false;
    public const bool CHEAT_PASS_THE_MATCH = false;
    public const bool CHEAT_FAST_1_GAME = false;

    public const bool CHEAT_LEVEL_UP_BUTTON = false;
    public const bool CHEAT_ALWAYS_SHOW_LEVEL_UP_DIALOG = false;
    
    public const bool CHEAT_FULL_POWER_BAR = false;

    public const bool CHEAT_UNLOCK_ALL_TOURNAMENT = false;

    public const bool CHEAT_UNLOCK_ALL_SHOP_ITEM = false;

    public const bool CHEAT_INCREASE_INIT_MONEY = false;

    // Social
    public const bool CHEAT_ALWAYS_SHARE_FACEBOOK = false;
    public const bool CHEAT_REWARD_FACEBOOK_CONNECTION = false;

    // Server
    public const bool CHEAT_ALWAYS_SHOW_RANKING_REWARD = false;

    public const bool CHEAT_ALLOW_ALL_POWERS = false;

    //World Map
    public const bool CHEAT_FORCE_GO_TO_WORLD_MAP = false;


    //Test AI
    public const bool CHEAT_FORCE_SPECIAL_SHOT = false;
    public const bool CHEAT_FORCE_SPECIAL_DEFENCE = false;
    /// <summary>
    /// Both effects are set to BombShot. A const of type PowerEffect is allowed because enum
    /// members are compile-time constants.
    /// </summary>
    public const PowerEffect SET_SPECIAL_SHOT = PowerEffect.BombShot;
    public const PowerEffect SET_SPECIAL_DEFENCE = PowerEffect.BombShot;

    // Reset everything
    public const bool FORCE_RESET_DATA = false;
    #endregion


    
    #region Avatar Editor
    public const bool USE_AVATAR_ICON_ON_SERVER = false;
    public const bool USE_AVATAR_BLINK = true;
    public static bool FORCE_CREATE_AVATAR = false;


    #endregion

    #region Play Screen
    //Record session
    public const bool RECORD_GAME_SESSION_DATA = false;
    public const string RECORD_GAME_SESSION_FILE = "record.txt";

    public const bool FORCE_PLAY_TUTORIAL = false;

    public const bool FORCE_TEST_TILT_CONTROL = false;
	
    public const bool FORCE_LOAD_INBOX = false;
    public const bool ALLOW_CHANGE_CONTROLS = false;

    public const bool SHOW_CLOSEUP_CAMERA = false;

    //Play Game config
    public static int GAMES_PER_SET = 3;
    /// <summary>
    /// The defaults give one set per match and three games per set. Being static, both can be
    /// changed before a match starts.
    /// </summary>
    public static int SETS_PER_MATCH = 1;
    #endregion

    #region Social
    public const bool AUTO_CONNECT_SOCIAL = true;
    public const bool USE_SHARE_FACEBOOK = false; //or use invite friend
    #endregion

    #region Data
    public const bool FORCE_SERVER_SAVE_EACH_MATCH = true;
    #endregion

    #region Live flags
    public const bool NO_USE_LIVE = true;

    #endregion

    #region Pro Flag
    //turn this flag on to allow user get all features in game
    public const bool ACTIVE_PRO_FEATURE = false;
    public const bool SHOW_PRO_FEATURE = false;
    #endregion

    #region help flag
    public const bool SHOW_HELP_PANEL = false;
    public const bool NO_REQUIRE_TICKET = true;
    #endregion

    #region Matchmaking flags
    public const int LOCK_MAX_TOURNAMENTS = 10;
    #endregion

    public const bool ALLOW_FACIAL_HAIR = false;
    /// <summary>
    /// Left null, which IsCharacterAvaiable treats as every gender being playable. Assign a
    /// non-empty array at run time to restrict the choice.
    /// </summary>
    public static Gender[] PLAYABLE_CHARACTERS = null;
    /// <summary>
    /// In C# a const of a reference type can only be null, so this list is always null and can
    /// never be filled. Code that reads it must handle null.
    /// </summary>
    public const List<string> ALLOW_POWERS = null;

    /// <summary>
    /// Returns true when no restriction list is set, whether it is null or empty, and otherwise
    /// does a linear search for an exact enum match. With an array holding one gender, that gender
    /// returns true and any other returns false. With an empty array, every gender returns true.
    /// Duplicates in the array do no harm, because the first match returns at once.
    /// </summary>
    public static bool IsCharacterAvaiable(Gender p_gender) {
        if (PLAYABLE_CHARACTERS == null || PLAYABLE_CHARACTERS.Length == 0) return true;

        foreach (Gender g in PLAYABLE_CHARACTERS) {
            if (g == p_gender) return true;
        }
        return false;
    }


    #region Controls Config
    public const ControlScheme DEFAULT_CONTROL = ControlScheme.Joystick;
    #endregion

    #region Money, lives, XP
    public const int DEFAULT_MONEY = 50;
    public const int CHEAT_MONEY = 50000;

    public const int WEEKLY_REWARD_RANK_1 = 500;
    public const int WEEKLY_REWARD_RANK_2 = 300;
    public const int WEEKLY_REWARD_RANK_3 = 100;

    /// <summary>
    /// DEFAULT_LIVES and MAX_LIVES are both 3, and MAX_CAP_LIVES is a separate, higher value of 6.
    /// Changing one of them does not move the others.
    /// </summary>
    public const int DEFAULT_LIVES = 3;
    public const int MAX_LIVES = 3;
    public const int MAX_CAP_LIVES = 6;
    public const int NEXT_LIFE_MINUTES = 30;

    public const int DEFAULT_ENERGY = 0;

    public const int BONUS_MONEY = 50;
    public const int BONUS_CONNECT_SOCIAL_COIN = 500;
    #endregion

    #region Special Power
    public const float DEFAULT_SPECIAL_POWER = 50.0f;
    #endregion

    #region Attributes
    public const int MAIN_STATS_PER_LEVEL = 1;
    public const int SKILL_STATS_PER_LEVEL = 2;
    #endregion

    #region Scoring
    public const float LOSING_MATCH_EXP_RATE = 0.4f; //40%
    public const float FORFEIT_MATCH_EXP_RATE = 0.01f; //1%
    #endregion

    #region Powers
    public const float TIME_SLOW_POWER_EFFECT = 0.05f;
    public const float TIME_SLOW_MOVING_TIME = 1.5f;
    #endregion

    #region Tutorial Config
    public const string DEFAULT_TUTORIAL_OPPONENT = "Anita Beks";
    /// <summary>
    /// The three tutorial screens repeat the literals of SCREEN_CONTROL_SCREEN,
    /// SCREEN_PLAY_GAME_TUTORIAL and SCREEN_AVATAR_EDITOR instead of referring to those constants.
    /// Renaming a scene therefore means editing both places.
    /// </summary>
    public const string DEFAULT_TUTORIAL_NEXT_SCREEN = "ControlsScreen";
    public const string DEFAULT_TUTORIAL_PLAY_SCREEN = "PlayTutorial";
    public const string DEFAULT_TUTORIAL_END_SCREEN = "AvatarEditor";
    #endregion

    #region Screen Name
    /// <summary>
    /// Scene names are plain strings, so nothing checks them against real scenes at compile time.
    /// </summary>
    public const string SCREEN_HOME = "HomeScreen";
    public const string SCREEN_CREATE_NEW_CHARACTER = "GenderSelect";
    public const string SCREEN_AVATAR_EDITOR = "AvatarEditor";
    public const string SCREEN_PLAY_GAME = "PlayTennis";
    public const string SCREEN_PLAY_GAME_TUTORIAL = "PlayTutorial";
    public const string SCREEN_PLAY_GAME_TEST_AI = "TestAI";
    /// <summary>
    /// SCREEN_SELECT_MATCH and SCREEN_WORLD_MAP hold the same value, so a comparison of a screen
    /// name against either one matches both.
    /// </summary>
    public const string SCREEN_SELECT_MATCH = "WorldMap";
    public const string SCREEN_WORLD_MAP = "WorldMap";
    public const string SCREEN_CONTROL_SCREEN = "ControlsScreen";
    public const string SCREEN_RESULT = "ResultsScreen";

	public const string SCREEN_CHARACTER_SELECTION = "CharacterSelection";
	public const string SCREEN_TOURNAMENT = "TournamentScreen";
	public const string SCREEN_LEADER_BOARD = "LeaderboardScreen";
    public const string SCREEN_EXHIBITION = "ExhibitionScreen";
    #endregion
    

    #region Controller Config
    /// <summary>
    /// The net action gets the left shoulder pair and the power action gets the right pair plus X.
    /// No button appears twice in this table.
    /// </summary>
    public const ControllerButton CONTROLLER_BUTTON_NET = ControllerButton.LB;
    public const ControllerButton CONTROLLER_BUTTON_NET2 = ControllerButton.LT;
    public const ControllerButton CONTROLLER_BUTTON_POWER = ControllerButton.RB;
    public const ControllerButton CONTROLLER_BUTTON_POWER2 = ControllerButton.RT;
    public const ControllerButton CONTROLLER_BUTTON_POWER3 = ControllerButton.X;
    public const ControllerButton CONTROLLER_BUTTON_SHOT = ControllerButton.A;
    public const ControllerButton CONTROLLER_BUTTON_LOB = ControllerButton.Y;
    public const ControllerButton CONTROLLER_BUTTON_TOP_SPIN = ControllerButton.B;

    #endregion

    #region Initialize
    /// <summary>
    /// Set once and never cleared, so the body of Initialize runs at most once for the life of the
    /// static state.
    /// </summary>
    private static bool _isInit = false;
    /// <summary>
    /// The flag is raised before any service call, so a repeated call returns at once. If one of
    /// the calls throws, the services after it stay uninitialised and later calls will not retry
    /// them.
    /// </summary>
    public static void Initialize() {
        if (_isInit) return;
        _isInit = true;
        SocialController.Instance.Initialise();
        AvatarPartTracking.Initialise (); 
        BillingController.Instance.Initialise ("YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY", false);
        AnalyticsWrapper.Initialise (null);
        ControllerWrapper.Instance.Initialise();
        // This is written after ControllerWrapper.Instance.Initialise has run, so any value that
        // call leaves in the field is overwritten with false.
        ControllerWrapper.Instance.isAmazonDevice = false;
    }

    #endregion
}
