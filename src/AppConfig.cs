/// <summary>
/// Holds the app's fixed settings as compile-time constants: identity and store strings, build and
/// feature switches, screen and dialog names, and analytics and asset endpoints. Nothing is
/// computed or changed at run time. Each value is a plain literal, so values that repeat the same
/// text must be edited together. Because these are const, each value is copied into the code that
/// reads it when that code compiles, so callers must be rebuilt to see a change.
/// </summary>
public class AppConfig
{
	public const string VERSION = "1.0.3";
	public const string APP_NAME = "All Stars Tennis";
	/// <summary>
	/// The three store and share links below each type this package id out in full rather than
	/// using this constant, so changing it here leaves them unchanged.
	/// </summary>
	public const string APP_PACKAGE = "com.brimevex.allstarstennisgoogle";
	/// <summary>
	/// Both iOS store links below spell out this id's text literally, so they must be edited
	/// alongside it.
	/// </summary>
	public const string IOS_APP_ID = "YOUR_IOS_APP_ID";
	public const string API_KEY = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
	/// <summary>
	/// As constant booleans, any condition testing these switches is settled at compile time, so
	/// flipping one takes a rebuild rather than a run-time setting.
	/// </summary>
	public const bool USING_AMAZON_IAP = false;
	public const bool TV_BOX_VERSION = false;
	public const bool QUADEVEX_VERSION = true;
	public const string FACEBOOK_OPENGRAPH_LINK = "https://play.google.com/store/apps/details?id=com.brimevex.allstarstennisgoogle";
	public const string ANDROID_STORE = "market://details?id=com.brimevex.allstarstennisgoogle";
	public const string AMAZON_STORE = "amzn://apps/android?p=com.brimevex.allstarstennisgoogle";
	public const string IOS_STORE = "itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=YOUR_IOS_APP_ID";
	public const string IOS7_STORE = "itms-apps://itunes.apple.com/app/idYOUR_IOS_APP_ID";
	public const bool USING_MAC = true;
	public const bool BUILD_STANDALONE = false;
	public const bool ALLOW_EDITOR_BUILD = false;
	/// <summary>
	/// Each panel constant is the text name of a screen or dialog. Any comparison sees the value,
	/// not the constant name.
	/// </summary>
	public const string PANEL_HOME_SCREEN = "HomeScreen";
	/// <summary>
	/// This value differs from the constant name, so a text search for this screen must use the
	/// value.
	/// </summary>
	public const string PANEL_CHARACTER_SELECT_SCREEN = "GenderScreen";
	public const string PANEL_SHOP_SCREEN = "ShopScreen";
	public const string PANEL_MATCH_SCREEN = "MatchScreen";
	public const string PANEL_WORLD_MAP_SCREEN = "WorldMapScreen";
	public const string PANEL_TOURNAMENT_SCREEN = "TournamentScreen";
	public const string PANEL_FRIENDVS_SCREEN = "FriendVSScreen";
	public const string PANEL_2PLAYERS_SCREEN = "2playersScreen";
	public const string PANEL_CONTROL_MODE_SCREEN = "ControlModeScreen";
	public const string PANEL_RESULT_SCREEN = "ResultScreen";
	public const string PANEL_PLAY_SCREEN = "PlayScreen";
	public const string PANEL_MENU = "Menu";
	public const string PANEL_DIALOG_LOADING = "LoadingDialog";
	public const string PANEL_DIALOG_QUIT = "QuitDialog";
	public const string PANEL_DIALOG_RATE = "RateDialog";
	public const string PANEL_DIALOG_HELP = "HelpDialog";
	public const string PANEL_DIALOG_NO_LIFE = "NoLifeDialog";
	public const string PANEL_DIALOG_PURCHASE_LIFE = "PurchaseLifeDialog";
	public const string PANEL_DIALOG_PURCHASE_COIN = "PurchaseCoinDialog";
	public const string PANEL_DIALOG_PRO_FEATURE = "ProFeatureDialog";
	public const string PANEL_DIALOG_CONNECT_FB = "ConnectFBDialog";
	public const string PANEL_DIALOG_REWARD_FB = "RewardFBDialog";
	public const string PANEL_DIALOG_REWARD_LEADERBOARD = "RewardLeaderboardDialog";
	public const string PANEL_DIALOG_SELECT_TOURNAMENT = "SelectTournamentDialog";
	public const string PANEL_DIALOG_TICKET = "TicketDialog";
	public const string PANEL_DIALOG_SHOP_PURCHASE = "ShopPurchaseDialog";
	public const string PANEL_DIALOG_SHOP_COLOUR_ALERT = "ShopColourAlertDialog";
	public const string PANEL_DIALOG_COIN_PURCHASE = "CoinPurchaseDialog";
	public const string PANEL_DIALOG_IAPDIALOG = "IAPDialog";
	/// <summary>
	/// Both gate dialogs' values also differ from their constant names.
	/// </summary>
	public const string PANEL_DIALOG_AGEGATE = "IAPGate";
	public const string PANEL_DIALOG_AGEGATE_RESULT = "IAPGateResult";
	public const bool DELTADNA_USE_LIVE = true;
	public const bool DELTADNA_DEBUG = false;
	public const string DELTADNA_DEV_KEY = "YOUR_DELTADNA_DEV_KEY";
	public const string DELTADNA_LIVE_KEY = "YOUR_DELTADNA_LIVE_KEY";
	public const string DELTADNA_COLLECT_PATH = "http://collectYOUR_ENVIRONMENT.deltadna.net/collect/api";
	public const string DELTADNA_ENGAGE_PATH = "http://engageYOUR_ENVIRONMENT.deltadna.net";
	public const bool USE_ASSET_BUNDLE = false;
	public const string ASSET_BUNDLE_CONFIG_PATH = "http://assets.example/allstarstennis/tennis.cfg";
	public const bool USE_SPLIT_BINARY = true;
}
