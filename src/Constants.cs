/*
 * Gathers the game's shared fixed values in one static holder: key names, true/false text,
 * language codes, menu, leaderboard and dialog indexes, car codes, stat maxima, UI and reward
 * text, shop tiers and analytics category names. Most members are const, whose values are copied
 * into the code that uses them at compile time. A few are static arrays or static properties
 * instead. Nothing here is computed at runtime beyond creating those arrays when the class is
 * first used.
 */
using UnityEngine;

public class Constants {

	public const string CLIENT_VERSION = "1.0.0.0";
	/// <summary>
	/// These key-name strings do not always match their C# names: the KEY_ prefix is not part of
	/// the stored text, so KEY_TUTORIAL_DONE is "TUTORIAL_DONE", and AVATAR below is
	/// "CURRENT_AVATAR".
	/// </summary>
	public const string CURRENT_LANGUAGE = "CURRENT_LANGUAGE";
	public const string NICKNAME_CHANGED = "NICKNAME_CHANGED";
	public const string KEY_TUTORIAL_DONE = "TUTORIAL_DONE";
	public const string KEY_TUTORIAL_STARTED = "TUTORIAL_STARTED";
	public const string KEY_TUTORIAL_STEP = "TUTORIAL_STEP";
	public const string KEY_TUTORIAL_STAGE = "TUTORIAL_STAGE";
	public const string KEY_TUTORIAL_WAITING_NEXT_STAGE = "TUTORIAL_WAITING_NEXT_STAGE";
	public const string KEY_TUTORIAL_TRACKEDITOR_DONE = "TUTORIAL_TRACKEDITOR_DONE";
	public const string TRUE = "TRUE";
	public const string FALSE = "FALSE";
	public const string BELLARIA_PRIVACY = "http://www.studio.example/";

	public const string GAME_DATA = "GAME_DATA";

	/// <summary>
	/// readonly fixes only the array reference; any caller can still overwrite its elements, which
	/// would change the language list for the whole program.
	/// </summary>
	public static readonly string[] AvailableLanguages = new string[] {"en", "fi","ch"};

	/// <summary>
	/// This field is not readonly, so code can replace the whole array as well as its elements; it
	/// holds three entries, indexes 0 to 2.
	/// </summary>
	public static float[] SingleRaceLapCheckDifference = new float[]{1, 1.15f, 1.25f};

	/// <summary>
	/// SFX_ENABLED and MUSIC_ENABLED are static properties that return a fixed literal on each
	/// call; unlike const members they cannot be used where C# needs a compile-time constant, such
	/// as a switch case label or an attribute argument.
	/// </summary>
	public static string SFX_ENABLED {
		get {
			return "SFX_ENABLED";
		}
	}
	
	public static string MUSIC_ENABLED {
		get {
			return "MUSIC_ENABLED";
		}
	}

	/// <summary>
	/// Menu indexes run 0 to 6, one per menu, with no gaps or duplicates.
	/// </summary>
	public const int START_MENU = 0;
	public const int MAIN_MENU = 1;
	public const int SETTINGS_MENU = 2;
	public const int RACE_MENU = 3;
	public const int GARAGE_MENU = 4;
	public const int SOCIAL_MENU = 5;
	public const int CHALLENGE_MENU = 6;

	public const string CAR_STREET1 = "STREET1";
	public const string CAR_STREET2 = "STREET2";
	public const string CAR_STREET3 = "STREET3";
	public const string CAR_STREET4 = "STREET4";

	public const string CAR_RALLY1 = "RALLY1";
	public const string CAR_RALLY2 = "RALLY2";

	public const string CAR_RACE1 = "RACE1";

	public const string NICKNAME = "NICKNAME";
	public const string PASSWORD = "PASSWORD";

	/// <summary>
	/// CarStatBars divides each stat by these maxima to get the fraction of its bar to fill; for
	/// example a top speed of 11.5 gives 11.5 / 23 = 0.5, half the bar, and any stat at or above
	/// its maximum fills the bar fully.
	/// </summary>
	public const float MAX_TURN_SPEED = 3.5f;
	public const float MAX_TOP_SPEED = 23f;
	public const float MAX_GRIP = 36f;

	/// <summary>
	/// The leaderboard indexes are not in declaration order: sorted by value they run cup 0, cup
	/// total 1, global 2, friends 3, league 4, and each is used once.
	/// </summary>
	public const int LEADERBOARD_INDEX_CUP = 0;
	public const int LEADERBOARD_INDEX_LEAGUE = 4;
	public const int LEADERBOARD_INDEX_GLOBAL = 2;
	public const int LEADERBOARD_INDEX_FRIENDS = 3;
	public const int LEADERBOARD_INDEX_CUP_TOTAL = 1;

