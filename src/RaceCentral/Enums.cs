/*
 * A central table of shared values: string keys, object names and tags, tuning numbers, and enums
 * for scenes, windows, surfaces, block categories and race outcomes. Everything is const or
 * static, so it is read through the class name without an instance. Several sets only work
 * together if their orders line up, such as the road-type ints, RoadTags and RoadTypes.
 */
namespace RaceCentral
{
	public class Enums
	{
		#region Platform and System
		public const string CURRENT_VERSION						   = "1.0.0.0";
		#endregion

		#region InGame Objects
		public const string UI_MANAGER							   = "UIManager";
		public const string TRACKTEST							     = "TrackTest";
		public const string GAMESCENE							     = "GameScene";
		public const string PRELOADER							     = "preloader";
		public const string COUNTRY								   = "COUNTRY";

		public const string TRACK								     = "Track";

		//---ads---------------------
		public const string BELLARIA_DATE = "yyyyMMdd";
		#endregion
		public const string HAS_RATED								= "HAS_RATED";

		#region Track Check points and parts
		public const string CHECKPOINT							 = "checkPoint";
		public const string AICHECKPOINT						 = "aiCheckPoint";
		public const string FINISHLINE							 = "Finishline";
		public const string AIFINISHLINE						 = "AIFinishLine";
		public const string SENDBUTTON							 = "SendButton";
		public const string SPRITE								 = "/Sprite";

		/// <summary>
		/// These ints match the index order of RoadTags and the RoadTypes enum, from asphalt 0 to
		/// speedarrow 6, so changing one means changing all three.
		/// </summary>
		public const int SAND									   = 3;
		public const int ASPHALT								   = 0;
		public const int GRAVEL									   = 1;
		public const int TRIM									     = 2;
		public const int GRASS									     = 4;
		public const int OIL									       = 5;

		public const int SPEEDARROW							 	 = 6;

		public const string JUMP								     = "jump";
		public const string WHEELPILE							   = "wheelpile";
		public const string WALL								     = "wall";
		#endregion
		public const int ONLINETRACKSNUM						 = 5;

		#region Player and Car info
		public const string COINS								     = "AvailableCoins";
		
		public const string ACCEL_LEVEL							 = "AccelerationLevel";
		public const string MAX_SPEED_LEVEL						 = "MaxSpeedLevel";
		public const string TURN_SPEED_LEVEL					 = "TurnSpeedLevel";

		public const string MAX									     = "Max";

		public static string[] CarNames							 = {"testcar", "Fiat124", "57Chevy", "MitsubishiEclipse", "SubaruImpreza", "ToyotaCorolla"};
		#endregion

		#region Editor GUI
		public const string ASPHALTICONS						 = "asphaltIcons";
		public const string GRAVELICONS							 = "gravelIcons";
		public const string DECORATIONICONS						 = "decorationIcons";
		public const string EDITOR								   = "editor";

		/// <summary>
		/// Holds one tag per road type in index order; for example, RoadTags[GRAVEL] is "gravel"
		/// and RoadTags[OIL] is "oil".
		/// </summary>
		public static string[] RoadTags 						 = {"asphalt", "gravel", "trim", "sand", "grass", "oil", "speedarrow"};
		#endregion

		#region Various names and tags
		public const string CAR 								     = "Car";
		public const string GAMEMANAGER							 = "GameManager";
		public const string AICARVALUES							 = "AiCarValues";
		public const string CONTROLS							     = "Controls";
		public const string MENUSCENE							     = "MenuScene";
		public const string TRACKEDITOR							   = "TrackEditor";
		public const string MAINMENUGUI							   = "MainMenuGUI";
		public const string TRACKEDITORGUI						 = "TrackEditorGUI";
		public const string TESTTRACKBUTTON						 = "Test Track Button";
		public const string SENDTRACKBUTTON						 = "Send Track Button";
		public const string ASPHALTATLAS						     = "blocks-game-track-road";
		public const string GRAVELATLAS							   = "blocks-game-track-mud";
		public const string DECORATION_BUYING_ATLAS				 = "DECORATION-ICON-ATLAS";
		public const string GRID								       = "Grid";
		public const string DEFAULTCAR							     = "Street1";
		public const string DEFAULT 					           = "Default";

