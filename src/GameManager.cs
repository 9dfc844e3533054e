/*
 * Runs race timing and scene-driven setup for a Unity racing game; Awake keeps the object alive
 * across scene loads. When a scene loads, OnLevelWasLoaded picks its setup by build index (menu,
 * leaderboard, test track or race). For races it fills the shared RaceHighScore list with AI
 * entries first and the player last, then calls setUpRace. During a race, FixedUpdate ticks the
 * lap and total timers, checkpoint hits clear isFirstLap, and finishLap records each lap and
 * updates the best lap. On the final lap finishLap also raises OnRaceFinished and opens the result
 * dialog. Most lap and score state is static, so other scripts read it and it is reset between
 * races.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;
using static RaceCentral.Enums;
using Scene = RaceCentral.Enums.Scene;
using RaceCentral.Azure;
using RaceCentral.Azure.Models;
using RaceCentral.System;
using RaceCentral.UI;
using Bellaria.GhostSystem;

public class GameManager : MonoBehaviour
{

	/// <summary>
	/// Seconds that the lap-time difference stays visible after a lap; FixedUpdate counts
	/// differenceTimer down from this value.
	/// </summary>
	private const float START_TIMER = 2.0f;
	private static GameManager _instance;
	private TrackManager TM;
	public static string NextScene;

	/// <summary>
	/// Lazily finds the scene's GameManager on first access and caches it, so callers work even
	/// before Awake or Start has run.
	/// </summary>
	public static GameManager instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<GameManager>();
			}
			return _instance;
		}
	}

	public static bool saveTime = false;
	private float lapTime;
	private float lapStartTime;
	private float lastLapTime;
	private float lapTimeDifference;
	private float TotalRaceTime;
	private float bestSingleLapTime;
	private bool lapStart = false;

	private Text bestLapTimeText;
	private Text currentLapTimeText;
	private Text lastLapTimeText;
	private Text lapTimeDifferenceText;
	private Text timeText;
	private Text lapText;
	private int lap = 0;
	private float time;
	private bool showDifference = false;
	private float RaceStartTime;
	public static Material selectedCarSkin;

	public static int trackWidth;

	/// <summary>
	/// Counts down only while showDifference is set; it is restored to START_TIMER when it runs
	/// out.
	/// </summary>
	private float differenceTimer=START_TIMER;
	public static List<float> lapTimes;
	public static Text lapTimeNum;
	public static Text lapTimeText;
	public static Text lapTimeDifferences;
	public static bool debugMode;

	public bool IsShowingRaceResults = false;


	// Declare a delegate type for processing a RaceFinishedEvent
	public delegate void RaceFinished(FinishedRaceType resultType);

	// Declare an event of delegate type
	public event RaceFinished OnRaceFinished;

	public static List<MapHighscore> HighScores;

	public static List<RaceHighScore> RaceHighScore;

	public static List<ScoreboardItem> CupStandingScores;

	public static int CurrentPlayerLeaderboardPosition = 0;
	public static float CurrentPlayerBestLap = 0f;

	private static Dictionary<string, int> pl;

	/// <summary>
	/// Pausing saves the current Time.timeScale and sets it to 0, which also freezes
	/// Time.time-based lap timing; unpausing restores the saved scale.
	/// </summary>
	public static bool IsPaused {
		get {
			return _isPaused;
		}
		set {

			_isPaused = value;

			if (value) {
				previousScale = Time.timeScale;
				Time.timeScale = 0;
			} else {
				Time.timeScale = previousScale;
			}
		}
	}

	/// <summary>
	/// Compares the scene names without regard to case, so "gamescene" matches an active scene
	/// named "GameScene".
	/// </summary>
	public static bool IsActiveScene(string scenename)
	{
		bool sceneIsActive = false;
		if(scenename.ToLower()==SceneManager.GetActiveScene().name.ToLower())
		{			
			sceneIsActive = true;
		}
		return sceneIsActive;
	}

	public static bool IsActiveScene(int sceneIndex)
	{
		bool sceneIsActive = false;
		if (SceneManager.GetActiveScene().buildIndex == sceneIndex)
			sceneIsActive = true;
		return sceneIsActive;
	}

	public static void LoadScene(string sceneName, bool additive = false) {

		if (!additive) {
			SceneManager.LoadScene(sceneName);
		}
		else {
			SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
		}
	}

	public static AsyncOperation LoadSceneAsync(string sceneName, bool additive = false) {

		if (!additive) {
			return SceneManager.LoadSceneAsync(sceneName);
		}
		else {
			return SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
		}
	}

	/// <summary>
	/// Checks substrings of the lowercased active scene name in a fixed order, and the first match
	/// wins. A name such as "GameMenu" therefore maps to Menu, and a name matching none of the
	/// substrings also falls back to Menu.
	/// </summary>
	public static Scene CurrentScene
	{
		get
		{
			string name = SceneManager.GetActiveScene().name.ToLower();

			if (name.Contains("menu")) return Scene.Menu;
			if (name.Contains("game")) return Scene.Game;
			if (name.Contains("editor")) return Scene.TrackEditor;
			if (name.Contains("loader")) return Scene.Preloader;
			if (name.Contains("init")) return Scene.Init;
			if (name.Contains("splash")) return Scene.Splash;
            return Scene.Menu;
        }
	}

	/// <summary>
	/// Restores normal time scale so a quit while paused does not leave the scale at 0.
	/// </summary>
	void OnApplicationQuit(){
		Time.timeScale = 1;
	}

	private static float previousScale = 1.0f;

	// Use this for initialization
	void Start ()
	{
		// The list is created here because OnLevelWasLoaded and setUpMenu clear and fill it
		// without creating it.
		Application.targetFrameRate = 60;

		RaceHighScore = new List<RaceHighScore>();

		CancelInvoke ();

	    if (!DataUtils.IsInitialized) {
	        DataUtils.InitGame();
	    }

		// Build index 1 is treated as the menu: it subscribes to the cup-ended event so cup
		// tracks, news and the menu UI refresh, and restores the last used car. Any other starting
		// scene builds a test scene instead.
		if (SceneManager.GetActiveScene().buildIndex == 1) {//menu

			RaceCentralClient.OnCupEndedEvent += CupBackendHandler.instance.GetCupTracksStart;
			RaceCentralClient.OnCupEndedEvent += GameManagerBackendHandler.instance.GetNewsPreviews;
		    RaceCentralClient.OnCupEndedEvent += this.CupEndUI;//it will change to main menu in UIManager

		    CarSelectHandler.instance.SelectCar(CarSelectHandler.instance.GetLastUsedCar());
		    CarSelectHandler.instance.UpdateCarsMaterials();
		} else {//if tracktest
			TestScene = true;
			TestSceneCreator.instance.CreateTestScene ();
		}
	}

	public List<MailPreview> NewsFeeds = new List<MailPreview>();

	public static float bestLapTime = 0f;

	public static Window CurrentWindow = Window.StartMenu;
	public static Window PreviousWindow = Window.StartMenu;

	public static string trackNum = "0";

	public static bool TestScene=false;

	public static CarData selectedCar = new CarData();

	public static int[] Track = new int[TRACK_SIZE_MAX];
    public static int[] Track_rotates = new int[TRACK_SIZE_MAX];
    public static int[] Track_Block_Type = new int[TRACK_SIZE_MAX];
    public static int[] Track_Block_Special = new int[TRACK_SIZE_MAX];

	public static float selectedTrackTargetTime;

	public static TrackBlockCategory TrackCategory = TrackBlockCategory.Asphalt;

	public static bool MusicPlaying = false;

	public static bool isRaceStart = false;
	public static bool isRaceFinish = false;
	public static bool isOnline = false;
	public static bool isCup = false;

	public static bool isFirstLap = true;
	public static bool isTestTrack = false;//set false in menu

	public static int testTrackNum = 0;

	public static int LapsInRace = 3;
	private int tier;

	/// <summary>
	/// på gameManageren, setter inn denne siden for å dytte inn verdier fra Ghost/Replay klassen.
	/// </summary>
	public static EditorMapData SendTrackValues = new EditorMapData();

	//de kan få tilgang til disse fra gametrack scriptene.
	public static CompactMapData[] TrackSlotsCompactData = new CompactMapData[3];

	/// <summary>
	/// Falls back to "OFFLINE" when no player is signed in; race entries are matched by this name,
	/// so the player's entry uses it too.
	/// </summary>
	public static string Nickname {
		get {
			if (RaceCentralClient.CurrentPlayer != null) {
				return RaceCentralClient.CurrentPlayer.Nickname;
			}
			return "OFFLINE";
		}
	}

	public static string UserId {
		get {
			return RaceCentralClient.CurrentPlayer.UserId;
		}
	}

	public static bool LogIn {
		get {
			return RaceCentralClient.IsConnected;
		}
	}

	/// <summary>
	/// Runs only while logged in. Level 1 is the menu, level 2 the leaderboard, level 3 the test
	/// track and level 4 the race, and each resets a different part of the shared state.
	/// </summary>
	private void OnLevelWasLoaded(int level) {

		if (RaceCentralClient.IsLoggedIn) { //Is logged into Azure
			if (level == 1) {
				CancelInvoke();
				MusicPlaying = false;
				setUpMenu();
				isTestTrack = false;
                CarSelectHandler.instance.UpdateCarsMaterials();
                UIDialogManager.instance.PlayerCardDialog.GetComponent<PlayerCardUI>().UpdateUserInfo();

				setLogIn(LogIn);
			}
			else if(level == 3){
				// The test track holds only the player's entry, with lap start set to the load
				// time and every counter at zero.
				LapsInRace = 3;
				RaceHighScore.Clear ();
				RaceHighScore.Add(new RaceHighScore(Nickname, Time.time, 0, 0, false, 0, 0, 0, 0));
				lapTimes = new List<float>();
				TM = GameObject.Find ("Track").GetComponent<TrackManager> ();
				TM.generateTrack ();

				isRaceStart = false;
				isFirstLap = true;
				lastLapTime = 0;
				lapTimeDifference = 0;
				lap = 0;
				InGameUIManager.instance.InGameHUD.UpdateLapCounter(lap);


				// On the test track the best lap starts at zero whenever isTestTrack is set, so no
				// lap difference is shown until a lap has been completed.
				if (isTestTrack)
					bestLapTime = 0;


				InGameUIManager.instance.InGameHUD.UpdateBestLapTime(bestLapTime);

				InGameUIManager.instance.InGameHUD.LapTimeDifference.enabled = false;

				setUpRace();
				checkPointCount = 0;
			}
			else if(level == 4){
				// Offline, AI entries are added first as "AiCar0", "AiCar1" and so on, and each AI
				// controller is given its index in the list. In a cup whose drivers are not yet
				// registered, each AI is registered by name.
				LapsInRace = 3;
				TM = GameObject.Find ("Track").GetComponent<TrackManager> ();

				RaceHighScore.Clear ();
				if (!isOnline) {
					AiCars.instance.setGameObjectToAi ();
					for (int a = 0; a < AiCars.instance.getNumOfAIs(); a++) {
						RaceHighScore.Add (new RaceHighScore ("AiCar" + a, Time.time, 0, 0, false, 0, 0, 0, 0));
						GameObject.Find ("AiControl" + a.ToString ()).GetComponent<AiController> ().setHighscorelistNum (a);
						if (isCup && !CupManager.instance.IsDriversReady ()) {
							CupManager.instance.setDriver ("AiCar" + a.ToString ());
						}
					}
				}

				// The player's entry is added last, so its index is Count - 1, which is what
				// PlayerControl receives below.
				RaceHighScore.Add (new RaceHighScore (Nickname, Time.time, 0, 0, false, 0, 0, 0, 0));
				if (isCup) {
					if (!CupManager.instance.IsDriversReady ()) {
						CupManager.instance.setDriver (Nickname);
						CupManager.instance.SetDriversReady (true);
					}
					CupManager.instance.SetDriversReady (true);
				}


				PlayerControl.instance.setHighscorelistNum (RaceHighScore.Count - 1);

				TM.generateTrack ();
				// AI controllers are set up after generateTrack, in the same index order used when
				// their entries were added.
				if (!isOnline) {
					for (int a = 0; a < GetComponent<AiCars> ().getNumOfAIs (); a++) {
						GameObject.Find ("AiControl" + a.ToString ()).GetComponent<AiController> ().setUp ();
						GameObject.Find ("AiControl" + a.ToString ()).GetComponent<AiController> ().getOrginalCarValues ();
					}
				}
				isFirstLap = true;
				lastLapTime = 0;
				lapTimeDifference = 0;

				//for testtrack mode
				if (isTestTrack) {
					if (PlayerPrefs.HasKey ("bestTestTrackLapTime" + testTrackNum.ToString ()))
						bestLapTime = PlayerPrefs.GetFloat ("bestTestTrackLapTime" + testTrackNum.ToString ());

					if (!saveTime)
						bestLapTime = 0;
				} else {
					if (PlayerPrefs.HasKey ("bestLapTime" + trackNum)) {
						bestLapTime = PlayerPrefs.GetFloat ("bestLapTime" + trackNum);
						print ("bestLapTime:" + bestLapTime.ToString ());
					} else {
						bestLapTime = 0;
					}
				}



				InGameUIManager.instance.InGameHUD.UpdateBestLapTime(bestLapTime);
				InGameUIManager.instance.InGameHUD.LapTimeDifference.enabled = false;

				lap = 0;
				InGameUIManager.instance.InGameHUD.UpdateLapCounter(lap);
				lapTimes = new List<float>();
				setUpRace();

				// The checkpoint counter is reset for each race, so the first-lap check in
				// getCheckPoint works per race.
				checkPointCount = 0;

			}else if(level == 2){//level2 = Config.LEADERBOARD_SCENE_INDEX
				CancelInvoke();
				MusicPlaying = false;
				setUpMenu();
			}
		}

	}

	void Awake(){
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Runs only during an unfinished race that has started timing. Cups show the total race time;
	/// other modes show the current lap time.
	/// </summary>
	void FixedUpdate ()
	{                       
		if (!isInMenu && lapStart && !isRaceFinish) {
			lapTime = Time.time - lapStartTime;
			TotalRaceTime = Time.time - RaceStartTime;
			if (InGameUIManager.instance.InGameHUD.CurrentLapTime != null) {
				if (isCup) {
					InGameUIManager.instance.InGameHUD.UpdateTotalTime (TotalRaceTime);
				} else {
					InGameUIManager.instance.InGameHUD.UpdateCurrentLapTime (lapTime);
				}
			}

			// After a lap the difference label stays enabled for about START_TIMER seconds, then
			// it is hidden and the timer is restored.
			if (showDifference) {
				differenceTimer -= Time.deltaTime;
				if (InGameUIManager.instance.InGameHUD.LapTimeDifference != null) {
					InGameUIManager.instance.InGameHUD.LapTimeDifference.enabled = true;
				}
			}
			if (differenceTimer <= 0) {
				showDifference = false;
				if (InGameUIManager.instance.InGameHUD.LapTimeDifference != null) {
					InGameUIManager.instance.InGameHUD.LapTimeDifference.enabled = false;
				}
				//hide Lap difference time object
				differenceTimer = START_TIMER;

			}
			
		}
	}

	/// <summary>
	/// Called when the race begins. It gives every entry, AI included, the same lap start time and
	/// starts ghost recording and playback. RaceStartTime set here is the base for every
	/// TotalRaceTime.
	/// </summary>
	public void setRaceStart(){
		isRaceStart = true;
		PlayerControl.instance.StartWheelSpin(true);
		PlayerControl.instance.startDrift ();
		for (int i = 0; i < RaceHighScore.Count; i++) {
			RaceHighScore [i].lapStartTime = Time.time;
		} 
		lapStart = true;
		lapStartTime = Time.time;
		if(TM!=null)
		TM.setUpLap ();
		RaceStartTime = Time.time;

        GhostManager.Instance.StartRecording();
        GhostManager.Instance.StartPlaying();
	}

	/// <summary>
	/// During the run-up (isFirstLap) lapStartTime is not reset, so timing continues from
	/// setRaceStart. Ghost recording restarts each lap, except in cups or after the finish.
	/// </summary>
	public void startLap(){
		if (TM) {
			TM.setUpLap();

			if (!isFirstLap){
				lapStartTime = Time.time;
				if(!isCup && !isRaceFinish){
					GhostManager.Instance.StartRecording();
                    GhostManager.Instance.StartPlaying();
				}
			}
			lapStart=true;
		}
	}

	/// <summary>
	/// Marks the named AI's lap as timed from now. When no entry has that name, the loop finds no
	/// match and a new entry is appended.
	/// </summary>
	public void aiStartLap(string aiName){
		int counter = 0;
		for (int i = 0; i < RaceHighScore.Count; i++) {
			if (RaceHighScore [i].Name.Equals (aiName)) {
				RaceHighScore [i].lapStartTime = Time.time;
				RaceHighScore [i].getTime = true;
				return;
			} else if (!RaceHighScore [i].Name.Equals (aiName))
				counter++;
		}
		if (counter >= RaceHighScore.Count - (RaceHighScore.Count + 1)) {
			RaceHighScore.Add (new RaceHighScore (aiName, Time.time, 0, 0, false, 0, 0, 0, 0));
		}
	}

	/// <summary>
	/// A lap counts only if its start was recorded (getTime) and the AI has passed every
	/// checkpoint. The lap time is Time.time minus lapStartTime, and the best lap keeps the smaller
	/// value, with 0 meaning none yet.
	/// </summary>
	public void aiFinishLap(string aiName){
		for (int i = 0; i < RaceHighScore.Count; i++) {
			if (RaceHighScore [i].Name.Equals (aiName) && RaceHighScore [i].getTime && RaceHighScore[i].CurrentCheckpoint >= TrackManager.instance.CheckPoints.Length) {
				RaceHighScore [i].CurrentCheckpoint = 0;
				if (RaceHighScore [i].bestSingleLapTime == 0) {
					RaceHighScore [i].bestSingleLapTime = Time.time - RaceHighScore [i].lapStartTime;
                }
                else if ((Time.time - RaceHighScore[i].lapStartTime) < RaceHighScore[i].bestSingleLapTime)
                {
					RaceHighScore [i].bestSingleLapTime = Time.time - RaceHighScore [i].lapStartTime;
				}

				RaceHighScore [i].getTime = false;
				RaceHighScore [i].Lap++;
				if (RaceHighScore [i].Lap >= LapsInRace) {
					// The controller's name is derived from the entry name: "AiCar2" loses its
					// "AiCar" prefix, leaving "2", and becomes "AiControl2".
					GameObject.Find ("AiControl" + aiName.Substring ("AiCar".Length)).GetComponent<AiController> ().FinishAiRace ();
					RaceHighScore [i].TotalRaceTime = Time.time - RaceStartTime;
				}
				break;
			}
		}
	}

	/// <summary>
	/// Called when the player crosses the line. The run-up crossing (isFirstLap) adds no lap time,
	/// no lap count and no best-lap change, but the player's checkpoint still resets.
	/// </summary>
	public void finishLap () {

		if (!isFirstLap) {
			lastLapTime = lapTime;
			lapTimes.Add(lapTime);
			if (lapTime != 0) {
				if (bestSingleLapTime == 0) {
					bestSingleLapTime = lapTime;
				} else if (lapTime < bestSingleLapTime) {
					bestSingleLapTime = lapTime;
				}
			}

		}

		// The difference is last minus best, so with a best of 30 s and a last lap of 32 s it is
		// +2 s, meaning slower. It is shown only once a best lap exists.
		lapTimeDifference = ((bestLapTime-lastLapTime)*-1);

		//check if it is slower than the best time
		if(lapTimeDifference>lastLapTime)
			lapTimeDifference = ((bestLapTime-lastLapTime)*1);

		if (bestLapTime != 0) {
			InGameUIManager.instance.InGameHUD.UpdateLapTimeDifference (lapTimeDifference);
			showDifference = true;
		}

		// Resets the player's checkpoint progress and points the player at the first checkpoint of
		// the next lap.
		for(int i=0; i<RaceHighScore.Count; i++){
			if(RaceHighScore[i].Name == Nickname){
				RaceHighScore[i].Lap++;
				RaceHighScore[i].CurrentCheckpoint = 0;
				PlayerControl.instance.setTargetCheckpoint(TrackManager.instance.CheckpointPositions[RaceHighScore[i].CurrentCheckpoint]);
			}
		}
		// Must run before the best lap is shown, since it can replace bestLapTime with this lap.
		// The run-up is no lap, so it is not taken.
		if (!isFirstLap)
			HandleBestLapTimes ();
		if (isCup) {
			InGameUIManager.instance.InGameHUD.UpdateLastLapTime (lastLapTime);
		} else {
			InGameUIManager.instance.InGameHUD.UpdateBestLapTime (bestLapTime);
		}

		// In GameScene the entry's Lap is then overwritten with the local lap counter.
		time += lastLapTime;

		if (IsActiveScene("GameScene")) {
			if (!isFirstLap) {
				lap++;

				for(int i=0; i<RaceHighScore.Count; i++){
					if(RaceHighScore[i].Name.Equals(Nickname)){
						RaceHighScore[i].Lap = lap;
					}
				}

			}
			InGameUIManager.instance.InGameHUD.UpdateLapCounter (lap);

			// On finishing, lap is clamped to LapsInRace, and the HUD shows lap - 1. Ghosts stop
			// and the player car stops racing. In a cup the result is also saved through
			// SaveHighScore.
			if (lap >= LapsInRace) {
				lap = LapsInRace;
				isRaceFinish = true;
				
				if(isCup)
					GhostManager.Instance.StopCupRecording();
                GhostManager.Instance.StopPlaying();

				PlayerControl.instance.FinishRace ();

				if (TutorialManager.instance != null) {
					if (TutorialManager.CurrentTutorialStage == TutorialManager.ForcedTutorialStages.Driving) {
						PlayerPrefs.SetInt ("TUTORIAL_STAGE", (int)TutorialManager.ForcedTutorialStages.FirstPopup);
					}
				}

				for(int i=0; i<RaceHighScore.Count; i++){
					if(RaceHighScore[i].Name.Equals(Nickname)){
						RaceHighScore[i].TotalRaceTime = Time.time - RaceStartTime;
		                RaceHighScore[i].bestSingleLapTime = bestSingleLapTime;
					}
				}

				// Every subscriber must be attached to OnRaceFinished before this point, since the
				// event is invoked directly.
				if (isOnline) {

					if(!isCup){
						InGameUIManager.instance.ToggleRaceOverDialog (true, FinishedRaceType.TimeAttackRewards);
						InGameUIManager.instance.HighscoreDialog.CheckPlayerResults(HighScores, bestLapTime, CurrentPlayerBestLap, CurrentPlayerLeaderboardPosition);

						OnRaceFinished (FinishedRaceType.TimeAttackRewards);

					}else if(isCup){
						InGameUIManager.instance.ToggleRaceOverDialog (true, FinishedRaceType.Cup);
						OnRaceFinished (FinishedRaceType.Cup);

						SaveHighScore();
					}
				}
				else {
					InGameUIManager.instance.ToggleRaceOverDialog (true, FinishedRaceType.Offline);
					OnRaceFinished (FinishedRaceType.Offline);
					InGameUIManager.instance.setScoreboardButtonInteractable(true);
				}

				InGameUIManager.instance.InGameHUD.UpdateLapCounter(lap - 1);
				InGameUIManager.instance.ShowPauseButton(false);
				InGameUIManager.instance.InGameHUD.HideControls();
			}
		}
		else if(IsActiveScene(3)) {//tracktest
			
			if (!isFirstLap) {
				lap++;
				for (int i = 0; i < RaceHighScore.Count; i++) {
					if (RaceHighScore [i].Name.Equals (Nickname)) {
						RaceHighScore [i].Lap = lap;
					}
				}
			}

			InGameUIManager.instance.InGameHUD.UpdateLapCounter (lap);
			if (lap >= LapsInRace) {
				lap = LapsInRace;
				isRaceFinish = true;
				if(SendTrackValues!=null){
					SendTrackValues.ghostData=GhostManager.Instance.GetGhostDataAsString();
					SendTrackValues.TotalTime =Time.time - RaceStartTime;
					SendTrackValues.TargetTime = bestLapTime;
				}

				PlayerControl.instance.StartWheelSpin(false);
				for(int i=0; i<RaceHighScore.Count; i++){
					if(RaceHighScore[i].Name.Equals(Nickname)){
						RaceHighScore[i].TotalRaceTime = Time.time - RaceStartTime;
						RaceHighScore[i].bestSingleLapTime = bestSingleLapTime;
					}
				}

				OnRaceFinished (FinishedRaceType.TrackTest);
				InGameUIManager.instance.ToggleRaceOverDialog (true, FinishedRaceType.TrackTest);

				InGameUIManager.instance.setScoreboardButtonInteractable(false);

				InGameUIManager.instance.InGameHUD.UpdateLapCounter(lap - 1);
				InGameUIManager.instance.ShowPauseButton(false);
				InGameUIManager.instance.InGameHUD.HideControls();
			}
		
		}
	}

	/// <summary>
	/// The first completed lap always becomes the best. Later laps replace it only when faster and
	/// non-zero. Outside cups the ghost recording is kept (true) for a new best and dropped (false)
	/// otherwise.
	/// </summary>
	private void HandleBestLapTimes()
	{
		if (bestLapTime == 0) {
			bestLapTime = lapTime;
			GameManagerBackendHandler.HighscoreSaved = false;
			if(!isCup)
                GhostManager.Instance.StopRecording(true);
		}
		else if (bestLapTime > lapTime && lapTime != 0) {
			bestLapTime = lapTime;
			if(!isCup)
                GhostManager.Instance.StopRecording(true);

		}else if (!isCup) {
			GhostManager.Instance.StopRecording(false);
		}
	}

	/// <summary>
	/// Counts the entries that have completed every lap; right after a car finishes, this equals
	/// its finishing place.
	/// </summary>
	private int CountPosition(){
		int thisScorePosition = 0;
		
		for (int i = 0; i < RaceHighScore.Count; i++) {
			
			if (RaceHighScore [i].Lap >= LapsInRace) {
				thisScorePosition++;
			}
		}
		return thisScorePosition;
	}
	//make sure to reset the highscore list before
	public void ResetHighscoreList()
	{
		HighScores = new List<MapHighscore>();
		CupStandingScores = new List<ScoreboardItem>();
		CurrentPlayerBestLap = 0;
		CurrentPlayerLeaderboardPosition = 0;
	}

	/// <summary>
	/// Offline, the lap is stored when it beats the saved one or when none is saved;
	/// PlayerPrefs.GetFloat returns 0 for a missing key. Otherwise bestLapTime is replaced by the
	/// stored value.
	/// </summary>
	public void SaveHighScore()
	{
		//Offline Leaderboards without Azure
		if (!isOnline)
		{
			if (bestLapTime < PlayerPrefs.GetFloat("bestLapTime"+ trackNum) || PlayerPrefs.GetFloat("bestLapTime"+ trackNum) <= 0)
			{
				PlayerPrefs.SetFloat("bestLapTime" + trackNum, bestLapTime);
				GameManagerBackendHandler.HighscoreSaved = false;
			}else
				bestLapTime = PlayerPrefs.GetFloat("bestLapTime" + trackNum);
		}
		//Online Leaderboards
		if (LogIn && trackNum != "-1") {
			string trackId = trackNum;
			print ("try set new bestLaptime: "+bestLapTime.ToString("F3")+" track: "+trackId);
			float totalTime = FindPlayersTotalTime();

			//Send to Leaderboards service.
			List<float> sendLapTimes = lapTimes;
			string cupId = null;
			string cupPoolId = null;

			if (isCup)
			{
                cupId = CupManager.SelectedCup.CupId;
                cupPoolId = CupManager.SelectedCup.CupPoolId;
                GameManagerBackendHandler.instance.AddHighScore(trackId, bestLapTime, selectedCar, totalTime, sendLapTimes, cupId, cupPoolId, SortBy.Total);
            }
			else
			{
                GameManagerBackendHandler.instance.AddHighScore(trackId, bestLapTime, selectedCar, totalTime, sendLapTimes, cupId, cupPoolId, SortBy.BestLap);
            }
		}


	}

	//ScoreBroadCast
	public void UpdateAndSetPlayerScore()
	{
		if (LogIn && !isCup && trackNum != "-1") {
			string trackId = trackNum;
			float totalTime = FindPlayersTotalTime();

			List<float> sendLapTimes = lapTimes;
			string cupId = null;
			string cupPoolId = null;
			GameManagerBackendHandler.instance.AddHighScore(trackId, bestLapTime, selectedCar, totalTime, sendLapTimes, cupId, cupPoolId, SortBy.BestLap);
		}
	}



	/// <summary>
	/// Returns the TotalRaceTime of the player's entry, or 0 when no entry has the player's name.
	/// </summary>
	private float FindPlayersTotalTime()
	{
		//find player total Time
		float racetime = 0;
		for(int i=0; i<RaceHighScore.Count; i++){
			if(RaceHighScore[i].Name.Equals(Nickname)){
				racetime = RaceHighScore[i].TotalRaceTime;
			}
		}
		return racetime;
	}

	/// <summary>
	/// Trims both lists to their first ten entries in their current order.
	/// </summary>
	public void SortHighScoreList()
	{
		//If it contains more than 10 scores remove them until there are 10. This is done so that the leaderboard
		//does not collapse if too many entries would've had to load in the case of a large amount of retries
		if (HighScores.Count > 10) {
			HighScores.RemoveRange (10, HighScores.Count - 10);
		}

		if (CupStandingScores.Count > 10)
		{
			CupStandingScores.RemoveRange(10, CupStandingScores.Count - 10);
		}
	}

	int checkPointCount = 0;

	/// <summary>
	/// The third checkpoint hit of a race clears isFirstLap, so the next line crossing counts as a
	/// lap; before that, finishLap treats crossings as the run-up.
	/// </summary>
	public void getCheckPoint(GameObject paramCheckPoint){

		if (TM) {
					checkPointCount++;
					if (checkPointCount >= 3 && isFirstLap == true) {
						isFirstLap = false;
					}
					TM.getCheckpoint(paramCheckPoint);
		}
	}

	public void getAiCheckPoint(string aiName ,GameObject paramCheckpoint){
		TM.getAiCheckPoint (aiName, paramCheckpoint);
	}

	/// <summary>
	/// bestLapTime is not reset here, because the level 3 and 4 setup sets or loads it before
	/// calling this.
	/// </summary>
	void setUpRace () {
		CancelInvoke ();
		isInMenu = false;
		isRaceStart = false;
		isRaceFinish = false;
		IsShowingRaceResults = false;
		lapStart = false;
		lapTime = 0;
		lapStartTime = 0;
		bestSingleLapTime = 0;
		GameManagerBackendHandler.FindHighScores = false;
		GameManagerBackendHandler.HighscoreSaved = false;
		ResetHighscoreList();
	}

	/// <summary>
	/// Clears the best lap and race entries so the next race starts from a fresh load.
	/// </summary>
	void setUpMenu () {
		isInMenu = true;
		isRaceStart = false;
		isRaceFinish = false;
		isInMenu = true;
		lapStart = false;
		lapTime = 0;
		bestLapTime = 0;
		lapStartTime = 0;
		RaceHighScore.Clear();
	}

	private bool isInMenu=true;

	public static Sprite CurrentTrackPreviewSpr;

	private static bool _isPaused = false;

	/// <summary>
	/// konverterer float til spesifikt format.
	/// </summary>
	public static string FloatToTime(float toConvert, string format)
	{
		switch (format) {
		case "#0:00.00":
			return string.Format ("{0:#0}:{1:00}.{2:000}", Mathf.FloorToInt (toConvert / MINUTE_IN_SECONDS), Mathf.FloorToInt (toConvert) % 60, Mathf.FloorToInt (toConvert * 1000F % 1000));
		case "0:00.00":
			return string.Format ("{0:#0}:{1:00}.{2:00}", Mathf.Floor (toConvert / MINUTE_IN_SECONDS), Mathf.Floor (toConvert) % 60, Mathf.Floor (toConvert * 100F % 100));
		case "00'00":
			return string.Format ("{0:00}'{1:000}", Mathf.Floor (toConvert) % 60, Mathf.Floor (toConvert * 1000F % 1000));
		case "00'00'00":
			return string.Format ("{0:#0}'{1:00}'{2:000}", Mathf.FloorToInt (toConvert / MINUTE_IN_SECONDS), Mathf.FloorToInt (toConvert) % 60, Mathf.FloorToInt (toConvert * 1000F % 1000));
		case "split":
			// Uses hundredths: 23.45 gives "23.45".
			return string.Format ("{0:0}.{1:00}", Mathf.Floor (toConvert) % 60, Mathf.Floor (toConvert * 100F % 100));
		default:
			return string.Format ("{0:#0}:{1:00}.{2:00}", Mathf.Floor (toConvert / MINUTE_IN_SECONDS), Mathf.Floor (toConvert) % 60, Mathf.Floor (toConvert * 100F % 100));


		}



	}

	public void setHighScoresInTextFields(){
		for (int i = 0; i < HighScores.Count; i++) {
		}
	}

	public void setLogIn(bool paramStatus){			
		PanelSliderButtonHandler.instance.SetButtons();
	}


	public void setIsCup(bool paramValue){
		isCup = paramValue;
	}

	/// <summary>
	/// Finishers get points by their place in the list, skipping unfinished entries before them.
	/// With four entries where only the second is unfinished, the finishers take places 0, 1 and 2,
	/// and the unfinished one takes the points at index 3.
	/// </summary>
	public void setRacePoints(){

		//Check if the last players has not finished the track
		int notfinishCounter = 0;
		for (int i = 0; i < RaceHighScore.Count; i++) {

			if (RaceHighScore [i].Lap < LapsInRace) {
				notfinishCounter++;
			} else {
				CupManager.instance.setDriverPoints (TestCupPoints [i - notfinishCounter], RaceHighScore [i].Name);
			}
		}
		print ("notfinishCounter: " + notfinishCounter);
		if (notfinishCounter > 0) {
			for (int i = 0; i < notfinishCounter; i++) {
				CupManager.instance.setDriverPoints (TestCupPoints [RaceHighScore.Count - i - 1], RaceHighScore.FindAll (x => x.Lap < LapsInRace) [i].Name);
			}
		}

	}

	/// <summary>
	/// Returns to the main menu only when a cup ends while the race menu window is open.
	/// </summary>
	public void CupEndUI(){
		if (CurrentWindow == Window.RaceMenu && isCup && UIManager.instance!=null) {
			UIManager.instance.ToggleMainMenu ();
		}
	}
}
