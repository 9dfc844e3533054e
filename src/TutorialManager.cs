/*
 * Runs a tutorial character through scripted steps in the menu, race and track-editor scenes, and
 * keeps its progress in PlayerPrefs. The forced tutorial moves through GameStart, TimeAttack,
 * Driving and Garage in that order. Taps on the tutorial button or on highlighted controls call
 * ProgressForcedTutorial, which goes through ContinueForcedTutorial to a stage method; that method
 * blocks or unblocks UI and then calls UpdateTutorialScreen to type the text and advance
 * forcedStep. The MyTracks tutorial uses the same pattern through ProgressSingleTutorial and
 * MyTracksTutorial, sharing forcedStep, the TUTORIAL_STEP key and the stageDone, closeTutorial and
 * executableFunction fields. Because the object survives scene loads, OnLevelWasLoaded must rebind
 * the UI references before a stage method uses them.
 */
using System.Collections;
using System.Collections.Generic;
using static RaceCentral.Enums;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Linq;
using UnityEngine.Events;
using RaceCentral.Azure;

public class TutorialManager : MonoBehaviour
{

    /// <summary>
    /// Stored as an int under TUTORIAL_STAGE (NotStarted 0, GameStart 1, TimeAttack 2, Driving 3,
    /// Garage 4, Done 5), so reordering or inserting members changes which stage an existing save
    /// resumes into.
    /// </summary>
    public enum ForcedTutorialStages
    {
        NotStarted,
        GameStart,
        TimeAttack,
        Driving,
        Garage,
        Done,
        // Kept by GameManager when the race of the Driving stage ends, so a restart from the
        // results resumes in the garage.
        FirstPopup = Garage
    }

    public enum SingleTutorialStages
    {
        MyTracks,
        Cup
    }

    /// <summary>
    /// Progress flags are ints rather than bools because they go straight into PlayerPrefs.SetInt
    /// and come back from GetInt.
    /// </summary>
    const int TRUE = 1;
    const int FALSE = 0;

    public GameObject TutorialCharacter;

    public GameObject Container;

    public GameObject TutorialButton;

    public GameObject Mask;

    public GameObject ContinueIndicator;

    public GameObject TapPointer;

    public GameObject IndicatorPointer;

    public Text TextField;

    /// <summary>
    /// Static so other classes can read the stage without an instance; LoadTutorialProgress fills
    /// it from TUTORIAL_STAGE during Awake.
    /// </summary>
    public static ForcedTutorialStages CurrentTutorialStage;

    public static SingleTutorialStages CurrentSingleTutorialStage;

    CanvasGroup MenuButtonPanelCanvas;

    CanvasGroup TopBarCanvas;

    CanvasGroup RaceMenuCanvas;

    CanvasGroup RaceButtonCanvas;

    CanvasGroup TrackLayoutCanvas;

    CanvasGroup TimeAttackButtonCanvas;

    CanvasGroup CarBarCanvas;

    CanvasGroup UpgradeCanvas;

    CanvasGroup CarPreviewCanvas;

    CanvasGroup RaceOverButtonsCanvas;

    CanvasGroup PauseButtonCanvas;

    CanvasGroup TrackEditorRightPanelCanvas;

    CanvasGroup TrackEditorLeftPanelCanvas;

    CanvasGroup BlocksCanvas;

    CanvasGroup ScrollAreaCanvas;

    /// <summary>
    /// An x scale of -1 mirrors the bubble horizontally when the character moves to the left edge.
    /// </summary>
    Vector2 RightSideScale = new Vector3(1, 1, 1);

    Vector2 LeftSideScale = new Vector3(-1, 1, 1);

    Vector2 RightAnchor = new Vector2(1, 0.5f);

    Vector2 LeftAnchor = new Vector2(0, 0.5f);

    Vector2 RightTopPivot = new Vector2(1, 1);

    Vector2 LeftTopPivot = new Vector2(0, 1);

    float maskAlpha = 0.3f;

    /// <summary>
    /// These statics mirror the TUTORIAL_STARTED and TUTORIAL_DONE keys; forcedTutorialDone at
    /// FALSE together with forcedTutorialStarted at TRUE is what lets ProgressForcedTutorial
    /// continue the forced flow.
    /// </summary>
    static int forcedTutorialStarted = 0;

    static int forcedTutorialDone = 0;

    /// <summary>
    /// Index into activeTutorialSteps of the next step to show, shared by the forced and single
    /// tutorials and saved under TUTORIAL_STEP. UpdateTutorialScreen increments it after each step,
    /// but on the last step it stays put and stageDone is set instead.
    /// </summary>
    static int forcedStep;

    static int cupTutorialDone;

    static int trackEditorDone = 0;
    static int step = 0;

    GameObject MenuButtonPanelDimmer;

    GameObject TopBarDimmer;

    /// <summary>
    /// One-shot callback that runs and is cleared when a closeTutorial step is dismissed, for
    /// example starting the race countdown after Driving4.
    /// </summary>
    System.Action executableFunction;

    /// <summary>
    /// Marks a step whose next progress call only hides the character and runs executableFunction,
    /// without showing another step; the flow then waits until something else calls progress again.
    /// </summary>
    bool closeTutorial = false;

    /// <summary>
    /// Set by UpdateTutorialScreen once the last step of the active list is shown; the next
    /// progress call consumes it and moves to the next stage (forced) or finishes (single).
    /// </summary>
    int stageDone = 0;

    /// <summary>
    /// Points at one of the per-stage lists; the assignments in ContinueForcedTutorial and
    /// ContinueSingleTutorial compare references, not contents.
    /// </summary>
    List<TutorialStep> activeTutorialSteps = new List<TutorialStep>();

    public List<TutorialStep> GameStartSteps;

