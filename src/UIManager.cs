using System.Linq;
using RaceCentral.Azure;
using RaceCentral.System;
using RaceCentral.UI;
using UnityEngine;
using UnityEngine.UI;
using static RaceCentral.Enums;

/// <summary>
/// Root of the main menu UI on "MainMenuGUI": the start screen, the menus (indexed by the
/// Constants menu numbers), the race menu's tracks and modes, the leaderboard panel and the
/// loading icons.
/// </summary>
public class UIManager : MonoBehaviour
{
    private static UIManager _instance;

    public static UIManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<UIManager>();
            }
            return _instance;
        }
    }

    public TopBarMenuUI TopBarMenuUI;
    public GarageMenuUI GarageMenuUI;
    public RaceMenuUI RaceMenuUI;
    public GameObject[] Menus;
    public GameObject LeaderboardPanel;
    public Button PlayButton;
    public Button JoinButton;
    public GameObject CupPanel;
    public Text TapToContinueText;
    public LoadingIcon TrackLoadingIcon;
    public LoadingIcon ScoreLoadingIcon;
    public GameObject OnlineTrackSelect;
    public GameObject OfflineTrackSelect;
    public RectTransform OnlineTrackPanel;
    public RectTransform OfflineTrackPanel;
    public GameObject TrackPreviewPrefab;
    public float TrackDistance = 300f;
    public Transform SelectedCarHolder;
    public RateBar RateBar;

    private bool tapToContinue;
    /// <summary>
    /// Start fetches reported so far: tracks, cups and mail.
    /// </summary>
    private int startLoadsReady;

    void Start()
    {
        // A restarted session keeps the first session's tracks and does not fetch them again.
        if (OnlineTrackHandler.instance != null && OnlineTrackHandler.instance.isFoundOnlineTracks())
        {
            startLoadsReady++;
        }
        // Back from a race or the editor the menu opens directly; a new session starts at the
        // start screen.
        if (GameManager.CurrentWindow == Window.StartMenu)
        {
            ShowMenu(Constants.START_MENU);
        }
        else
        {
            ToggleMainMenu();
        }
    }

    void ShowMenu(int menu)
    {
        for (int i = 0; i < Menus.Length; i++)
        {
            Menus[i].SetActive(i == menu);
        }
    }

    void SetWindow(Window window)
    {
        GameManager.PreviousWindow = GameManager.CurrentWindow;
        GameManager.CurrentWindow = window;
    }

    public void setTabToContinue(string text, bool isTapToContinue)
    {
        TapToContinueText.text = text;
        tapToContinue = isTapToContinue;
    }

    /// <summary>
    /// The start screen's tap: works once loading is over or has failed.
    /// </summary>
    public void TapToContinue()
    {
        if (tapToContinue)
        {
            ToggleMainMenu();
        }
    }

    public void CheckStartLoadingReady()
    {
        startLoadsReady++;
        if (startLoadsReady == 3)
        {
            setTabToContinue(Constants.TAB_TO_CONTINUE, true);
        }
    }

    public void ToggleMainMenu()
    {
        // Hats picked in the garage are kept only in memory until saved here.
        if (GameManager.CurrentWindow == Window.GarageMenu)
        {
            DataUtils.SavePlayerData();
        }
        SetWindow(Window.MainMenu);
        GameManager.isCup = false;
        ShowMenu(Constants.MAIN_MENU);
        UIDialogManager.instance.ToggleAllDialogsOff();
        // Until the forced tutorial is done it resumes at its kept stage whenever the main menu
        // opens.
        if (TutorialManager.instance != null && PlayerPrefs.GetInt(Constants.KEY_TUTORIAL_DONE) == 0)
        {
            TutorialManager.instance.SetTutorialProgress();
        }
    }

    public void ToggleGaragePanel()
    {
        SetWindow(Window.GarageMenu);
        ShowMenu(Constants.GARAGE_MENU);
        CarSelectHandler.instance.UpdateCarsMaterials();
        CarSelectHandler.instance.SelectCar(CarSelectHandler.instance.GetLastUsedCar());
    }

    public void ToggleTimeAttackMenu()
    {
        GameManager.isOnline = true;
        GameManager.isCup = false;
        OpenRaceMenu();
        BuildTrackPreviews(OnlineTrackHandler.OnlineTracksIDs.Take(OnlineTrackHandler.NumOfTracks).ToArray());
    }

    public void ToggleCupMenu()
    {
        GameManager.isOnline = true;
        GameManager.isCup = true;
        OpenRaceMenu();
        ToggleCupRacePanels();
        CupBackendHandler.instance.GetOnlineCupTracks();
    }

    public void ToggleOfflineMenu()
    {
        GameManager.isOnline = false;
        GameManager.isCup = false;
        OpenRaceMenu();
        SelectTrack(OfflineTrackPanel.GetChild(0).name);
    }

    void OpenRaceMenu()
    {
        SetWindow(Window.RaceMenu);
        ShowMenu(Constants.RACE_MENU);
        OnlineTrackSelect.SetActive(GameManager.isOnline);
        OfflineTrackSelect.SetActive(!GameManager.isOnline);
        LeaderboardPanel.SetActive(GameManager.isOnline);
        CupPanel.SetActive(false);
        RaceMenuUI.TrackSelectLayout.SetActive(true);
        CarPreviewHandler.instance.CreateCarPreview();
        CheckPlayButton();
    }

    /// <summary>
    /// One preview per online track id, named after it, in a row the track selector snaps along;
    /// the first becomes the selected track.
    /// </summary>
    void BuildTrackPreviews(string[] trackIds)
    {
        while (OnlineTrackPanel.childCount > 0)
        {
            Transform old = OnlineTrackPanel.GetChild(0);
            old.SetParent(null);
            Destroy(old.gameObject);
        }

        RectTransform[] tracks = new RectTransform[trackIds.Length];
        for (int i = 0; i < trackIds.Length; i++)
        {
            GameObject preview = Instantiate(TrackPreviewPrefab);
            preview.name = trackIds[i];
            preview.transform.SetParent(OnlineTrackPanel);
            preview.transform.localScale = Vector3.one;
            tracks[i] = preview.GetComponent<RectTransform>();
            tracks[i].anchoredPosition = new Vector2(i * TrackDistance, 0);
        }
        OnlineTrackPanel.GetComponentInParent<ScrollRectSnap>().SetObjectsTransforms(tracks);
        trackSelectControl.instance.setOnlineTracks(tracks);

        if (trackIds.Length > 0)
        {
            SelectTrack(trackIds[0]);
        }
    }

    /// <summary>
    /// The track under the selector: its preview loads it into GameManager's track arrays, and
    /// the target time, rating and leaderboard follow it.
    /// </summary>
    public void SelectTrack(string name)
    {
        GameManager.trackNum = name;
        Transform panel = GameManager.isOnline ? OnlineTrackPanel : OfflineTrackPanel;
        for (int i = 0; i < panel.childCount; i++)
        {
            if (panel.GetChild(i).name == name)
            {
                panel.GetChild(i).GetComponent<MapPreviewManager>().UpdatePreview();
            }
        }

        if (GameManager.isOnline)
        {
            if (!GameManager.isCup)
            {
                GameManager.selectedTrackTargetTime = OnlineTrackHandler.OnlineTracksTargetTimes[OnlineTrackHandler.instance.GetTrackIndexWithID(name)];
                RaceMenuUI.TargetTime.text = GameManager.FloatToTime(GameManager.selectedTrackTargetTime, "#0:00.00");
                RateBar.UpdateRateBar();
            }
            LeaderboardDialog board = LeaderboardPanel.GetComponent<LeaderboardDialog>();
            board.DeleteAllScores();
            board.ResetScoreFoundList();
            board.ShowModeBoard(GameManager.isCup);
        }
    }

    /// <summary>
    /// The race button: the selected track is already in GameManager's arrays.
    /// </summary>
    public void StartRace()
    {
        if (GameManager.isCup)
        {
            for (int i = 0; i < CupManager.instance.GetDailyCount(); i++)
            {
                if (CupManager.instance.GetDailyID(i) == GameManager.trackNum)
                    CupManager.instance.setCurrentRace(i);
            }
        }
        GameManager.NextScene = "GameScene";
        TransitionManager.instance.CloseScene();
    }

    public void OpenTrackEditor()
    {
        SetWindow(Window.TrackEditor);
        GameManager.NextScene = "TrackEditor";
        TransitionManager.instance.CloseScene();
    }

    public void SetSelectCar(GameObject carBody)
    {
        for (int i = 0; i < SelectedCarHolder.childCount; i++)
        {
            Destroy(SelectedCarHolder.GetChild(i).gameObject);
        }
        GameObject car = Instantiate(carBody);
        car.name = carBody.name;
        car.transform.SetParent(SelectedCarHolder);
        car.transform.localPosition = Vector3.zero;
        car.transform.localScale = Vector3.one * Constants.CARPREVIEW_SCALE;
    }

    /// <summary>
    /// Racing needs an owned car and, in a cup, a joined cup.
    /// </summary>
    public void CheckPlayButton()
    {
        bool owned = PlayerProgression.PurchasedCars.Any(x => x.Code == GameManager.selectedCar.Code);
        PlayButton.interactable = owned && (!GameManager.isCup || (CupManager.SelectedCup != null && CupManager.SelectedCup.Participated));
    }

    /// <summary>
    /// In a cup the join panel shows until the selected cup is joined, then the cup's tracks. A cup
    /// that follows an ended one can be joined though the ended one's join left the button off.
    /// </summary>
    public void ToggleCupRacePanels()
    {
        bool joined = CupManager.SelectedCup != null && CupManager.SelectedCup.Participated;
        CupPanel.SetActive(GameManager.isCup && !joined);
        JoinButton.interactable |= !joined;
        RaceMenuUI.TrackSelectLayout.SetActive(!GameManager.isCup || joined);
        if (GameManager.isCup && joined)
        {
            string[] ids = new string[CupManager.instance.GetDailyCount()];
            for (int i = 0; i < ids.Length; i++)
            {
                ids[i] = CupManager.instance.GetDailyID(i);
            }
            BuildTrackPreviews(ids);
        }
        CheckPlayButton();
    }

    public void JoinSelectedCup()
    {
        CupBackendHandler.instance.JoinCup(CupManager.SelectedCup.CupId);
    }

    public void setJoinButtonInteractable(bool value)
    {
        JoinButton.interactable = value;
    }

    public void ToggleSidePanel()
    {
        UIDialogManager.instance.SidePanelAnimHandler.ToggleSidePanel();
    }

    public void ShowTrackLoadingIcon()
    {
        TrackLoadingIcon.gameObject.SetActive(true);
    }

    public void HideTrackLoadingIcon()
    {
        TrackLoadingIcon.gameObject.SetActive(false);
    }

    public void FailLoadTracksIcon()
    {
        TrackLoadingIcon.gameObject.SetActive(true);
        TrackLoadingIcon.FailLoad();
    }

    public void ShowScoreLoadingIcon()
    {
        ScoreLoadingIcon.gameObject.SetActive(true);
    }

    public void HideScoreLoadingIcon()
    {
        ScoreLoadingIcon.gameObject.SetActive(false);
    }

    public void FailLoadScoresIcon()
    {
        ScoreLoadingIcon.gameObject.SetActive(true);
        ScoreLoadingIcon.FailLoad();
    }
}