		/// <summary>
		/// DragSlot starts its drag block at DEFAULT_BACKGROUND_BLOCK1 and places it into a slot
		/// whose block is being dragged away.
		/// </summary>
		public const int DEFAULT_BACKGROUND_BLOCK0				 = 0;
		public const int DEFAULT_BACKGROUND_BLOCK1				 = 18;

		#endregion

		#region JUT stuffs
		#region Engine Backfire Constants
		/// <summary>
		/// Player emission rates; each AI rate below is half of its player value (30 to 15, 10 to
		/// 5).
		/// </summary>
		public const float TYRE_SMOKE_EMISSIONRATE				 = 30f;
		public const float SAND_SMOKE_EMISSIONRATE				 = 10f;
		public const float GRASS_SMOKE_EMISSIONRATE				 = 10f;
		#endregion

		#region Engine Backfire AI Constants
		public const float AI_TYRE_SMOKE_EMISSIONRATE			 = 15f;
		public const float AI_SAND_SMOKE_EMISSIONRATE			 = 5f;
		public const float AI_GRASS_SMOKE_EMISSIONRATE			 = 5f;
		#endregion

		#region MISC Numbers
		public const int ZERO									   = 0;
		#endregion

		#region Track
		public const int TRACK_SEND_LAPS						 = 3;
		#endregion

		#region Upgrade System
		public const int DEFAULT_UPGRADE						 = 0;
		#endregion

		#region Car Physics
		public const float VELOCITY_POINT_DISTANCE				 = 1.5f;
		public const float JUMPTIMEDIV							     = 80.0f;
		public const float JUMPTIMEDIVTRIM						   = 100.0f;
		public const float JUMPHEIGHT							       = 1.2f;
		public const float JUMPHEIGHTTRIM						     = 2f;
		public const float JUMPROTATESPEED						   = 1.2f;
		public const float TURNROTATESPEED						   = 1.2f;
		public const string CARBODY								         = "CarBody";
		public const string BODYCOLLS							         = "BodyColls";
		#endregion

		#region Track Editor
		/// <summary>
		/// 196 is 14 × 14, the square of TRACK_WIDTH_CELLS_MAX. DragSlot relies on 14-slot rows
		/// when it reaches the slot below with an offset of 14.
		/// </summary>
		public const int TRACK_SIZE_MAX                    = 196;
		public const int TRACK_WIDTH_CELLS_MAX             = 14;
		/// <summary>
		/// A full 14-cell row at this cell size spans 700.
		/// </summary>
		public const float TRACK_CELL_SIZE								 = 50;
		public const float TRACK_SCALE                     = 0.6f;
		public const int DEFAULT_TRACK_WIDTH               = 5;
		public const int DECORATION_ZONE_WIDTH             = 2;
		public const int TRACK_WIDTH                       = 10;
		#endregion

		#region String utils
		public const string UP									       = "Up";
		public const string DOWN								   = "Down";
		public const string RIGHT								   = "Right";
		public const string LEFT								   = "Left";
		#endregion

		#region Menu
		public const string TuneAccelerationText				 = "Acceleration Level:";
		public const string TuneMaxSpeedText					   = "Max Speed Level:";
		public const string TuneTurnSpeedText					   = "Turn Speed Level:";											
		#endregion

		#region Data Manager
		public const string PLAYER_DATA_FILE					 = "/playerdata.dat";
		public const string GAME_DATA_FILE						 = "/gamedata.dat";
		#endregion

		#region AI
		public const string AICAR								       = "AiCar";
		public const string AICONTROL							     = "AiControl";
		public const string AI									       = "Ai";
		public const int MAXAI									       = 4;
		public const int AICARSNUM 								     = 6;

		/// <summary>
		/// Each difficulty lists two car numbers, and the three lists together cover 1 to 6 exactly
		/// once, matching AICARSNUM.
		/// </summary>
		public static int[] easyCars							       = {1, 2 };
		public static int[] mediumCars							     = {3, 6};
		public static int[] hardCars							       = {4, 5};