    /// <summary>
    /// StepNumber equals the step's position plus one in its list, and each stage method switches
    /// on it. PointerIndex picks an entry of PointerPositions and is read only when HasTapPointer
    /// or HasIndicatorPointer is set.
    /// </summary>
    TutorialStep GameStart1 = new TutorialStep
    {
        ForcedStep = true,
        StepNumber = 1,
        HasTapPointer = false,
        HasIndicatorPointer = false,
        PointerPos = Vector3.zero,
        OnRightSide = true,
        Texts = "Welcome to Built for Speed! \nLet's get you started off with the basics.",
    };

    /// <summary>
    /// With a tap pointer, no continue button is shown; the step ends only when the player taps the
    /// Time Attack button (PointerPositions index 0), which GameStartTutorial wires to
    /// ProgressForcedTutorial.
    /// </summary>
    TutorialStep GameStart2 = new TutorialStep
    {
        ForcedStep = true,
        StepNumber = 2,
        HasTapPointer = true,
        HasIndicatorPointer = false,
        PointerPos = Vector3.zero,
        PointerIndex = 0,
        OnRightSide = true,
        Texts = "To kick off your racing career \nStart by testing your skills in the Time Attack"
    };

    public List<TutorialStep> TimeAttackSteps;

    TutorialStep TimeAttack1 = new TutorialStep
    {
        ForcedStep = true,
        StepNumber = 1,
        HasTapPointer = false,
        HasIndicatorPointer = false,
        PointerPos = Vector3.zero,
        OnRightSide = true,
        Texts = "This is the Time attack \nHere you compete against other drivers online",
    };

    /// <summary>
    /// An indicator pointer at index 1 (the target time) still gets the timed continue button,
    /// because only HasTapPointer suppresses it.
    /// </summary>
    TutorialStep TimeAttack2 = new TutorialStep
    {
        ForcedStep = true,
        StepNumber = 2,
        HasTapPointer = false,
        HasIndicatorPointer = true,
        PointerPos = Vector3.zero,
        PointerIndex = 1,
        OnRightSide = true,
        Texts = "This is your rivals lap time \nBeat this to get the best reward"
    };

    TutorialStep TimeAttack3 = new TutorialStep
    {
        ForcedStep = true,
        StepNumber = 3,
        HasTapPointer = true,
        HasIndicatorPointer = false,
        PointerPos = Vector3.zero,
        PointerIndex = 2,
        OnRightSide = false,
        Texts = "Anyways, enough talk! \nLet's get racing!"
    };

    public List<TutorialStep> GarageSteps;

    TutorialStep Garage1 = new TutorialStep
    {
        ForcedStep = true,
        StepNumber = 1,
        HasTapPointer = false,
        HasIndicatorPointer = false,
        PointerPos = Vector3.zero,
        OnRightSide = false,
        Texts = "This is the garage \nhere you can buy and upgrade cars"
    };

    TutorialStep Garage2 = new TutorialStep
    {
        ForcedStep = true,
        StepNumber = 2,
        HasTapPointer = true,
        HasIndicatorPointer = false,
        PointerPos = Vector3.zero,
        PointerIndex = 6,
        OnRightSide = false,
        Texts = "For now let's upgrade your top speed"
    };

    TutorialStep Garage3 = new TutorialStep
    {
        ForcedStep = true,
        StepNumber = 3,
        HasTapPointer = true,
        HasIndicatorPointer = false,
        PointerPos = Vector3.zero,
        PointerIndex = 7,
        OnRightSide = false,
        Texts = "Ok go ahead and test your new ride!"

    };

    public List<TutorialStep> DrivingSteps;

    TutorialStep Driving1 = new TutorialStep
    {
        ForcedStep = true,
        StepNumber = 1,
        HasTapPointer = false,
        HasIndicatorPointer = false,
        PointerPos = Vector3.zero,
        Texts = "Ok this it - your first big race \nYou'll be going at full speed \nso you've gotta be sharp with the steering"
    };

    /// <summary>
    /// PointerIndex 3 is set, but neither pointer flag is, so no pointer is placed; DrivingTutorial
    /// shows TurnLeftPos directly instead.
    /// </summary>
    TutorialStep Driving2 = new TutorialStep
    {
        ForcedStep = true,
        StepNumber = 2,
        HasTapPointer = false,
        HasIndicatorPointer = false,
        PointerPos = Vector3.zero,
        PointerIndex = 3,
        OnRightSide = true,
        Texts = "Tap or hold on the left side of the screen to turn left"
    };

    TutorialStep Driving3 = new TutorialStep
    {
        ForcedStep = true,
        StepNumber = 3,
        HasTapPointer = false,
        HasIndicatorPointer = false,
        PointerPos = Vector3.zero,
        PointerIndex = 4,
        OnRightSide = false,
        Texts = "Tap or hold on the right side of the screen to turn right"
    };

    TutorialStep Driving4 = new TutorialStep
    {
        ForcedStep = true,
        StepNumber = 4,
        HasTapPointer = false,
        HasIndicatorPointer = false,
        PointerPos = Vector3.zero,
        OnRightSide = false,
        Texts = "OK Let's Race!"
    };

    TutorialStep Driving5 = new TutorialStep
    {
        ForcedStep = true,
        StepNumber = 5,
        HasTapPointer = false,
        HasIndicatorPointer = false,
        PointerPos = Vector3.zero,
        Texts = "Great! You leveled up! \nLet's go and upgrade your car now"
    };

    TutorialStep Driving6 = new TutorialStep
    {
        ForcedStep = true,
        StepNumber = 6,
        HasTapPointer = true,
        HasIndicatorPointer = false,
        PointerPos = Vector3.zero,
        PointerIndex = 5,
        Texts = "Great! You leveled up! \nLet's go and upgrade your car now"
    };

    /// <summary>
    /// Order matters because PointerIndex values index this list: 0 Time Attack button, 1 target
    /// time, 2 race button, 3 turn left, 4 turn right, 5 back to menu, 6 garage upgrade, 7 side
    /// panel toggle, 8 eraser, 9 save button.
    /// </summary>
    List<GameObject> PointerPositions;

