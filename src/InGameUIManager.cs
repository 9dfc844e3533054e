/*
 * Runs the in-race user interface: it swaps cameras, shows and hides menu panels, and moves the
 * player from race start through pause, race over, retry and next race, or back to a menu. Most
 * methods record the move in GameManager's static PreviousWindow/CurrentWindow pair and then call
 * ToggleWindow, which activates only the Menus entry whose object name matches the window.
 * Starting another race copies comma-separated track data from CupManager or OnlineTrackHandler
 * into GameManager's static track arrays, sets GameManager.NextScene and asks TransitionManager to
 * close the scene. Paid retries spend one ticket through the currency API, and the rest of the
 * flow runs in InGameBackendHandler callbacks.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using DG.Tweening;
using RaceCentral;
using RaceCentral.UI;
using static RaceCentral.Enums;
using Bellaria;
using Bellaria.Azure;
using Bellaria.AnalyticsSystem;
using Bellaria.AdsSystem;
using SmartLocalization;
using RaceCentral.Azure;
using RaceCentral.Azure.Models;

public class InGameUIManager : MonoBehaviour {

    private static InGameUIManager _instance;

    /// <summary>
    /// Found lazily with FindObjectOfType on first access and cached. If no instance exists in the
    /// scene it returns null and searches again on the next access.
    /// </summary>
    public static InGameUIManager instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<InGameUIManager>();
            }

            return _instance;
        }
    }
    /// <summary>
    /// Enabled whenever the race over dialog is toggled; nothing here turns it off again.
    /// </summary>
    public Image Mask;
    /// <summary>
    /// Enabled by SetUp at race start, while PlayCamera is disabled; SwitchCameras flips both.
    /// </summary>
    public Camera TrackingCamera;

    public Camera PlayCamera;
	public Camera GUICamera;

	// ------------------ MENUS ------------------ //
	public GameObject[] Menus;

	public GameObject RaceStartDialog;
	public GameObject RaceOverDialog;
    public InGameHUD InGameHUD;
    public HighscoreDialog HighscoreDialog;
    public GameObject TutorialPanel;

    public InGameAnimationHandler AnimationHandler;

    public GameObject PauseButton;
    public GameObject TapToStartButton;
    public GameObject PublishButton;

    public Button RetryButton;
    public Button NextButton;

	private Camera mainCamera;
    private bool FoundScores = false;

    private AiCars aicars;

    private void OnDisable() {
    }

    void Start() {
        SetUp();
    }

    /// <summary>
    /// Set up the initial start event events.
    /// 
    /// </summary>
    private void SetUp() {
		// The window state is recorded before any panel work, so later code reading CurrentWindow
		// sees InGame.
		GameManager.PreviousWindow = GameManager.CurrentWindow;
		GameManager.CurrentWindow = Enums.Window.InGame;
 
        InGameHUD.HideControls();
        // switch to race camera
        PlayCamera.enabled  = false;
        // The race opens on the tracking camera with the HUD controls hidden and the start panel
        // shown.
        TrackingCamera.enabled = true;
        // Set up the in_race menu
		ToggleRaceStartPanel(true);
        InGameHUD.InitHud(GameManager.isCup);
        HighscoreDialog.Init();

        // Backend lookups are skipped in the TrackTest scene. Online, high scores are requested
        // and, in cup mode, the retry button stays disabled until
        // setScoreboardButtonInteractable(true) is called.
        if (!GameManager.IsActiveScene("TrackTest")) {
            if (GameManager.isOnline) { // jos onlinepeli niin haetaan HighScoret
                GameManagerBackendHandler.instance.GetHighScores(); // <- disablaa scoreboardit
                setScoreboardButtonInteractable(false);
            } else {
                // GameObject.Find returns null if no object named GameManager exists, and the
                // GetComponent call would then throw.
                aicars = GameObject.Find("GameManager").GetComponent<AiCars>();
            }
        }
     
        // Null-checked here, unlike the later calls to TransitionManager.instance, which assume it
        // exists.
        if(TransitionManager.instance != null) {
            TransitionManager.instance.OpenScene();
        }
    }

    /// <summary>
    /// Toggle the window from a enum window type
    /// </summary>
    /// <param name="paramWindow"></param>
    public void ToggleWindow(Enums.Window paramWindow) {
		for (int i = 0; i < Menus.Length; i++) {
			// Example: Window.PausePanel gives "PausePanel", so only the menu object with that
			// name is activated and all others are hidden. If no name matches, every menu is
			// hidden.
			if (Menus[i].name.Equals(paramWindow.ToString())) {
                Menus[i].SetActive(true);
			} else {
				Menus[i].SetActive(false);
			}
		}
    }

    public void SwitchCameras() {
        PlayCamera.enabled = !PlayCamera.enabled;
        TrackingCamera.enabled = !TrackingCamera.enabled;
        // Deactivating the tracking camera's GameObject means a second call re-enables its
        // component, but the camera stays inactive.
        TrackingCamera.gameObject.SetActive(false);
    }

    public void StartRace() {
        
        GameManager.PreviousWindow = GameManager.CurrentWindow;
        GameManager.CurrentWindow = Enums.Window.InGame;
        ToggleWindow(GameManager.CurrentWindow);        

        // The key defaults to 0 when unset, so a first run takes the tutorial path. There the
        // start panel stays open and the countdown is not started from here.
        int value = PlayerPrefs.GetInt("TUTORIAL_DONE", 0);

        if (value == 0) {
            ToggleTutorial(true);
        }
        else {
            ToggleRaceStartPanel(false);
            RaceCountdown.instance.SetUpRaceStart();
        }
    }

    /// <summary>
    /// When tutorial has completed and future tutorials need to appear, this communicates with the tutorial manager
    /// </summary>
    /// <param name="open"></param>
    public void ToggleTutorial(bool open) {
        // Hides the tap-to-start button and advances the forced tutorial whichever value open has.
        TapToStartButton.SetActive(false);

        TutorialManager.instance.ProgressForcedTutorial();
    }

    /// <summary>
    /// Toggle the pause window
    /// </summary>
    /// <param name="paramPause"></param>
    public void TogglePauseWindow(bool paramPause) {
        // Both branches do the same steps in mirror image. Pausing shows PausePanel, mutes sound
        // and hides the pause button; resuming returns to the InGame window and reverses each
        // step.
        if (paramPause) {
            GameManager.PreviousWindow = GameManager.CurrentWindow;
            GameManager.CurrentWindow = Enums.Window.PausePanel;
            ToggleWindow(GameManager.CurrentWindow);
            // Stop sound
            GameSoundManager.instance.TogglePause(paramPause);
            ShowPauseButton(false);
            GameManager.IsPaused = true;
        } else {
            GameManager.PreviousWindow = GameManager.CurrentWindow;
            GameManager.CurrentWindow = Enums.Window.InGame;
            ToggleWindow(GameManager.CurrentWindow);
            // Resume sound
            GameSoundManager.instance.TogglePause(paramPause);
            ShowPauseButton(true);
            GameManager.IsPaused = false;
        }

    }

    /// <summary>
    /// Toggle the race over window
    /// </summary>
    /// <param name="open"></param>
    /// <param name="type"></param>
    public void ToggleRaceOverDialog(bool open, FinishedRaceType type)
    {
        // The HUD is hidden and its object deactivated before any result panel is shown.
        InGameHUD.HideControls();
        InGameHUD.gameObject.SetActive(false);

        // Each listed type opens the result panel with that same type. Any other FinishedRaceType
        // shows no result panel, though the dialog and mask below are still set.
        switch (type)
        {
            //Timeattack
            case FinishedRaceType.TimeAttackRewards:
                HighscoreDialog.ShowResultPanel(type);
                break;
            // Cup race
            case FinishedRaceType.Cup:
                HighscoreDialog.ShowResultPanel(type);
                break;
            // Track test
            case FinishedRaceType.TrackTest:
                // In a track test with no map name, the publish button is hidden, provided one is
                // assigned.
                if (string.IsNullOrEmpty(GameManager.SendTrackValues.MapName) && PublishButton != null)
                    PublishButton.SetActive(false);
                HighscoreDialog.ShowResultPanel(type);
                break;
            //offline
            case FinishedRaceType.Offline:
                HighscoreDialog.ShowResultPanel(type);
                break;
        }

        RaceOverDialog.SetActive(open);
            // The mask is enabled whether open is true or false.
            Mask.enabled = true;
    }

    public void ToggleTrackRateDialog(bool open) {
    }



    public void ToggleLapTimePanel() {
        GameManager.PreviousWindow = GameManager.CurrentWindow;
        GameManager.CurrentWindow = Enums.Window.LapTimesPanel;
        ToggleWindow(GameManager.CurrentWindow);
    }

    // Toggle whether or not the race start panel is visible
    public void ToggleRaceStartPanel(bool open) {
        RaceStartDialog.SetActive(open);
    }

    public void ShowPauseButton(bool paramShow) {
        PauseButton.SetActive(paramShow);
    }

    /// <summary>
    /// Any positive price spends exactly one ticket, so RetryRace(1) and RetryRace(5) both spend
    /// one. The default of 0 spends nothing.
    /// </summary>
    public void RetryRace(int paramPrice = 0) {
        // Lataa uudelleen current scene
        if (paramPrice > 0)
            RaceCentralClient.CurrencyApi.UseTickets(1, InGameBackendHandler.instance.RetryCallBack); // -1 Tiketti

        CustomAnalyticEvents.SendCustomData("GameEvent", "inRace", "retry");

		// The race flags are reset to finished, not started and unpaused before the scene closes.
		// The high score list is cleared after the close call.
		GameManager.isRaceStart = false;
		GameManager.isRaceFinish = true;
		GameManager.IsPaused = false;

        TransitionManager.instance.CloseScene();

        GameManager.RaceHighScore.Clear();
    }



    public void PauseMenuRetryButton()
    {
        // The retry from the pause menu is free because it passes the default price of 0.
        RetryRace();
    }



    // Retry the race.
    public void RaceOverRetryButton() {
        // At least one ticket is needed. Confirming the popup calls RetryRace(1), which spends it;
        // with no tickets only a notification appears.
        if (PlayerProgression.Tickets >= 1) {
            PopupManager.instance.Setup(
                delegate { RetryRace(1); },
                PopupTypes.Confirmation,
                "Retrying costs 1 ticket\n Try again?",
                null);
            PopupManager.instance.OpenPopup(true);
        } else {
            PopupManager.instance.Setup(null, PopupTypes.Notification, "Not enough tickets!", null);
            PopupManager.instance.OpenPopup(true);
            // Ei ole tarpeeksi tikettejä.
        }
    }

    /// <summary>
    /// Update the current position text.
    /// </summary>
    /// <param name="paramPosition"></param>
	public void UpdateCurrentPositionText(int paramPosition) {
	}

    /// <summary>
    /// Performance callback function
    /// </summary>
    public void SendScoresAgain() {
        // The GameManager component is looked up by object name on every call.
        GameObject.Find("GameManager").GetComponent<GameManager>().SaveHighScore();
    }

    public void setScoreboardButtonInteractable(bool paramValue) {
        // Only the retry button, and only in cup mode, takes paramValue.
        if (GameManager.isCup) {
            RetryButton.interactable = paramValue;
        }
    }

    /// <summary>
    /// When the next race button is clicked
    /// </summary>
    public void NextRace() {
        // Online time attack: the current track ID is mapped to its list index and the next index
        // is tried. Example: at index 2 of 5 tracks, index 3 is below 5 and starts. At index 4,
        // index 5 fails the bound and only a log line is written. A null tier entry starts the
        // race for free; otherwise a paid replay is offered.
        if (GameManager.isOnline && !GameManager.isCup) {
                int selectedTrackIndex = OnlineTrackHandler.instance.GetTrackIndexWithID(GameManager.trackNum);
                int nextRaceIndex = selectedTrackIndex + 1;
            if (nextRaceIndex < OnlineTrackHandler.NumOfTracks) {
                if(OnlineTrackHandler.OnlineTracksTiers[nextRaceIndex] == null) {
                    StartTimeAttackRace(nextRaceIndex);
                }
                else {
                    Debug.Log("NextRace is allready driven! Ask want player use ticket!");

                    PopupManager.instance.Setup(
                        delegate {
                            StartTimeAttackRace(nextRaceIndex, true);
                        },
                        PopupTypes.Confirmation,
                        "You have already finished the incoming track!\nRetrying costs 1 ticket\n Try again?",
                        null);
                    PopupManager.instance.OpenPopup(true);

                    // The analytics event is sent only on the path that offers a paid replay.
                    CustomAnalyticEvents.SendCustomData("GameEvent", "inRace", "next");
                }
            }
            else {
                Debug.Log("Last track on list!");
            }
        }
        else if (GameManager.isOnline && GameManager.isCup)
        {
            print("CurrentRace: " + CupManager.instance.GetCurrentRace());
            // Example: with 3 daily races and current race 1, next is 2 and 3 > 2, so it proceeds.
            // With current race 2, next is 3, which fails the check and is only logged.
            int nextRace = CupManager.instance.GetCurrentRace() + 1;

            if (CupManager.instance.GetDailyCount() > nextRace) // Raceindex(0)
            {
                if (!CupManager.instance.IsDailyTrackCompleted(nextRace)) // Raceindex(0+)
                {
                    StartCupRace(nextRace);
                }
                else
                {
                    Debug.Log("NextRace is allready driven! Ask want player use ticket!");

                    PopupManager.instance.Setup(
                    delegate {
                        StartCupRace(nextRace, true);
                    },
                    PopupTypes.Confirmation,
                    "You have already finished the incoming track!\nRetrying costs 1 ticket\n Try again?",
                    null);
                    PopupManager.instance.OpenPopup(true);
                }
            }
            else
            {
                Debug.Log("This is last race!");
            }
        }
        else
        {
            // Offline and other modes have no next race action and only log.
            Debug.Log("ERROR: Tähän modiin ei ole vielä nextrace toimintoa!");
        }
    }

    /// <summary>
    /// When paramIsDriven is false, the cup's current race and track ID are set and the track is
    /// loaded at once. When it is true, one ticket is spent and NextCupRaceCallBack continues the
    /// flow, so this method does not load the track in that branch.
    /// </summary>
    public void StartCupRace(int paramNextRace, bool paramIsDriven = false) {

        if (!paramIsDriven)
        {
            GameManager.trackNum = CupManager.instance.GetDailyID(paramNextRace);
            CupManager.instance.setCurrentRace(paramNextRace);

            string[] Track_Blocks = CupManager.instance.GetDailyTrackBlocks(paramNextRace).Split(',');
            // Each loop's bound comes from a GameManager array length, not from the split result.
            // A shorter list throws IndexOutOfRangeException, and a non-numeric entry makes
            // Int32.Parse throw FormatException. Example: "3,0,7" into a length-3 array gives 3,
            // 0, 7.
            for (int i = 0; i < GameManager.Track.Length; i++)
            {
                GameManager.Track[i] = System.Int32.Parse(Track_Blocks[i]);
            }

            string[] Track_Rotation = CupManager.instance.GetDailyTrackRotations(paramNextRace).Split(',');
            for (int i = 0; i < GameManager.Track_rotates.Length; i++)
            {
                GameManager.Track_rotates[i] = System.Int32.Parse(Track_Rotation[i]);
            }

            string[] Track_Block_Type = CupManager.instance.GetDailyTrackTypes(paramNextRace).Split(',');
            for (int i = 0; i < GameManager.Track_rotates.Length; i++)
            {
                GameManager.Track_Block_Type[i] = System.Int32.Parse(Track_Block_Type[i]);
            }
            GameManager.NextScene = "GameScene";
            TransitionManager.instance.CloseScene();
        }
        else if (PlayerProgression.Tickets >= 1)
        {
            RaceCentralClient.CurrencyApi.UseTickets(1, InGameBackendHandler.instance.NextCupRaceCallBack);
        }
        else
        {
            PopupManager.instance.Setup(null, PopupTypes.Notification, "Not enough tickets!", null);
            PopupManager.instance.OpenPopup(true);
            // Ei ole tarpeeksi tikettejä.
        }

    }

    /// <summary>
    /// Follows the same pattern as StartCupRace, but reads OnlineTrackHandler's parallel arrays at
    /// paramNextRace and also sets the target time. A paid replay continues in
    /// NextTimeAttackRaceCallBack.
    /// </summary>
    public void StartTimeAttackRace(int paramNextRace, bool paramIsDriven = false) {

        if (!paramIsDriven) {
            GameManager.trackNum = OnlineTrackHandler.OnlineTracksIDs[paramNextRace];
            GameManager.selectedTrackTargetTime = OnlineTrackHandler.OnlineTracksTargetTimes[paramNextRace];

            string[] Track_Blocks = OnlineTrackHandler.OnlineTracksBlocks[paramNextRace].Split(',');
            for (int i = 0; i < GameManager.Track.Length; i++) {
                GameManager.Track[i] = System.Int32.Parse(Track_Blocks[i]);
            }

            string[] Track_Rotation = OnlineTrackHandler.OnlineTracksRotations[paramNextRace].Split(',');
            for (int i = 0; i < GameManager.Track_rotates.Length; i++) {
                GameManager.Track_rotates[i] = System.Int32.Parse(Track_Rotation[i]);
            }

            string[] Track_Block_Type = OnlineTrackHandler.OnlineTracksTypes[paramNextRace].Split(',');
            for (int i = 0; i < GameManager.Track_rotates.Length; i++) {
                GameManager.Track_Block_Type[i] = System.Int32.Parse(Track_Block_Type[i]);
            }
            GameManager.NextScene = "GameScene";
            TransitionManager.instance.CloseScene();
        }
        else if (PlayerProgression.Tickets >= 1) {
            RaceCentralClient.CurrencyApi.UseTickets(1, InGameBackendHandler.instance.NextTimeAttackRaceCallBack);
        }
        else {
            PopupManager.instance.Setup(null, PopupTypes.Notification, "Not enough tickets!", null);
            PopupManager.instance.OpenPopup(true);
            // Ei ole tarpeeksi tikettejä.
        }
    }







    /// <summary>
    /// The cup is finished. Set the track and back to main menu
    /// </summary>
    public void FinishCup() {
        // CupManager is told first, then the track and rotation arrays are zeroed. The menu is
        // reached by loading the preloader scene directly rather than through TransitionManager.
        CupManager.instance.FinishCup();

        GameManager.CurrentWindow = Enums.Window.MainMenu;
        for (int i = 0; i < GameManager.Track.Length; i++) {
            GameManager.Track[i] = 0;
        }

        for (int i = 0; i < GameManager.Track_rotates.Length; i++) {
            GameManager.Track_rotates[i] = 0;
        }
        GameManager.NextScene = "MenuScene";
        GameManager.LoadScene("preloader", false);
    }

    public void setFoundScores(bool paramValue) {
        FoundScores = paramValue;
    }

    /// <summary>
    /// Rate the track
    /// </summary>
    /// <param name="paramThumbsUp"></param>
    public void RateTrack(bool paramThumbsUp) {
        // Sends the rating for the current track, then picks the online or offline high score
        // window from FindHighScores. Only the window state is recorded; no panel is toggled here.
        GameManagerBackendHandler.instance.RateTrack(paramThumbsUp, GameManager.trackNum);
        ToggleTrackRateDialog(false);

        if (GameManagerBackendHandler.FindHighScores) {
            GameManager.PreviousWindow = Enums.Window.InGame;
            GameManager.CurrentWindow = Enums.Window.OnlineHighscorePanel;
        } else {
            GameManager.PreviousWindow = Enums.Window.InGame;
            GameManager.CurrentWindow = Enums.Window.OfflineHighscorePanel;
        }
    }

    public void SwitchScoreboard() {
        // Flips between the two high score windows. Any other current window is left unchanged.
        if (GameManager.CurrentWindow == Enums.Window.OnlineHighscorePanel) {
            GameManager.CurrentWindow = Enums.Window.OfflineHighscorePanel;

        } else if (GameManager.CurrentWindow == Enums.Window.OfflineHighscorePanel) {
            GameManager.CurrentWindow = Enums.Window.OnlineHighscorePanel;
        }
    }

    /// <summary>
    /// Back to main menu
    /// </summary>
    public void BackToMenu() {
        // Stops pending Invoke calls on this component before leaving the race.
        CancelInvoke();

        GameManager.IsPaused = false;
        GameManager.instance.ResetHighscoreList();

        GameManager.PreviousWindow = Enums.Window.InGame;
        GameManager.CurrentWindow = Enums.Window.InGame;

        GameManager.isRaceFinish = true;

        // isOnline is checked first, so an online session goes to the menu even if isTestTrack is
        // set. Online and offline both zero the track and rotation arrays before going to
        // MenuScene.
        if (GameManager.isOnline) {
            // Reset track
            for (int i = 0; i < GameManager.Track.Length; i++) {
                GameManager.Track[i] = 0;
            }

            for (int i = 0; i < GameManager.Track_rotates.Length; i++) {
                GameManager.Track_rotates[i] = 0;
            }

            GameManager.NextScene = "MenuScene";
            TransitionManager.instance.CloseScene();
        }
        else if (GameManager.isTestTrack)
        {
            // The test track path returns to the editor and leaves the track arrays untouched.
            GameManager.CurrentWindow = Enums.Window.TrackEditor;
            GameManager.NextScene = "TrackEditor";
            TransitionManager.instance.CloseScene();
        }
        else {
            for (int i = 0; i < GameManager.Track.Length; i++) {
                GameManager.Track[i] = 0;
            }

            for (int i = 0; i < GameManager.Track_rotates.Length; i++) {
                GameManager.Track_rotates[i] = 0;
            }


            GameManager.NextScene = "MenuScene";
            TransitionManager.instance.CloseScene();

        }
    }
    public void ShowAd()
    {
        // Searched for on each call; FindObjectOfType returns null if no AdsSystem exists in the
        // scene.
        FindObjectOfType<AdsSystem>().ShowRewardedAd();
    }
     
    public void StartScreenTransition() {
        AnimationHandler.AnimateScreenTransitionFull();
    }

    public void ScreenTransitionOpenFrames() {
        HighscoreDialog.ContinueToScoreBoards();
    }

    public void ClearSendTrackValues() {
        // Replaces the shared static object with a new instance rather than clearing fields on the
        // old one.
        GameManager.SendTrackValues = new EditorMapData();
    }
}