		#endregion

		#region Tracks

		/// <summary>
		/// DragSlot treats the first entry as the block whose four slots are highlighted together
		/// on hover.
		/// </summary>
		public static int[] Blocks2x2 = {19};
		public static int[] BLOCK2X2 = { 2, 2 };
		public static int[] BLOCK1X1 = { 1, 1 };

		public const int ASPHALTJUMP1							     = 12; 
		public const int ASPHALTJUMP2							     = 13;

		public const int GRAVELJUMP1							     = 5;
		#endregion

		#region Suspension
		public const string FR									       = "FR";
		public const string FL									       = "FL";
		public const string RR									       = "RR";
		public const string RL									       = "RL";

		public const string SHORT                         = "Short";
		public const string LONG                          = "Long";
		public const string ENDURANCE                     = "Endurance";
		public const string ONLINE                     		= "Online";
		#endregion

		#region Track Test
		/// <summary>
		/// Stored as a string, so it must be compared as text or parsed before any numeric use.
		/// </summary>
		public const string DEFAULT_TEST_TRACK_NUM        = "-1";
		#endregion
		#endregion

		#region ---AUDIO---
		#region Engine
		public const float ENGINELOWRPM							     = 0.25f;
		#endregion
		#endregion
		#region Game / Race mechanics
		public const int STARTINGGRIDHEIGHT						 = 7;
		public const float STARTINGGRIDWIDTH					   = 6.5f;
		public const int POSITIONUPDATERATE						 = 1; // Once every second

		#endregion
		#region Effects

		#region Particles
		public const string TYRESMOKER							     = "TyreSmokeR";
		public const string TYRESMOKEL							     = "TyreSmokeL";
		public const string SANDEFFECT							     = "SandEffect";

		public const string SPARKL								       = "SparkL";
		public const string SPARKR								       = "SparkR";
		public const string WOODCRASH							       = "WoodCrash";

		public const string SANDJUMP							       = "SandJump";
		public const string SANDLANDL							       = "SandLandL";
		public const string SANDLANDR							       = "SandLandR";

		public const string GRASSEFFECT							     = "GrassEffect";
		public const string GRAVELEFFET							     = "GravelEffect";

		public const string BLACKLINEL							     = "BlackLineRendererLeft";
		public const string BLACKLINER							     = "BlackLineRendererRight";
		#endregion

		#region Wheelpile Effect
		public const float WHEELPILE_ROTATESPEED			     = 8f;
		public const float ROTATEGROUNDX						     = 90f;
		public const float WHEELPILE_JUMPHEIGHT				     = 0.6f;
		public const int WHEELPILE_ROLLINGCOUNTER			     = 25;
		#endregion

		#endregion
		#region PopupValues

		public const string BUY									       = "Buy car";
		public const string BOUGHT								       = "Bought";

		public const string SELECT								       = "Select";
		public const string SELECTED							       = "Selected";

		public const int RACEREWARD_MIN_DRIVERS				   = 5;

		#endregion
		#region TimeFormat
		public const string TIMEFORMAT_MINUTE_SECOND_MILLISECOND		= "#0:00.00";
		public const string TIMEFORMAT_MINUTE_SECOND								= "0:00.00";
		public const string TIMEFORMAT_SECONDS											= "00.00";
		public const string TIMEFORMAT_MINUTE_SECOND_MILLISECOND_TOPCOMMA = "00'00'00";
		public const string TIMEFORMAT_SECONDS_MILLISECONDS_TOPCOMMA		= "00'00";
		public const string LAPTIME												 			= "LapTime: ";
		public const string TIMEFORMAT_SPLIT												= "split";
		/// <summary>
		/// Divisor for splitting seconds into minutes; for example, 125 seconds gives 2 whole
		/// minutes with 5 seconds left over.
		/// </summary>
		public const float MINUTE_IN_SECONDS												= 60.0f;
		#endregion

		#region Countdown UI