    GameObject TimeAttackButtonPos;
    GameObject TargetTimePos;
    GameObject RaceButtonPos;
    GameObject TurnLeftPos;
    GameObject TurnRightPos;
    GameObject BackToMenuButtonPos;
    GameObject GarageUpgradeButtonPos;
    GameObject SidePanelToggleButton;

    public List<TutorialStep> MyTracksSteps;

    TutorialStep TrackEditor1 = new TutorialStep
    {
        ForcedStep = false,
        StepNumber = 1,
        HasTapPointer = false,
        HasIndicatorPointer = false,
        PointerPos = Vector3.zero,
        OnRightSide = true,
        Texts = "This is the track editor\nHere you can build the tracks of your dreams!"
    };

    TutorialStep TrackEditor2 = new TutorialStep
    {
        ForcedStep = false,
        StepNumber = 2,
        HasTapPointer = false,
        HasIndicatorPointer = false,
        PointerPos = Vector3.zero,
        OnRightSide = true,
        Texts = "You can move the track blocks by dragging and dropping them on the grid \nOr selecting the block and tapping on the grid"
    };

    /// <summary>
    /// Index 8 points at the eraser button captured in the TrackEditor scene.
    /// </summary>
    TutorialStep TrackEditor3 = new TutorialStep
    {
        ForcedStep = false,
        StepNumber = 3,
        HasTapPointer = false,
        HasIndicatorPointer = true,
        PointerIndex = 8,
        PointerPos = Vector3.zero,
        OnRightSide = false,
        Texts = "You can use the eraser to remove blocks"
    };

    TutorialStep TrackEditor4 = new TutorialStep
    {
        ForcedStep = false,
        StepNumber = 4,
        HasTapPointer = false,
        HasIndicatorPointer = false,
        PointerPos = Vector3.zero,
        OnRightSide = false,
        Texts = "You can move blocks you have already placed\nBy holding down a block"
    };

    TutorialStep TrackEditor5 = new TutorialStep
    {
        ForcedStep = false,
        StepNumber = 5,
        HasTapPointer = false,
        HasIndicatorPointer = false,
        PointerPos = Vector3.zero,
        OnRightSide = false,
        Texts = "Start by placing the startline and adding the basic shape of your track"
    };

    /// <summary>
    /// Index 9 points at the save (track slots) button, which MyTracksTutorial step 6 also hooks to
    /// ProgressSingleTutorial.
    /// </summary>
    TutorialStep TrackEditor6 = new TutorialStep
    {
        ForcedStep = false,
        StepNumber = 6,
        HasTapPointer = false,
        HasIndicatorPointer = true,
        PointerPos = Vector3.zero,
        PointerIndex = 9,
        OnRightSide = false,
        Texts = "You've built your first track! Good job!\nNow let's go save it and publish it online for other players to enjoy"
    };

    TutorialStep TrackEditor7 = new TutorialStep
    {
        ForcedStep = false,
        StepNumber = 7,
        HasTapPointer = false,
        HasIndicatorPointer = false,
        PointerPos = Vector3.zero,
        OnRightSide = true,
        Texts = "Press the save button to save the track on your device"
    };
    TutorialStep TrackEditor8 = new TutorialStep
    {
        ForcedStep = false,
        StepNumber = 8,
        HasTapPointer = false,
        HasIndicatorPointer = false,
        PointerPos = Vector3.zero,
        OnRightSide = true,
        Texts = "Press the publish button to upload your track\nThis makes it available to other players to race on and will net you bonus coins"
    };

    GameObject TrackEditorEraserButton;
    GameObject TrackEditorSaveButton;

    private static TutorialManager _instance = null;
    /// <summary>
    /// Finds the scene object lazily on first use. After FinishSingleTutorial destroys the object,
    /// Unity's overloaded == reports the field as null, so the next access searches again.
    /// </summary>
    public static TutorialManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<TutorialManager>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// DontDestroyOnLoad keeps one manager across scene changes, which is why OnLevelWasLoaded
    /// rebinds scene references. Init loads the saved progress before Start or any caller can read
    /// the stage.
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad(gameObject);