	public const int TRACK_PREVIEW_PIECE_SIZE = 32;

	public const string SHADOW = "Shadow";

	public const string USE_FACEBOOK_AVATAR = "USE_FACEBOOK_AVATAR";
	public const string FACEBOOK_ID = "FACEBOOK_ID";
	public const string AVATAR = "CURRENT_AVATAR";

	public const float CARPREVIEW_SCALE = 30;

	public const string TAB_TO_CONTINUE = "- Tap to Continue -";
	public const string LOADING_TRACKS = "Loading Tracks";
	public const string LOADING_CUPS = "Loading Cups";
	public const string LOADING_NEWS = "Loading News";
	public const string LOADING = "Loading...";
	public const string CONNECTING = "Connecting";
	public const string FAIL_TO_CONNECT = "Failed to connect! \n - Tap to Continue -";

	public const string SERIALIZATION_VERSION = "1.0";

	public const string UPGRADE_GRIP = "CoinExplosionGrip";
	public const string UPGRADE_TOPSPEED = "CoinExplosionTopSpeed";
	public const string UPGRADE_TURNSPEED = "CoinExplosionTurnSpeed";

	/// <summary>
	/// The retry texts below write the ticket cost out as 1 rather than building it from
	/// RETRY_PRICE, so changing the price leaves those messages unchanged unless they are edited
	/// too.
	/// </summary>
	public const int RETRY_PRICE = 1;

	/// <summary>
	/// Dialog ids 0 to 7 form one set; the cup dialog values 1 and 3 that follow reuse numbers from
	/// it, so the two sets must be kept apart when comparing ids.
	/// </summary>
	public const int DIALOG_UNSAVED_CHANGES_BACK_TO_MAINMENU = 0;
	public const int DIALOG_UNSAVED_CHANGES_THEME_CHANGE = 1;
	public const int DIALOG_UNSAVED_CHANGES_LOADING_NEW_TRACK = 2;
	public const int DIALOG_OVERWRITE = 3;
	public const int DIALOG_ERROR = 4;
	public const int DIALOG_UPLOAD_OFFLINE = 5;
	public const int DIALOG_UPLOAD_ONLINE = 6;
	public const int DIALOG_TEST = 7;

	public const int DIALOG_CUP_DAILY = 1;
	public const int DIALOG_CUP_3DAY = 3;

	public const string PREVIOUS_SERVER = "PREVIOUS_SERVER";

	public const string TEST_STRING = "THIS IS A TEST";

	public const string TEXT_UNSAVED_CHANGES_IN_TRACKEDITOR = "Discard changes?";
	public const string TEXT_OVERWRITE_TRACK_SLOT = "Overwrite track?";
	public const string TEXT_GENERAL_ERROR_MESSAGE = "Something went wrong";
	public const string TEXT_UPLOADING_TRACK_OFFLINE = "You must be connected to the internet to upload your track";
	public const string TEXT_UPLOADING_TRACK_ONLINE = "You must complete a single race on the track to make it available online. \n Do it now?";
	public const string TEXT_RECONNECTING = "You are offline! \n Try reconnecting to access online tracks?";
	public const string TEXT_RECONNECTING_NEWS = "You are offline! \n Try reconnecting to access newsfeed?";
	public const string TEXT_RECONNECTING_CUP = "Cup unavailable at the moment! \n Try reconnecting";
	public const string TEXT_SELECT_CAR = "Select Car";

	public const string TEXT_TRY_AGAIN_COST = "Retrying costs 1 Ticket \n Try again?";

	public const string TEXT_INGAME_NO_TICKETS = "Not enough tickets!";
	public const string TEXT_INGAME_RETRY = "Retrying costs 1 ticket\n Try again?";
	public const string TEXT_INGAME_NEXTRACE_RETRY = "You have already finished the incoming track!\nRetrying costs 1 ticket\n Try again?";
	public const string TEXT_INGAME_LASTTRACK_TIMEATTACK = "That was the last track!";
	public const string TEXT_INGAME_LASTTRACK_CUP = "That was the last track!";

	public const string TEXT_TRACKEDITOR_CHANGE_THEME = "Discard unsaved changes and change the theme?";
	public const string TEXT_TRACKEDITOR_BUY_BLOCKS = "You have run out of these trackpieces. \nWant to buy trackpiece?";
	public const string TEXT_TRACKEDITOR_NO_COINS = "Not enought coins!";
	public const string TEXT_TRACKEDITOR_BACKTOMENU_CHANGES = "Discard unsaved changes and go back to the main menu";
	public const string TEXT_TRACKEDITOR_BACKTOMENU = "Go back to main menu?";
	public const string TEXT_TRACKEDITOR_SUCCESSFULLY_SEND_TRACK = "Succesfully sent the track \nonline!";
	public const string TEXT_TRACKEDITOR_FAIL_SEND_TRACK = "Oops!\n Failed to send the map online!";
	public const string TEXT_TRACKEDITOR_ONLY_ONE_STARTLINE = "Can't have more than 1 startline!";