		public const float COUNTDOWN_GO_TIME					   = 90f;
		public const int COUNTDOWN_TEXTFONT_RISE			     = 2; //the font multiplier on running sequence
		public const int COUNTDOWNTIME							     = 3;
		public const string GO									       = "GO!";
		public const int DEFAULT_COUNTDOWN_FONT				   = 40;
		#endregion

		#region Scene Names
		/// <summary>
		/// Enum members take values from 0 in declaration order, so inserting a member shifts every
		/// later value.
		/// </summary>
		public enum Scene					{ Splash, Init, Menu, Game, TrackEditor, Preloader, TrackTest}

		#endregion

		#region Window Names
		public enum Window {
			Splash, StartMenu, Settings, InGame, TrackSelect, GarageMenu, TrackEditor,  MainMenu, RaceMenu,
			CarInfo, PausePanel, OnlineHighscorePanel, OfflineHighscorePanel, LapTimesPanel, TrackRatingPanel, SocialMenu,
			PlayerInfoMenu, ChallengeMenu
		}

		#endregion

		#region Popup types

		public enum PopupTypes		{ CupPreview, CupResult, Notification, Confirmation, CarSelect, BuyTrackpiece	}

		#endregion

		#region Platform Types

		public enum Platform			{ 	Android, 
			iOS,
			WP8}

		#endregion

		#region Surface Types

		/// <summary>
		/// The order differs from RoadTypes and the road-type ints (Grass is 1 here, while Gravel
		/// is 1 there), so values must not be cast between them.
		/// </summary>
		public enum Surface {
			Asphalt,
			Grass,
			Gravel,
			Sand,
			Snow,
			Trim
		}

		/// <summary>
		/// Same order as RoadTags and the ints ASPHALT to SPEEDARROW, so (int)RoadTypes.Oil equals
		/// OIL and indexes "oil".
		/// </summary>
		public enum RoadTypes { Asphalt, Gravel, Trim, Sand, Grass, Oil, SpeedArrow }

		public enum SurfaceAction {
			Normal, //On the ground
			Drift, //Drift Boost
			Air, //Jumping
			Forward
		}

		#endregion

		#region Track Block Category
		/// <summary>
		/// Tarmac is an alias with the same value as Asphalt (0). Asphalt 0, Gravel 1 and
		/// Decoration 2 line up with the block types DragSlot uses to choose a prefab folder, apart
		/// from its 0/1 ordering of asphalt and gravel, which matches here.
		/// </summary>
		public enum TrackBlockCategory				{	Asphalt, Gravel, Decoration, Tarmac = Asphalt 	}

		#endregion
		public enum AdTypeAndPlacement {
			SkipAd,
			RewardAdForSomething
		}

		#region TimeAttackRanking

		public enum TimeAttackResults			{ 
			GlobalRecord, 
			PersonalRecord, 
			NoImprovement,
			NoScoresError
		}

		#endregion

		#region FinishedRace_Type
		public enum FinishedRaceType				{ 
			TimeAttackRewards, 
			Cup, 
			TimeAttackScoreboards,
			TrackTest,
			Offline,
			LevelUp,
			Win
		}
		#endregion

		#region CarClass
		/// <summary>
		/// Explicit values keep these casts stable even if the members are reordered.
		/// </summary>
		public enum CarClass{ 
			Street = 0, 
			Rally = 1, 
			Race = 2}
		#endregion

		#region TestCup
		public const int TESTCUP_DRIVERS = 4;
		public const int TESTCUP_DRIVERDIFFICULT = 0;
		public const int TESTCUP_LAPS = 1;
		public static int[] TestCupTracks = {2,1};
		/// <summary>
		/// Five values falling by 2 from 10 down to 2.
		/// </summary>
		public static int[] TestCupPoints = { 10, 8, 6, 4, 2 };
		#endregion

		#region TuningLevel
		/// <summary>
		/// Six values rising by 0.05 from 0.75 to 1, so valid indices run from 0 to 5.
		/// </summary>
		public static float[] TuningLevelValues = { 0.75f, 0.8f, 0.85f, 0.9f, 0.95f, 1 };
		#endregion
	}
}