        Init();
    }

    private void Init()
    {
        LoadTutorialProgress();

        // At Awake the private position fields are still unset, so this list holds only nulls
        // until OnLevelWasLoaded rebuilds it with real references.
        PointerPositions = new List<GameObject>() {
            TimeAttackButtonPos, TargetTimePos, RaceButtonPos, TurnLeftPos, TurnRightPos, BackToMenuButtonPos, GarageUpgradeButtonPos, SidePanelToggleButton, TrackEditorEraserButton, TrackEditorSaveButton };
    }

    /// <summary>
    /// Restores the menu canvases and removes the ProgressForcedTutorial listeners from the race
    /// and side-panel buttons. It dereferences menu-scene references such as SidePanelToggleButton
    /// without null checks, so it needs the Menu scene to have been loaded. SetNextForcedStage
    /// calls it when the Garage stage ends, and ResetTutorial calls it too.
    /// </summary>
    void ResetShit()
    {

        MenuButtonPanelCanvas.alpha = 1.0f;
        MenuButtonPanelCanvas.blocksRaycasts = true;
        TopBarCanvas.alpha = 1;
        TopBarCanvas.blocksRaycasts = true;
        RaceMenuCanvas.blocksRaycasts = true;
        RaceButtonCanvas.blocksRaycasts = true;
        TrackLayoutCanvas.blocksRaycasts = true;
        RaceButtonCanvas.blocksRaycasts = true;
        UpgradeCanvas.blocksRaycasts = true;
        CarPreviewCanvas.blocksRaycasts = true;
        CarBarCanvas.blocksRaycasts = true;

        if (RaceButtonPos != null)
        {
            RaceButtonPos.GetComponent<Button>().onClick.RemoveListener(ProgressForcedTutorial);
        }



        SidePanelToggleButton.GetComponent<Button>().onClick.RemoveListener(ProgressForcedTutorial);

        TutorialCharacter.SetActive(false);
    }

    /// <summary>
    /// Set as executableFunction by MyTracks step 5, so the panels and the top bar become usable
    /// once the player dismisses that step.
    /// </summary>
    void ResetTrackEditorCanvases()
    {
        TrackEditorRightPanelCanvas.blocksRaycasts = true;
        TrackEditorLeftPanelCanvas.blocksRaycasts = true;
        TopBarCanvas.blocksRaycasts = true;
    }


    /// <summary>
    /// Runs as executableFunction after Driving6 closes, so the results screen's menu button stops
    /// advancing the tutorial once the stage has moved on.
    /// </summary>
    void RemoveListeners()
    {
        BackToMenuButtonPos.GetComponent<Button>().onClick.RemoveListener(ProgressForcedTutorial);
    }

    /// <summary>
    /// Runs after each scene load. It caches the canvases and pointer targets for the current
    /// scene; fields that belong to other scenes keep whatever they held before.
    /// </summary>
    void OnLevelWasLoaded()
    {
        // GetUI Reference to panels and shit here

        Scene scene = GameManager.CurrentScene;
        switch (scene)
        {
            case Scene.Menu:

                // Rebuilt on each menu load from the step fields, so the lists always hold the
                // same TutorialStep instances in step order.
                GameStartSteps = new List<TutorialStep>() { GameStart1, GameStart2 };
                TimeAttackSteps = new List<TutorialStep>() { TimeAttack1, TimeAttack2, TimeAttack3 };
                GarageSteps = new List<TutorialStep>() { Garage1, Garage2, Garage3 };
                DrivingSteps = new List<TutorialStep>() { Driving1, Driving2, Driving3, Driving4, Driving5, Driving6 };
                MyTracksSteps = new List<TutorialStep>() { TrackEditor1, TrackEditor2, TrackEditor3, TrackEditor4, TrackEditor5, TrackEditor6, TrackEditor7, TrackEditor8 };
                // The tutorial canvas has to render through the scene's own camera, which changes
                // with each load.
                GetComponent<Canvas>().worldCamera = Camera.main;
                TimeAttackButtonCanvas = PanelSliderButtonHandler.instance.TimeAttackObj.GetComponent<CanvasGroup>();
                RaceMenuCanvas = UIManager.instance.RaceMenuUI.gameObject.GetComponent<CanvasGroup>();
                RaceButtonCanvas = UIManager.instance.RaceMenuUI.RaceButton.GetComponent<CanvasGroup>();
                TrackLayoutCanvas = UIManager.instance.RaceMenuUI.TrackSelectLayout.GetComponent<CanvasGroup>();
                MenuButtonPanelCanvas = PanelSliderButtonHandler.instance.MenuButtonPanelGroup;
                TopBarCanvas = PanelSliderButtonHandler.instance.TopBarGroup;
                CarBarCanvas = UIManager.instance.GarageMenuUI.CarBar.GetComponent<CanvasGroup>();
                UpgradeCanvas = UIManager.instance.GarageMenuUI.UpgradePanels.GetComponent<CanvasGroup>();
                CarPreviewCanvas = UIManager.instance.GarageMenuUI.CarPreviewPanel.GetComponent<CanvasGroup>();
                MenuButtonPanelDimmer = PanelSliderButtonHandler.instance.MenuButtonPanelDimmer;
                TopBarDimmer = PanelSliderButtonHandler.instance.TopBarDimmer;


                TimeAttackButtonPos = PanelSliderButtonHandler.instance.TimeAttackObj;
                TargetTimePos = UIManager.instance.RaceMenuUI.TargetTime.gameObject;
                RaceButtonPos = UIManager.instance.RaceMenuUI.RaceButton;
                GarageUpgradeButtonPos = TuningManager.instance.TopSpeedUpgradeButton.gameObject;
                SidePanelToggleButton = GameObject.Find("SidePanelToggleButton");
                break;

            case Scene.Game:

                GetComponent<Canvas>().worldCamera = InGameUIManager.instance.GUICamera;
                // In the race scene the canvas sits 10 units in front of the GUI camera.
                GetComponent<Canvas>().planeDistance = 10;
                RaceOverButtonsCanvas = InGameUIManager.instance.HighscoreDialog.ButtonsPanel.GetComponent<CanvasGroup>();
                PauseButtonCanvas = InGameUIManager.instance.PauseButton.GetComponent<CanvasGroup>();
                TurnLeftPos = InGameUIManager.instance.TutorialPanel.GetComponent<Tutorials>().LeftArea;
                TurnRightPos = InGameUIManager.instance.TutorialPanel.GetComponent<Tutorials>().RightArea;
                BackToMenuButtonPos = InGameUIManager.instance.HighscoreDialog.MenuButton;

                break;

            case Scene.TrackEditor:

                GetComponent<Canvas>().worldCamera = Camera.main;
                GetComponent<Canvas>().planeDistance = 0;
                TopBarCanvas = PanelSliderButtonHandler.instance.TopBarGroup;
                BlocksCanvas = GameObject.Find("Blocks").GetComponent<CanvasGroup>();
                ScrollAreaCanvas = GameObject.Find("ScrollPanel").GetComponent<CanvasGroup>();
                TrackEditorRightPanelCanvas = GameObject.Find("SidePanelRight").GetComponent<CanvasGroup>();
                TrackEditorLeftPanelCanvas = GameObject.Find("SidePanelLeft").GetComponent<CanvasGroup>();
                TrackEditorEraserButton = GameObject.Find("Erasermode Button");
                TrackEditorSaveButton = GameObject.Find("TrackSlotsMenuButton");

                break;

        }

        // The list stores the references it was built from, so it is rebuilt here; reassigning a
        // field later would not update an existing list.
        PointerPositions = new List<GameObject>() {
            TimeAttackButtonPos, TargetTimePos, RaceButtonPos, TurnLeftPos, TurnRightPos, BackToMenuButtonPos, GarageUpgradeButtonPos, SidePanelToggleButton, TrackEditorEraserButton, TrackEditorSaveButton };

    }

    void Start()
    {
        // Default binding for the tutorial button. StartTutorial and StartSingleTutorial replace
        // it when a particular flow begins.
        TutorialButton.GetComponent<Button>().onClick.AddListener(ProgressForcedTutorial);
    }

    //Saving and loading tutorial progress
    void SaveTutorial()
    {
        // Each save writes the whole state, so a save from the MyTracks flow also rewrites the
        // forced stage and the shared step key.
        PlayerPrefs.SetInt("TUTORIAL_STARTED", forcedTutorialStarted);
        PlayerPrefs.SetInt("TUTORIAL_DONE", forcedTutorialDone);
        PlayerPrefs.SetInt("TUTORIAL_STAGE", (int)CurrentTutorialStage);
        PlayerPrefs.SetInt("TUTORIAL_STEP", forcedStep);
        PlayerPrefs.SetInt("TUTORIAL_TRACKEDITOR_DONE", trackEditorDone);

    }

    void LoadTutorialProgress()
    {
        // Missing keys read as 0, so a fresh install loads NotStarted, step 0 and not started.
        forcedTutorialStarted = PlayerPrefs.GetInt("TUTORIAL_STARTED", 0);
        forcedTutorialDone = PlayerPrefs.GetInt("TUTORIAL_DONE", 0);
        forcedStep = PlayerPrefs.GetInt("TUTORIAL_STEP", 0);
        CurrentTutorialStage = (ForcedTutorialStages)PlayerPrefs.GetInt("TUTORIAL_STAGE", 0);
        trackEditorDone = PlayerPrefs.GetInt("TUTORIAL_TRACKEDITOR_DONE");
    }

    /// <summary>
    /// Re-enables the editor panels, marks the track editor tutorial done and resets the shared
    /// step to 0, so a later flow starts at its first entry. It then hides the character, saves,
    /// and destroys this persistent manager.
    /// </summary>
    void FinishSingleTutorial()
    {
        switch (CurrentSingleTutorialStage)
        {
            case SingleTutorialStages.MyTracks:
                TrackEditorRightPanelCanvas.blocksRaycasts = true;
                TrackEditorLeftPanelCanvas.blocksRaycasts = true;
                TopBarCanvas.blocksRaycasts = true;
                trackEditorDone = TRUE;
                forcedStep = FALSE;
                break;
            case SingleTutorialStages.Cup:

                break;
        }
        CloseTutorial();
        SaveTutorial();
        Destroy(gameObject);
    }

    //Set current progress from save file
    public void SetTutorialProgress()
    {
        // A stage finished before the last scene change is advanced first, so the switch below
        // sees the following stage.
        if (stageDone == TRUE)
        {
            stageDone = FALSE;
            SetNextForcedStage();
        }
        switch (CurrentTutorialStage)
        {
            case ForcedTutorialStages.NotStarted:
                StartTutorial();
                break;
            case ForcedTutorialStages.GameStart:
                StartTutorial();
                break;
            // A player who left during TimeAttack or Driving restarts from GameStart;
            // StartTutorial also resets the step to 0.
            case ForcedTutorialStages.TimeAttack:
                CurrentTutorialStage = ForcedTutorialStages.GameStart;
                StartTutorial();
                break;
            case ForcedTutorialStages.Driving:
                CurrentTutorialStage = ForcedTutorialStages.GameStart;
                StartTutorial();
                break;
            // Resuming in Garage opens the garage panel and shows the garage step at the saved
            // forcedStep; for example, stage 4 and step 0 show Garage1. A stage of Done matches no
            // case and shows nothing.
            case ForcedTutorialStages.Garage:
                {
                    UIManager.instance.ToggleGaragePanel();
                    ProgressForcedTutorial();
                }
                break;
        }
    }

    /// <summary>
    /// Hides the continue controls first so they cannot be tapped twice while the next step types
    /// out.
    /// </summary>
    public void ProgressForcedTutorial()
    {
        TutorialButton.SetActive(false);
        ContinueIndicator.SetActive(false);
        TapPointer.gameObject.SetActive(false);
        // The stage advance runs before the callback, so executableFunction already sees the new
        // CurrentTutorialStage. The callback is cleared after one run.
        if (closeTutorial)
        {
            TutorialCharacter.SetActive(false);
            TextField.text = string.Empty;
            closeTutorial = false;
            if (stageDone == TRUE)
            {
                stageDone = FALSE;
                SetNextForcedStage();
            }
            if (executableFunction != null) { executableFunction(); }
            executableFunction = null;
        }
        else if (forcedTutorialStarted == TRUE && forcedTutorialDone == FALSE)
        {
            if (stageDone == TRUE)
            {
                stageDone = FALSE;
                SetNextForcedStage();
            }
            ContinueForcedTutorial();
        }
    }

    public void ProgressSingleTutorial()
    {
        // Rewinds any running DOText tween so it stops writing into the field before the field is
        // cleared.
        TextField.DORewind(true);
        TextField.text = string.Empty;
        TutorialButton.SetActive(false);
        ContinueIndicator.SetActive(false);
        TapPointer.gameObject.SetActive(false);

        if (closeTutorial)
        {
            TutorialCharacter.SetActive(false);
            TextField.text = string.Empty;
            closeTutorial = false;
            if (executableFunction != null) { executableFunction(); }
            executableFunction = null;
        }
        else if (stageDone == TRUE)
        {
            stageDone = FALSE;
            FinishSingleTutorial();
        }
        else
        {
            ContinueSingleTutorial();
        }
    }

    /// <summary>
    /// Only hides the visuals; forcedStep, stageDone and the flags are unchanged, so progress
    /// resumes where it stopped.
    /// </summary>
    public void CloseTutorial()
    {
        TutorialCharacter.SetActive(false);
        TapPointer.SetActive(false);
        TextField.text = string.Empty;
    }

    public void ResetTutorial()
    {
        ResetShit();
        PlayerPrefs.SetInt("TUTORIAL_DONE", FALSE);
        PlayerPrefs.SetInt("TUTORIAL_STAGE", (int)ForcedTutorialStages.NotStarted);
        PlayerPrefs.SetInt("TUTORIAL_STARTED", FALSE);
        PlayerPrefs.SetInt("TUTORIAL_STEP", 0);
        // Reloading makes the statics match the reset keys; trackEditorDone keeps its value
        // because its key is not written here.
        LoadTutorialProgress();
        TutorialCharacter.SetActive(false);
        TapPointer.SetActive(false);
        TextField.text = string.Empty;
        ContinueIndicator.SetActive(false);
        TutorialButton.SetActive(false);
        // Cancels a pending WaitBeforeNextStep so the continue button cannot reappear after the
        // reset.
        StopAllCoroutines();
        stageDone = FALSE;
    }

    public void ResetStep()
    {
        forcedStep = 0;
    }

    /// <summary>
    /// Mirrors the bubble, text and indicator and anchors the character to the left-middle of its
    /// parent, with a top-left pivot.
    /// </summary>
    void SwitchToLeftSide()
    {
        Container.transform.localScale = LeftSideScale;
        TextField.transform.localScale = LeftSideScale;
        ContinueIndicator.transform.localScale = LeftSideScale;
        TutorialCharacter.GetComponent<RectTransform>().anchorMax = LeftAnchor;
        TutorialCharacter.GetComponent<RectTransform>().anchorMin = LeftAnchor;
        TutorialCharacter.GetComponent<RectTransform>().pivot = LeftTopPivot;
    }

    void SwitchToRightSide()
    {
        Container.transform.localScale = RightSideScale;
        TextField.transform.localScale = RightSideScale;
        ContinueIndicator.transform.localScale = RightSideScale;
        TutorialCharacter.GetComponent<RectTransform>().anchorMax = RightAnchor;
        TutorialCharacter.GetComponent<RectTransform>().anchorMin = RightAnchor;
        TutorialCharacter.GetComponent<RectTransform>().pivot = RightTopPivot;
    }

    void ContinueSingleTutorial()
    {
        switch (CurrentSingleTutorialStage)
        {
            case SingleTutorialStages.MyTracks:

                if (activeTutorialSteps != MyTracksSteps)
                {
                    activeTutorialSteps = MyTracksSteps;
                }
                MyTracksTutorial();

                break;
            case SingleTutorialStages.Cup:

                break;
        }
    }

    /// <summary>
    /// Each stage shows its steps only in its own scene: Driving in Game, the rest in Menu. In any
    /// other scene the active list is switched but nothing is shown and forcedStep does not move.
    /// </summary>
    void ContinueForcedTutorial()
    {
        TextField.DORewind(true);
        TextField.text = string.Empty;
        switch (CurrentTutorialStage)
        {
            case ForcedTutorialStages.GameStart:
                if (activeTutorialSteps != GameStartSteps)
                {
                    activeTutorialSteps = GameStartSteps;
                }

                if (GameManager.CurrentScene == Scene.Menu)
                    GameStartTutorial();
                break;

            case ForcedTutorialStages.TimeAttack:
                if (activeTutorialSteps != TimeAttackSteps)
                {
                    activeTutorialSteps = TimeAttackSteps;
                }

                if (GameManager.CurrentScene == Scene.Menu)
                    TimeAttackTutorial();

                break;

            case ForcedTutorialStages.Driving:
                if (activeTutorialSteps != DrivingSteps)
                {
                    activeTutorialSteps = DrivingSteps;
                }

                if (GameManager.CurrentScene == Scene.Game)
                    DrivingTutorial();

                break;

            case ForcedTutorialStages.Garage:
                if (activeTutorialSteps != GarageSteps)
                {
                    activeTutorialSteps = GarageSteps;
                }

                if (GameManager.CurrentScene == Scene.Menu)
                    GarageTutorial();
                break;
        }
    }

    /// <summary>
    /// Reads the step at forcedStep in the active list, types its text over 2 seconds with
    /// DOTween's DOText (rich text enabled), places the pointer, sets the side, and then advances
    /// the index.
    /// </summary>
    void UpdateTutorialScreen()
    {
        TextField.DOText(activeTutorialSteps[forcedStep].Texts, 2.0f, true);

        if (activeTutorialSteps[forcedStep].HasTapPointer || activeTutorialSteps[forcedStep].HasIndicatorPointer)
        {
            int pointerIndex = activeTutorialSteps[forcedStep].PointerIndex;
            // A tap pointer and an indicator pointer both use the same TapPointer object, placed
            // at the world position of the target's RectTransform.
            TapPointer.transform.position = PointerPositions[pointerIndex].GetComponent<RectTransform>().position;
            TapPointer.gameObject.SetActive(true);
        }

        if (activeTutorialSteps[forcedStep].OnRightSide)
        {
            SwitchToRightSide();
        }
        else if (!activeTutorialSteps[forcedStep].OnRightSide)
        {
            SwitchToLeftSide();
        }

        // Steps without a tap pointer get the continue button after 3 seconds; tap-pointer steps
        // advance only through the highlighted control's listener.
        if (!activeTutorialSteps[forcedStep].HasTapPointer)
        {
            StartCoroutine(WaitBeforeNextStep(3, false));
        }

        // With the three TimeAttack steps, forcedStep goes 0 to 1 to 2; on index 2, which equals
        // Count - 1, stageDone becomes TRUE and forcedStep stays 2 until SetNextForcedStage resets
        // it to 0.
        if (forcedStep == activeTutorialSteps.Count - 1)
        {
            stageDone = TRUE;
        }
        else forcedStep++;

    }

    /// <summary>
    /// Removes every listener on the tutorial button before adding ProgressForcedTutorial, so
    /// exactly one binding remains. The stage and started flag are saved before the first step is
    /// shown.
    /// </summary>
    void StartTutorial()
    {
        TutorialButton.GetComponent<Button>().onClick.RemoveAllListeners();
        TutorialButton.GetComponent<Button>().onClick.AddListener(ProgressForcedTutorial);
        CurrentTutorialStage = ForcedTutorialStages.GameStart;
        forcedStep = 0;
        forcedTutorialStarted = TRUE;
        Container.SetActive(true);
        SaveTutorial();
        ProgressForcedTutorial();
    }

    /// <summary>
    /// Resumes from the saved TUTORIAL_STEP, which MyTracksTutorial saves after incrementing; a
    /// player who left after step 5 resumes on TrackEditor6.
    /// </summary>
    public void StartSingleTutorial(SingleTutorialStages stageToStart)
    {
        TutorialButton.GetComponent<Button>().onClick.RemoveAllListeners();
        TutorialButton.GetComponent<Button>().onClick.AddListener(ProgressSingleTutorial);
        forcedStep = PlayerPrefs.GetInt("TUTORIAL_STEP");
        CurrentSingleTutorialStage = stageToStart;
        ProgressSingleTutorial();
    }

    /// <summary>
    /// Advances one stage and restarts at step 0; only the Driving and Garage transitions save, so
    /// GameStart and TimeAttack progress is lost on quitting.
    /// </summary>
    public void SetNextForcedStage()
    {
        forcedStep = 0;
        switch (CurrentTutorialStage)
        {
            case ForcedTutorialStages.GameStart:
                CurrentTutorialStage = ForcedTutorialStages.TimeAttack;
                break;
            case ForcedTutorialStages.TimeAttack:
                CurrentTutorialStage = ForcedTutorialStages.Driving;
                break;
            case ForcedTutorialStages.Driving:
                CurrentTutorialStage = ForcedTutorialStages.Garage;
                // Saved at once so a restart after the race resumes in Garage, which
                // SetTutorialProgress handles by opening the garage panel.
                SaveTutorial();
                break;
            // The last stage also sets forcedTutorialDone, which stops ProgressForcedTutorial from
            // continuing, and restores the menu UI through ResetShit.
            case ForcedTutorialStages.Garage:
                forcedTutorialDone = TRUE;
                CurrentTutorialStage = ForcedTutorialStages.Done;
                ResetShit();
                SaveTutorial();
                break;
        }
    }


    public void NextStep()
    {
    }

    public void CupTutorial()
    {

    }

    public void MyTracksTutorial()
    {
        if (CurrentSingleTutorialStage != SingleTutorialStages.MyTracks)
        {
            CurrentSingleTutorialStage = SingleTutorialStages.MyTracks;
        }

        // All editor panels are blocked on every step; the step cases below unblock them again
        // where the player must interact.
        TrackEditorRightPanelCanvas.blocksRaycasts = false;
        TrackEditorLeftPanelCanvas.blocksRaycasts = false;
        BlocksCanvas.blocksRaycasts = false;
        TopBarCanvas.blocksRaycasts = false;
        ScrollAreaCanvas.blocksRaycasts = false;

        switch (activeTutorialSteps[forcedStep].StepNumber)
        {
            case 1:

                break;
            case 2:

                break;
            case 3:


                break;
            case 4:


                break;
            // The player now builds a track. Dismissing this step hides the character and runs
            // ResetTrackEditorCanvases, which also frees the top bar that stays blocked here.
            case 5:


                closeTutorial = true;
                executableFunction = ResetTrackEditorCanvases;
                TrackEditorRightPanelCanvas.blocksRaycasts = true;
                TrackEditorLeftPanelCanvas.blocksRaycasts = true;
                BlocksCanvas.blocksRaycasts = true;
                ScrollAreaCanvas.blocksRaycasts = true;

                break;
            // Opens the whole editor and hooks the save button to ProgressSingleTutorial; because
            // closeTutorial is set, the first progress call only closes the bubble and the next
            // one shows step 7.
            case 6:



                TrackEditorRightPanelCanvas.blocksRaycasts = true;
                TrackEditorLeftPanelCanvas.blocksRaycasts = true;
                BlocksCanvas.blocksRaycasts = true;
                ScrollAreaCanvas.blocksRaycasts = true;
                TopBarCanvas.blocksRaycasts = true;
                TrackEditorSaveButton.GetComponent<Button>().onClick.AddListener(ProgressSingleTutorial);


                closeTutorial = true;
                break;
            // Step 7 removes the step-6 hook, so later save presses no longer advance the
            // tutorial.
            case 7:

                //press save button
                TrackEditorSaveButton.GetComponent<Button>().onClick.RemoveListener(ProgressSingleTutorial);
                break;
            case 8:

                //Press publish button
                break;

        }

        // The save follows UpdateTutorialScreen, so TUTORIAL_STEP already holds the next index.
        TutorialCharacter.SetActive(true);
        UpdateTutorialScreen();
        SaveTutorial();
    }

    public void GameStartTutorial()
    {
        switch (activeTutorialSteps[forcedStep].StepNumber)
        {
            case 1:
                MenuButtonPanelCanvas.blocksRaycasts = false;
                // With ignoreParentGroups false, the side panel toggle inherits the top bar's
                // blocked raycasts and cannot be pressed during the intro.
                SidePanelToggleButton.GetComponent<CanvasGroup>().ignoreParentGroups = false;
                TopBarCanvas.blocksRaycasts = false;
                Mask.SetActive(true);
                break;
            case 2:
                // The anonymous listener cannot be removed by RemoveListener; TimeAttackTutorial
                // drops it with RemoveAllListeners. ignoreParentGroups lets this one button take
                // taps while the menu panel blocks raycasts.
                TimeAttackButtonCanvas.gameObject.GetComponent<Button>().onClick.AddListener(() => { ProgressForcedTutorial(); });
                TimeAttackButtonCanvas.ignoreParentGroups = true;
                Mask.SetActive(false);
                break;
        }
        TutorialCharacter.SetActive(true);
        UpdateTutorialScreen();
    }

    public void TimeAttackTutorial()
    {
        // Clears every listener on the Time Attack button, including the GameStart hook, so
        // tapping it again does not advance the tutorial.
        TimeAttackButtonPos.GetComponent<Button>().onClick.RemoveAllListeners();
        RaceMenuCanvas.blocksRaycasts = false;
        RaceButtonPos.gameObject.GetComponent<Button>().onClick.AddListener(() => { CloseTutorial(); });

        switch (activeTutorialSteps[forcedStep].StepNumber)
        {
            case 1:
                RaceMenuCanvas.blocksRaycasts = false;
                TopBarCanvas.blocksRaycasts = false;
                break;
            case 2:
                // The track layout escapes the blocked race menu while the target time is pointed
                // out; step 3 flips this so only the race button is live.
                TrackLayoutCanvas.ignoreParentGroups = true;
                RaceButtonCanvas.ignoreParentGroups = false;
                break;
            case 3:
                TrackLayoutCanvas.ignoreParentGroups = false;
                RaceButtonCanvas.ignoreParentGroups = true;
                break;
        }
        TutorialCharacter.SetActive(true);
        UpdateTutorialScreen();
    }

    /// <summary>
    /// Hides retry and menu in the pause HUD and centres the resume button on x, keeping its y and
    /// z, so the player can only resume during the driving steps.
    /// </summary>
    public void DrivingTutorial()
    {
        InGameUIManager.instance.InGameHUD.RetryButton.SetActive(false);
        InGameUIManager.instance.InGameHUD.MenuButton.SetActive(false);
        Vector3 resumeButtonPos = InGameUIManager.instance.InGameHUD.ResumeButton.GetComponent<RectTransform>().anchoredPosition;
        InGameUIManager.instance.InGameHUD.ResumeButton.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, resumeButtonPos.y, resumeButtonPos.z);
        bool TutorialCharacterOn = true;

        switch (activeTutorialSteps[forcedStep].StepNumber)
        {
            case 1:
                InGameUIManager.instance.TutorialPanel.SetActive(true);

                break;
            case 2:
                TurnLeftPos.SetActive(true);
                break;
            case 3:
                TurnRightPos.SetActive(true);
                TurnLeftPos.SetActive(false);
                break;
            // Hides the steering hints and the race start panel; dismissing this step runs
            // RaceCountdown's SetUpRaceStart through executableFunction.
            case 4:
                TurnLeftPos.SetActive(false);
                TurnRightPos.SetActive(false);
                InGameUIManager.instance.TutorialPanel.SetActive(false);
                InGameUIManager.instance.ToggleRaceStartPanel(false);
                executableFunction = RaceCountdown.instance.SetUpRaceStart;
                closeTutorial = true;
                break;

            // On the results screen, only the back-to-menu button is wired to progress; the other
            // result buttons and the side panel stop taking raycasts.
            case 5:

                BackToMenuButtonPos.GetComponent<Button>().onClick.AddListener(ProgressForcedTutorial);
                RaceOverButtonsCanvas.blocksRaycasts = false;
                InGameUIManager.instance.HighscoreDialog.ResultSidePanel.GetComponent<CanvasGroup>().blocksRaycasts = false;

                break;
            // The last Driving step: the character stays hidden and only the pointer marks the
            // menu button. Pressing it advances the stage to Garage and then runs RemoveListeners.
            case 6:
                executableFunction = RemoveListeners;
                closeTutorial = true;
                TutorialCharacterOn = false;
                break;
        }
        TutorialCharacter.SetActive(TutorialCharacterOn);
        UpdateTutorialScreen();
    }

    public void GarageTutorial()
    {
        TopBarCanvas.blocksRaycasts = false;
        UpgradeCanvas.blocksRaycasts = false;
        CarPreviewCanvas.blocksRaycasts = false;
        CarBarCanvas.blocksRaycasts = false;
        GarageUpgradeButtonPos.GetComponent<Button>().onClick.RemoveAllListeners();

        switch (activeTutorialSteps[forcedStep].StepNumber)
        {
            case 1:
                // A player at level 0 with fewer than 1700 coins is granted 1000 through the
                // currency API, so the upgrade in step 2 is affordable.
                if (PlayerProgression.CurrentLevel == 0 && PlayerProgression.Coins < 1700)
                {
                    RaceCentralClient.CurrencyApi.AddCurrency(1000, 0);
                }
                break;
            case 2:
                GarageUpgradeButtonPos.GetComponent<Button>().onClick.AddListener(() => { ProgressForcedTutorial(); });
                break;
            // Writes TUTORIAL_DONE to PlayerPrefs now, while the in-memory forcedTutorialDone
            // stays FALSE until the side panel toggle press triggers SetNextForcedStage.
            case 3:
                PlayerPrefs.SetInt("TUTORIAL_DONE", TRUE);
                SidePanelToggleButton.GetComponent<CanvasGroup>().ignoreParentGroups = true;
                GarageUpgradeButtonPos.GetComponent<Button>().onClick.RemoveAllListeners();
                GarageUpgradeButtonPos.GetComponent<CanvasGroup>().ignoreParentGroups = false;
                SidePanelToggleButton.GetComponent<Button>().onClick.AddListener(ProgressForcedTutorial);
                break;

        }
        TutorialCharacter.SetActive(true);
        UpdateTutorialScreen();
    }

    /// <summary>
    /// Delays the continue button and indicator so the typed text (2 seconds) finishes before the
    /// player can skip ahead.
    /// </summary>
    IEnumerator WaitBeforeNextStep(float time, bool hasPointer)
    {
        yield return new WaitForSeconds(time);

        TutorialButton.SetActive(true);
        ContinueIndicator.SetActive(true);
    }

    IEnumerator Wait(float time)
    {
        yield return new WaitForSeconds(time);
    }
}