	/// <summary>
	/// These block and decoration lists are public static arrays that are not readonly, so any code
	/// can change their contents, or the arrays themselves, at runtime.
	/// </summary>
	public static int[] STARTLINEBLOCKS = {2};
	public static int[] RALLYDECORATIONS = {0,1,2,3,4};
	public static int[] ASPHALTDECORATIONS = {0,1,2,3,4};
	public static int[] USINGBLOCKS = { 4,5,6,7,8,9,10,11,12,14,15,16,17,18,19,20,21};


	public const string TEXT_CUP_DESCRIPTION = "Welcome! \n In cups you race against other players in your league.\n\n You will earn points per race depending on your position in the race standings.\n\n Remember to drive consistently, best laps don't matter here, only your TOTAL race time! \n\n Joining a cup will cost you race tickets";
	public const string TEXT_CUP_DESCRIPTION2 = "Welcome! \n In cups you race against other players in your league.\n You will earn points per race depending on your position in the race standings.";
	public const string TEXT_CUP_JOINING_COST = "Joining a cup will cost you";
	public const string TEXT_CUP_TICKETS = "race tickets";
	public const string TEXT_CUP_BESTOTAL = "best laps don't matter here, only your TOTAL race time!";
	public const string TEXT_CUP_RETRY_NO_TICKETS = "Retry costs 1 Ticket \n Not enough tickets!";
	public const string TEXT_CUP_RETRY = "Retry costs 1 Ticket  \n Try again?";
	public const string HOLIDAY_CUP = "WELCOME TO THE 2015 HOLIDAY CUP \n  WINNER WILL BE CROWNED KING OF BFS 2015 \n\n\n REMEMBER, YOU'RE RACING IN TOTAL TIME! \n\n GOOD LUCK!";
	
	public const string LINE = "-" ;

	public const string MAXED_OUT = "MAXED OUT";

	public const string TEXT_RESULT_NEW_BEST = " - NEW PERSONAL BEST - ";
	public const string TEXT_RESULT_NEW_GLOBAL_BEST = " - NEW WORLD RECORD - ";
	public const string TEXT_RESULT_PERSONAL_BEST = "PERSONAL BEST";
	public const string TEXT_RESULT_SESSION_BEST = "SESSION BEST";
	public const string TEXT_ERROR_FINDING_SCORES = "ERROR FINDING LATEST SCORES";

	public const string TEXT_REWARD_DESC_UNLOCK = "You have unlocked";
	public const string TEXT_REWARD_STREET_UPGRADE = "STREET LVL. ";
	public const string TEXT_REWARD_RALLY_UPGRADE = "RALLY LVL. ";
	public const string TEXT_REWARD_RACE_UPGRADE = "RACE LVL. ";
	public const string TEXT_REWARD_TRACK_BLOCK = "A NEW TRACK BLOCK";
	public const string TEXT_REWARD_TRACK_THEME = "A NEW TRACK THEME";
	public const string TEXT_REWARD_TRACK_SIZE = "A BIGGER MAX TRACK SIZE";
	public const string TEXT_REWARD_CAR = "A NEW CAR";
	public const string TEXT_REWARD_TICKET = "";

	/// <summary>
	/// There are four money tiers and four ticket tiers, and each set increases from tier 1 to tier
	/// 4.
	/// </summary>
	public const int SHOP_MONEY_TIER_1 = 30000;
	public const int SHOP_MONEY_TIER_2 = 50000;
	public const int SHOP_MONEY_TIER_3 = 72000;
	public const int SHOP_MONEY_TIER_4 = 600000;

	public const int SHOP_TICKET_TIER_1 = 20;
	public const int SHOP_TICKET_TIER_2 = 50;
	public const int SHOP_TICKET_TIER_3 = 150;
	public const int SHOP_TICKET_TIER_4 = 225;

	public const int VIDEO_AD_REWARD = 1000;

	public const string ANALYTIC_CATEGORY_ADS =  "AdvertisementEvent";
	public const string ANALYTIC_CATEGORY_GAME_EVENT =  "GameEvent";
	public const string ANALYTIC_CATEGORY_CUP =  "CupEvent";
	public const string ANALYTIC_CATEGORY_BUILDER =  "TrackBuilderEvent";
	public const string ANALYTIC_CATEGORY_SOCIAL =  "SocialEvent";
	public const string ANALYTIC_CATEGORY_PLAYER =  "PlayerEvent";

	public const float CRASH_FORCE_TIMER = 0.02f;

	public const string PLAYER = "Player";
}
