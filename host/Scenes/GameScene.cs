using System.Reflection;
using Bellaria.GhostSystem;
using RaceCentral;
using RaceCentral.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The race (build index 4): the track that TrackManager builds from GameManager's arrays, the
    /// player's "Car" steered through "Controls" (PlayerControl), the AI cars of offline races
    /// (inactive until AiCars switches them on), the ghost, and the race UI whose Menus are named
    /// after the Window values. Distances are world units: a track cell is 30 (TRACK_CELL_SIZE at
    /// TRACK_SCALE).
    /// </summary>
    public static class GameScene
    {
        const float CELL = Enums.TRACK_CELL_SIZE * Enums.TRACK_SCALE;

        public static void Build()
        {
            BuildRace(true);
        }

        /// <summary>
        /// The race scene; withAi adds the AI cars and their controls.
        /// </summary>
        public static void BuildRace(bool withAi)
        {
            GameObject track = Scenes.Obj(Enums.TRACK);
            // The grid's top left corner is the track's origin.
            track.AddComponent<RectTransform>().pivot = new Vector2(0, 1);
            GridLayoutGroup grid = track.AddComponent<GridLayoutGroup>();
            grid.cellSize = new Vector2(CELL, CELL);
            grid.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
            TrackManager trackManager = track.AddComponent<TrackManager>();
            trackManager.trackBlocks = Blocks.Asphalt;
            trackManager.gravelTrackBlocks = Blocks.Gravel;
            trackManager.decorationBlocks = Blocks.Decoration;
            trackManager.blockSpecials = new GameObject[0];
            track.AddComponent<trackChecker>();
            Scenes.Add<AiManager>("AiManager");

            GameObject car = RaceCar(Enums.CAR, 16);
            PlayerControl control = Scenes.Add<PlayerControl>(Enums.CONTROLS);
            if (withAi)
            {
                for (int i = 0; i < Enums.MAXAI; i++)
                {
                    GameObject aiCar = RaceCar("AiCars/" + Enums.AICAR + i, 32);
                    AiController aiController = Scenes.Add<AiController>("AiControls/" + Enums.AICONTROL + i);
                    aiController.AiC = aiCar.AddComponent<AiControl>();
                    aiCar.SetActive(false);
                    aiController.gameObject.SetActive(false);
                }
            }

            Scenes.Add<InGameBackendHandler>("InGameBackendHandler");
            Scenes.Add<FXHandler>("FXHandler").RewardSystems = new ParticleSystem[0];
            GameSoundManager sound = Scenes.Add<GameSoundManager>("GameSoundManager");
            foreach (FieldInfo field in typeof(GameSoundManager).GetFields())
                if (field.FieldType == typeof(FMODAsset))
                    field.SetValue(sound, Sound(field.Name));
            sound.CountDownSounds = new FMODAsset[Enums.COUNTDOWNTIME + 1];
            for (int i = 0; i < sound.CountDownSounds.Length; i++)
                sound.CountDownSounds[i] = Sound("CountDown" + i);

            Camera tracking = Scenes.Add<Camera>("TrackingCamera");
            tracking.tag = "MainCamera";
            tracking.gameObject.AddComponent<SmoothCameraControl>().target = car;
            tracking.gameObject.AddComponent<CameraEffectsHandler>();

            InGameUIManager ui = BuildUI(control, tracking);
            GhostManager ghost = Scenes.Add<GhostManager>("Ghost");
            ghost.ghostInfo = Scenes.Add<GhostInfo>("GhostInfo", ui.transform);
            Scenes.Obj(Enums.DEFAULTCAR, ghost.transform);
            RaceCountdown countdown = Scenes.Add<RaceCountdown>("RaceCountdown", ui.transform);
            countdown.CountdownText = Scenes.Text("CountdownText", "", countdown.transform);
            countdown.CountdownText.gameObject.SetActive(false);

            TutorialParts(ui);
            EngineHost.FillMissingFields(control.gameObject);
            // A second pass fills the fields of the components the first one made.
            EngineHost.FillMissingFields(ui.gameObject);
            EngineHost.FillMissingFields(ui.gameObject);
        }

        /// <summary>
        /// A car: body and steering point, one collider (so a trigger is met once), the effects
        /// the car scripts look up by name. The look point's distance sets the driving force.
        /// </summary>
        static GameObject RaceCar(string path, float lookAhead)
        {
            GameObject car = Scenes.Obj(path);
            Rigidbody2D body = car.AddComponent<Rigidbody2D>();
            body.drag = 4;
            car.AddComponent<BoxCollider2D>().size = new Vector2(8, 4);
            car.AddComponent<CarManager>();
            Scenes.Obj("LookPoint", car.transform).transform.localPosition = new Vector3(lookAhead, 0, 0);
            Scenes.Obj("velocityPoint", car.transform);
            foreach (string effect in new[] { Enums.TYRESMOKER, Enums.TYRESMOKEL, Enums.SANDEFFECT, Enums.SPARKL, Enums.SPARKR,
                Enums.SANDJUMP, Enums.SANDLANDL, Enums.SANDLANDR, Enums.GRASSEFFECT, Enums.GRAVELEFFET })
                Scenes.Add<ParticleSystem>(effect, car.transform);
            return car;
        }

        static FMODAsset Sound(string name)
        {
            FMODAsset asset = ScriptableObject.CreateInstance<FMODAsset>();
            asset.path = "event:/" + name;
            return asset;
        }

        /// <summary>
        /// A car body prefab as the car scripts need it: "CarBody/Body" and the wheels FR, FL, RL,
        /// RR (each with an Animator) turned by WheelTurning.
        /// </summary>
        public static GameObject CarBody(string name)
        {
            GameObject body = EngineHost.CreatePrefab(name);
            body.AddComponent<WheelTurning>();
            Scenes.Obj(Enums.CARBODY + "/Body", body.transform);
            foreach (string wheel in new[] { Enums.FR, Enums.FL, Enums.RL, Enums.RR })
                Scenes.Add<Animator>(wheel + "/Spin", body.transform);
            return body;
        }

        /// <summary>
        /// The cars of offline races' AI, by id (Enums' difficulty lists hold the ids).
        /// </summary>
        public static void SetAiCars(AiCars aiCars)
        {
            aiCars.Cars = new Car[Enums.AICARSNUM];
            for (int id = 1; id <= Enums.AICARSNUM; id++)
            {
                Car car = EngineHost.CreatePrefab("AiCar" + id).AddComponent<Car>();
                car.CarCode = "AI" + id;
                car.CarBody = CarBody("AiBody" + id);
                // Harder cars push harder: ids 1-2 easy, 3 and 6 medium, 4-5 hard.
                car.DEF_DRIFT_SPEED = System.Array.IndexOf(Enums.hardCars, id) >= 0 ? 10 : System.Array.IndexOf(Enums.mediumCars, id) >= 0 ? 9 : 8;
                aiCars.Cars[id - 1] = car;
            }
        }

        /// <summary>
        /// The race UI. The Menus are the windows InGame (HUD, pause button), PausePanel,
        /// LapTimesPanel, OnlineHighscorePanel, OfflineHighscorePanel and TrackRatingPanel; the race
        /// start and race over dialogs sit beside them.
        /// </summary>
        static InGameUIManager BuildUI(PlayerControl control, Camera tracking)
        {
            GameObject gui = Scenes.Obj("InGameGUI");
            gui.AddComponent<Canvas>();
            InGameUIManager ui = gui.AddComponent<InGameUIManager>();
            ui.AnimationHandler = gui.AddComponent<InGameAnimationHandler>();
            gui.AddComponent<Animator>().OnEnter("ScreenTransitionFull", ui.ScreenTransitionOpenFrames);
            ui.TrackingCamera = tracking;
            ui.PlayCamera = Scenes.Add<Camera>("PlayCamera");
            ui.GUICamera = Scenes.Add<Camera>("GUICamera");
            ui.Mask = Scenes.Add<Image>("Mask", gui.transform);

            string[] windows = { "InGame", "PausePanel", "LapTimesPanel", "OnlineHighscorePanel", "OfflineHighscorePanel", "TrackRatingPanel" };
            ui.Menus = new GameObject[windows.Length];
            for (int i = 0; i < windows.Length; i++)
                ui.Menus[i] = Scenes.Obj(windows[i], gui.transform);
            Transform inGame = ui.Menus[0].transform;
            Transform pause = ui.Menus[1].transform;
            Scenes.Add<LapTimesDialog>("LapTimes", ui.Menus[2].transform);
            for (int i = 1; i < windows.Length; i++)
                ui.Menus[i].SetActive(false);

            InGameHUD hud = ui.InGameHUD = Scenes.Add<InGameHUD>("HUD", inGame);
            hud.TimeAttackHud = Scenes.Obj("TimeAttackHud", hud.transform);
            hud.CupHud = Scenes.Obj("CupHud", hud.transform);
            hud.TimeAttackHud.SetActive(false);
            hud.CupHud.SetActive(false);
            hud.LeftArrow = Scenes.Button("LeftArrow", control.turnCarLeft, hud.transform).gameObject;
            hud.RightArrow = Scenes.Button("RightArrow", control.turnCarRight, hud.transform).gameObject;
            hud.ResumeButton = Scenes.Button("ResumeButton", delegate { ui.TogglePauseWindow(false); }, pause).gameObject;
            hud.RetryButton = Scenes.Button("RetryButton", ui.PauseMenuRetryButton, pause).gameObject;
            hud.MenuButton = Scenes.Button("MenuButton", ui.BackToMenu, pause).gameObject;
            ui.PauseButton = Scenes.Button("PauseButton", delegate { ui.TogglePauseWindow(true); }, inGame).gameObject;
            ui.PauseButton.AddComponent<CanvasGroup>();

            ui.RaceStartDialog = Scenes.Obj("RaceStartDialog", gui.transform);
            ui.TapToStartButton = Scenes.Button("TapToStartButton", ui.StartRace, ui.RaceStartDialog.transform).gameObject;
            ui.TutorialPanel = Scenes.Obj("TutorialPanel", gui.transform);
            ui.TutorialPanel.AddComponent<Tutorials>();
            ui.TutorialPanel.SetActive(false);

            ui.RaceOverDialog = Scenes.Obj("RaceOverDialog", gui.transform);
            ui.HighscoreDialog = BuildResults(ui);
            ui.RaceOverDialog.SetActive(false);
            return ui;
        }

        /// <summary>
        /// The race over dialog: result panels (all hidden until a result shows one), the score
        /// lists and the buttons.
        /// </summary>
        static HighscoreDialog BuildResults(InGameUIManager ui)
        {
            HighscoreDialog results = Scenes.Add<HighscoreDialog>("Results", ui.RaceOverDialog.transform);
            Transform t = results.transform;
            results.ResultPanel = Scenes.Add<ResultPanelUI>("ResultPanel", t).gameObject;
            results.HighscoreList = Scenes.Add<List>("HighscoreList", results.ResultPanel.transform);
            results.StandingsList = Scenes.Add<List>("StandingsList", results.ResultPanel.transform);
            results.ResultSidePanel = Scenes.Add<ResultsSidePanelUI>("ResultSidePanel", t).gameObject;
            results.TimeAttackRewardPanel = Scenes.Add<TimeAttackResultUI>("TimeAttackRewardPanel", t).gameObject;
            TimeAttackResultUI reward = results.TimeAttackRewardPanel.GetComponent<TimeAttackResultUI>();
            reward.Trophies = new Sprite[4];
            for (int i = 0; i < reward.Trophies.Length; i++)
                reward.Trophies[i] = Resources.Load<Sprite>("Trophy" + (i + 1));
            reward.NewRecordBlinkerText = Scenes.Text("NewRecord", "", reward.transform).gameObject;
            results.TimeAttackScorePrefab = Scenes.Add<HighscoreItem>("PlayerScore", reward.transform).gameObject;
            OfflineResultUI offline = Scenes.Add<OfflineResultUI>("OfflineResultPanel", t);
            results.OfflineResultPanel = offline.gameObject;
            Scenes.Text("TimeDifferenceField", "", offline.transform);
            Scenes.Obj("Trophy", offline.transform);
            // The scoreboard button: the offline best lap is saved, then the finishers listed in order.
            Scenes.Button("ShowResults", delegate { ui.SendScoresAgain(); results.ShowScoreBoard(false); offline.SetResultsToFields(); }, offline.transform);
            Scenes.Button("MenuButton", ui.BackToMenu, offline.transform);
            results.TrackTestResultPanel = Scenes.Add<TrackEditorResultUI>("TrackTestResultPanel", t).gameObject;
            Scenes.Button("MenuButton", ui.BackToMenu, results.TrackTestResultPanel.transform);
            // A level-up earned in the race fills this dialog (ProgressionHandler); Continue shows it.
            LevelUpScreenUI levelUp = Scenes.Add<LevelUpScreenUI>("LevelUpDialog", t);
            results.LevelUpDialog = levelUp.gameObject;
            levelUp.LevelRewardItemPrefab = Row<LevelRewardItem>("LevelRewardItem");
            levelUp.RewardContainer = Scenes.Add<List>("Rewards", levelUp.transform);
            levelUp.ClaimButton = Scenes.Button("ClaimButton", levelUp.CloseDialog, levelUp.transform).gameObject;
            ui.gameObject.AddComponent<ProgressionHandler>().LevelUpScreen = levelUp;
            results.HighscoreItemPrefab = Row<HighscoreItem>("HighscoreItem");
            results.CupStandingPrefab = Row<CupscoreItem>("CupscoreItem");

            results.ContinueButton = Scenes.Button("ContinueButton", results.CheckProgression, t).gameObject;
            results.ButtonsPanel = Scenes.Add<CanvasGroup>("ButtonsPanel", t).gameObject;
            Transform buttons = results.ButtonsPanel.transform;
            results.MenuButton = Scenes.Button("MenuButton", ui.BackToMenu, buttons).gameObject;
            ui.RetryButton = Scenes.Button("RetryButton", ui.RaceOverRetryButton, buttons);
            ui.NextButton = Scenes.Button("NextButton", ui.NextRace, buttons);
            results.RetryButton = ui.RetryButton.gameObject;
            results.NextRaceButton = ui.NextButton.gameObject;
            Scenes.Button("ThumbsUp", delegate { ui.RateTrack(true); }, buttons);
            Scenes.Button("ThumbsDown", delegate { ui.RateTrack(false); }, buttons);
            ui.PublishButton = results.TrackTestResultPanel.GetComponent<TrackEditorResultUI>().PublishButton = Scenes.Button("PublishButton", null, results.TrackTestResultPanel.transform).gameObject;

            foreach (Transform panel in t)
                panel.gameObject.SetActive(false);
            return results;
        }

        // ---- The tutorial's parts (TutorialManager.OnLevelWasLoaded and DrivingTutorial) ----

        /// <summary>
        /// The steering areas the driving tutorial shows one at a time, and the group that holds
        /// the result side panel while the tutorial points at the menu button. The scoreboard it
        /// waits for shows the players' avatars (HighscoreDialog.GetScores).
        /// </summary>
        static void TutorialParts(InGameUIManager ui)
        {
            Scenes.Add<AvatarManager>("AvatarManager").Avatars = System.Array.ConvertAll(MenuScene.AvatarNames, Resources.Load<Sprite>);
            Tutorials tutorials = ui.TutorialPanel.GetComponent<Tutorials>();
            tutorials.LeftArea = Scenes.Obj("LeftArea", ui.TutorialPanel.transform);
            tutorials.RightArea = Scenes.Obj("RightArea", ui.TutorialPanel.transform);
            tutorials.LeftArea.SetActive(false);
            tutorials.RightArea.SetActive(false);
            ui.HighscoreDialog.ResultSidePanel.AddComponent<CanvasGroup>();
        }

        // ---- end of the tutorial's parts ----

        /// <summary>
        /// A list row prefab: the row component on an Image, its fields filled.
        /// </summary>
        static GameObject Row<T>(string name) where T : Component
        {
            GameObject row = EngineHost.CreatePrefab(name);
            row.AddComponent<RectTransform>();
            row.AddComponent<Image>();
            row.AddComponent<T>();
            EngineHost.FillMissingFields(row);
            EngineHost.FillMissingFields(row);
            return row;
        }
    }
}
