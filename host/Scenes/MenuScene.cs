/*
 * Builds the main-menu scene hierarchy in code and wires its components to one another. Build
 * creates the MainMenuGUI object with its managers, then calls the section builders in an order
 * that matters: Garage sets ui.GarageMenuUI before Cars reads its CarBar, and Leaderboards sets
 * ui.ScoreLoadingIcon before Build hides it. Repeated paths passed to Add, Obj and Text are relied
 * on to reach the same GameObject, so one object can gather several components and later lookups
 * find what earlier calls built. The small helpers at the end create recurring widgets such as
 * carousels, collider boxes, loading icons, star rows and translated labels.
 */
using System.Collections.Generic;
using RaceCentral;
using RaceCentral.UI;
using UnityEngine;
using UnityEngine.UI;
using static Host.Scenes;

namespace Host
{
    /// <summary>
    /// The main menu (build index 1): the start screen, the main menu, the race menu with its car
    /// and track carousels, the garage, the top bar, the side panel, the leaderboards and the
    /// dialogs. Names follow the game's GameObject.Find paths. The two carousels lie far apart so
    /// their selectors' triggers only meet their own previews.
    /// </summary>
    public static class MenuScene
    {
        /// <summary>
        /// The cars: code, name, class, price, top speed (drift speed), turning, upgrade start price
        /// and price multiplier. Street1 is the car every player starts with.
        /// </summary>
        static readonly object[][] CarTable =
        {
            new object[] { "Street1", "Hatchback", Enums.CarClass.Street, 0, 10f, 4.5f, 200, 1.5f },
            new object[] { "Street2", "Coupe", Enums.CarClass.Street, 3000, 11f, 4.6f, 300, 1.5f },
            new object[] { "Street3", "Sedan", Enums.CarClass.Street, 6000, 12f, 4.7f, 400, 1.5f },
            new object[] { "Street4", "Roadster", Enums.CarClass.Street, 9000, 13f, 4.8f, 500, 1.5f },
            new object[] { "Rally1", "Rally", Enums.CarClass.Rally, 12000, 14f, 5f, 700, 1.6f },
            new object[] { "Rally2", "Rally Pro", Enums.CarClass.Rally, 16000, 15f, 5.2f, 900, 1.6f },
            new object[] { "Race1", "Racer", Enums.CarClass.Race, 25000, 17f, 5.5f, 1200, 1.7f },
        };

        /// <summary>
        /// Cars turns these into prefabs in this order, so handler.Hats[0] is NoHat.
        /// </summary>
        static readonly string[] HatNames = { "NoHat", "TopHat", "Cap", "Crown" };
        /// <summary>
        /// Loaded as sprites in this order into AvatarManager.Avatars.
        /// </summary>
        public static readonly string[] AvatarNames = { "Avatar1", "Avatar2", "Avatar3", "Avatar4" };

        /// <summary>
        /// Creates the GUI root and its managers, builds every section, runs FillMissingFields over
        /// the whole GUI, and only then hides the two loading icons.
        /// </summary>
        public static void Build()
        {
            // StartManager gets its own top-level object rather than a component on MainMenuGUI.
            Add<StartManager>("StartManager");
            // Outside MainMenuGUI: SnapMenu finds its panels itself while its fields are empty.
            Add<SnapMenu>("SnapMenu");

            // Every manager added below lives on this one object, and the menus become its
            // children.
            GameObject gui = Obj("MainMenuGUI");
            Transform root = gui.transform;
            UIManager ui = gui.AddComponent<UIManager>();
            UIDialogManager dialogs = gui.AddComponent<UIDialogManager>();
            gui.AddComponent<Animator>();
            gui.AddComponent<MenuAnimationHandler>();
            NewsfeedManager news = gui.AddComponent<NewsfeedManager>();
            ProgressionHandler progression = gui.AddComponent<ProgressionHandler>();
            PlayerStatsHandler stats = gui.AddComponent<PlayerStatsHandler>();
            FXHandler fx = gui.AddComponent<FXHandler>();
            // Confetti and TrophyBackground are child objects of the GUI root and are handed to
            // FXHandler in that order.
            fx.RewardSystems = new[] { Add<ParticleSystem>("Confetti", root), Add<ParticleSystem>("TrophyBackground", root) };
            TuningManager tuning = gui.AddComponent<TuningManager>();
            MenuSoundManager sound = gui.AddComponent<MenuSoundManager>();
            // Each sound is a runtime FMODAsset that holds only its event path (see Asset).
            sound.MusicAsset = Asset("event:/Music/Menu");
            sound.CashRegisterAsset = Asset("event:/UI/CashRegister");
            sound.CurtainDownAsset = Asset("event:/UI/CurtainDown");
            sound.UpgradeAsset = Asset("event:/UI/Upgrade");
            AvatarManager avatars = gui.AddComponent<AvatarManager>();
            avatars.Avatars = Sprites(AvatarNames);
            List<string> leagues = new List<string>();
            // Twenty names, League0 to League19, so LeagueIcons[n] is the sprite named "League" +
            // n.
            for (int i = 0; i < 20; i++)
                leagues.Add("League" + i);
            avatars.LeagueIcons = Sprites(leagues.ToArray());

            // The array initializer runs the builders left to right. RaceMenu and Garage set
            // ui.RaceMenuUI and ui.GarageMenuUI on the way, while SettingsMenu, SocialMenu and
            // ChallengeMenu are bare objects.
            ui.Menus = new[] { StartScreen(ui, root), MainMenu(ui, root), Obj("SettingsMenu", root), RaceMenu(ui, root), Garage(ui, tuning, root), Obj("SocialMenu", root), Obj("ChallengeMenu", root) };
            // TopBarMenuUI creates the TopBar object. The next three calls put buttons under it by
            // path, and the panel slider later adds a CanvasGroup to that same object.
            ui.TopBarMenuUI = Add<TopBarMenuUI>("TopBar", root);
            // With a handler, Translated makes the button at this path and a keyed label at
            // TopBar/SettingsButton/Label.
            Translated("TopBar/SettingsButton", "Menu.Settings", dialogs.ToggleSettings, root);
            Button("TopBar/NewsButton", dialogs.ToggleNewsFeed, root);
            Button("TopBar/ShopButton", dialogs.ToggleShop, root);
            ui.TrackLoadingIcon = Icon("TrackLoadingIcon", root);

            // MainMenu/ButtonPanel already exists from MainMenu above, so this handler and the
            // CanvasGroup on the next line both land on that object.
            PanelSliderButtonHandler slider = Add<PanelSliderButtonHandler>("MainMenu/ButtonPanel", root);
            slider.MenuButtonPanelGroup = Add<CanvasGroup>("MainMenu/ButtonPanel", root);
            slider.TopBarGroup = Add<CanvasGroup>("TopBar", root);
            slider.TimeAttackObj = Obj("MainMenu/ButtonPanel/TimeAttackButton", root);
            // Both buttons were made by MainMenu, so GetComponent finds them; this line has to
            // stay after the Menus array is built.
            slider.OnlineButtons = new[] { slider.TimeAttackObj.GetComponent<Button>(), Obj("MainMenu/ButtonPanel/CupButton", root).GetComponent<Button>() };

            SidePanelAnimationHandler side = Add<SidePanelAnimationHandler>("SidePanel", root);
            side.gameObject.AddComponent<Animator>();
            // The toggle button gets a CanvasGroup in addition to its Button.
            Button("SidePanel/SidePanelToggleButton", side.ToggleSidePanel, root).gameObject.AddComponent<CanvasGroup>();
            Button("SidePanel/PlayerCardButton", stats.OpenOwnPlayerCard, root);
            dialogs.SidePanelAnimHandler = side;

            // Leaderboards also sets ui.ScoreLoadingIcon, which is hidden at the end of Build.
            ui.LeaderboardPanel = Leaderboards(ui, root);
            Dialogs(dialogs, news, progression, stats, root);
            // This call needs ui.GarageMenuUI from Garage. The car buttons go into its CarBar,
            // while CarSelectHandler is placed on the GUI root.
            Cars(ui.GarageMenuUI.CarBar.transform, root);

            // Runs after every explicit assignment above, and the two loading icons are switched
            // off only after it.
            EngineHost.FillMissingFields(gui);
            ui.ScoreLoadingIcon.gameObject.SetActive(false);
            ui.TrackLoadingIcon.gameObject.SetActive(false);
        }

        static GameObject StartScreen(UIManager ui, Transform root)
        {
            // The loading text also becomes ui.TapToContinueText. RetryButton gets no handler
            // here, and the tap button calls TapToContinue.
            StartMenu start = Add<StartMenu>("StartMenu", root);
            start.LoadingText = Text("LoadingText", "", start.transform);
            start.RetryButton = Button("RetryButton", null, start.transform);
            Button("TapButton", ui.TapToContinue, start.transform);
            ui.TapToContinueText = start.LoadingText;
            return start.gameObject;
        }

        static GameObject MainMenu(UIManager ui, Transform root)
        {
            GameObject menu = Obj("MainMenu", root);
            // Each Translated call makes a button plus a keyed Label child. Only Time Attack also
            // gets a CanvasGroup; it is the button Build later hands to PanelSliderButtonHandler
            // as TimeAttackObj.
            Translated("ButtonPanel/TimeAttackButton", "Menu.TimeAttack", ui.ToggleTimeAttackMenu, menu.transform).gameObject.AddComponent<CanvasGroup>();
            Translated("ButtonPanel/CupButton", "Menu.Cups", ui.ToggleCupMenu, menu.transform);
            Translated("ButtonPanel/OfflineButton", "Menu.Play", ui.ToggleOfflineMenu, menu.transform);
            Translated("ButtonPanel/GarageButton", "Menu.Garage", ui.ToggleGaragePanel, menu.transform);
            Translated("ButtonPanel/TrackEditorButton", "Menu.TrackEditor", ui.OpenTrackEditor, menu.transform);
            // The dimmer starts hidden.
            Obj("ButtonPanel/Dimmer", menu.transform).SetActive(false);
            return menu;
        }

        static GameObject RaceMenu(UIManager ui, Transform root)
        {
            RaceMenuUI race = Add<RaceMenuUI>("RaceMenu", root);
            ui.RaceMenuUI = race;
            Transform menu = race.transform;
            menu.gameObject.AddComponent<CanvasGroup>();
            menu.gameObject.AddComponent<CarStatBars>();
            // The race button also becomes ui.PlayButton and gets its own CanvasGroup.
            race.RaceButton = Button("RaceButton", ui.StartRace, menu).gameObject;
            race.RaceButton.AddComponent<CanvasGroup>();
            ui.PlayButton = race.RaceButton.GetComponent<Button>();
            race.TargetTime = Text("TargetTime", "", menu);
            Translated("BackButton", "Menu.Back", ui.ToggleMainMenu, menu);
            ui.RateBar = Add<RateBar>("RateBar", menu);

            ui.CupPanel = Obj("CupPanel", menu);
            // JoinButton is placed under the CupPanel object made on the line above.
            ui.JoinButton = Button("CupPanel/JoinButton", ui.JoinSelectedCup, menu);

            // Tracks: the selector sits where the previews snap to, 300 above the cars.
            race.TrackSelectLayout = Obj("TrackSelectLayout", menu);
            Transform layout = race.TrackSelectLayout.transform;
            layout.gameObject.AddComponent<CanvasGroup>();
            // CarPreviews puts the car carousel at y = -300 in the same menu, 600 units below this
            // layout. Selector boxes are 10 wide and preview boxes 100, so a selector only touches
            // previews whose centres are within 5 + 50 = 55 units on each axis, and neither
            // selector can reach the other row.
            layout.localPosition = new Vector3(0, 300, 0);
            RectTransform selector = Add<RectTransform>("TrackSelector", layout);
            selector.gameObject.AddComponent<trackSelectControl>();
            // The selector carries the trigger box, while TrackPreview turns each preview's box
            // into a solid collider.
            Trigger(selector.gameObject, 10);

            ui.OfflineTrackSelect = Obj("OfflineTrackSelect", layout);
            ui.OfflineTrackPanel = Add<RectTransform>("TrackView/Short", ui.OfflineTrackSelect.transform);
            // One offline preview per entry in SinglePlayerMaps.TRACKS, each named by its index:
            // "0", "1" and so on.
            RectTransform[] offline = new RectTransform[SinglePlayerMaps.TRACKS.Length];
            for (int i = 0; i < offline.Length; i++)
            {
                offline[i] = TrackPreview(i.ToString(), ui.OfflineTrackPanel);
                // Previews sit in a row TrackDistance apart; with a distance of 250, preview 2
                // would be at x = 500.
                offline[i].anchoredPosition = new Vector2(i * ui.TrackDistance, 0);
            }
            // The offline carousel gets its previews now and has score updating off.
            Snap("TrackView", ui.OfflineTrackSelect.transform, ui.OfflineTrackPanel, selector, offline, false);
            // Obj on the TrackView path returns the object Snap just built, so its
            // ScrollRectSnap's NextButton and PreviousButton become the click handlers.
            Button("Next", Obj("TrackView", ui.OfflineTrackSelect.transform).GetComponent<ScrollRectSnap>().NextButton, ui.OfflineTrackSelect.transform);
            Button("Previous", Obj("TrackView", ui.OfflineTrackSelect.transform).GetComponent<ScrollRectSnap>().PreviousButton, ui.OfflineTrackSelect.transform);

            ui.OnlineTrackSelect = Obj("OnlineTrackSelect", layout);
            ui.OnlineTrackPanel = Add<RectTransform>("TrackView/Panel", ui.OnlineTrackSelect.transform);
            // The online carousel starts with no items and has score updating switched on.
            Snap("TrackView", ui.OnlineTrackSelect.transform, ui.OnlineTrackPanel, selector, new RectTransform[0], true);
            Button("Next", Obj("TrackView", ui.OnlineTrackSelect.transform).GetComponent<ScrollRectSnap>().NextButton, ui.OnlineTrackSelect.transform);
            Button("Previous", Obj("TrackView", ui.OnlineTrackSelect.transform).GetComponent<ScrollRectSnap>().PreviousButton, ui.OnlineTrackSelect.transform);
            // A null panel makes TrackPreview build a standalone prefab instead of a child; it is
            // stored as ui.TrackPreviewPrefab.
            ui.TrackPreviewPrefab = TrackPreview("TrackPreview", null).gameObject;

            CarPreviews(menu);
            ui.SelectedCarHolder = Obj("SelectedCar", menu).transform;
            return race.gameObject;
        }

        /// <summary>
        /// The owned cars' previews, snapped under the car selector (the race menu's and the track
        /// editor's car pick).
        /// </summary>
        internal static CarPreviewHandler CarPreviews(Transform menu)
        {
            // The handler's object sits at y = -300 under the given menu. The ScrollRectSnap below
            // is added at the same CarPreview path, so it joins this object.
            CarPreviewHandler previews = Add<CarPreviewHandler>("CarPreview", menu);
            previews.transform.localPosition = new Vector3(0, -300, 0);
            previews.CarPanel = Add<RectTransform>("CarPanel", previews.transform).gameObject;
            RectTransform carSelector = Add<RectTransform>("CarSelector", previews.transform);
            previews.selectControl = carSelector.gameObject.AddComponent<CarSelectControl>();
            // The selector starts with an empty array of selectable objects, just as the carousel
            // starts with no items.
            previews.selectControl.SelectableObjects = new RectTransform[0];
            Trigger(carSelector.gameObject, 10);
            GameObject carPreview = EngineHost.CreatePrefab("CarPreviewButton");
            carPreview.AddComponent<Image>();
            // Like the track previews, the button prefab has a solid 100x100 collider facing the
            // car selector's 10x10 trigger.
            Trigger(carPreview, 100).isTrigger = false;
            Obj("Car", carPreview.transform);
            previews.CarPreview = carPreview;
            // The carousel moves CarPanel, centres on the car selector, and starts with no items
            // and no score updates.
            ScrollRectSnap carSnap = Snap("CarPreview", menu, (RectTransform)previews.CarPanel.transform, carSelector, new RectTransform[0], false);
            Button("NextCar", carSnap.NextButton, previews.transform);
            Button("PreviousCar", carSnap.PreviousButton, previews.transform);
            return previews;
        }

        static GameObject Garage(UIManager ui, TuningManager tuning, Transform root)
        {
            GarageMenuUI garage = Add<GarageMenuUI>("GarageMenu", root);
            ui.GarageMenuUI = garage;
            Transform menu = garage.transform;
            menu.gameObject.AddComponent<CarStatBars>();
            garage.CarBar = Obj("CarBar", menu);
            garage.CarBar.AddComponent<CanvasGroup>();
            garage.CarPreviewPanel = Obj("CarPreviewPanel", menu);
            garage.CarPreviewPanel.AddComponent<CanvasGroup>();
            garage.UpgradePanels = Obj("UpgradePanels", menu);
            garage.UpgradePanels.AddComponent<CanvasGroup>();
            // The lambda reads CarSelectHandler.instance only when the button is clicked. A method
            // group would read it now, before Cars adds the CarSelectHandler at the end of Build.
            garage.BuyButton = Button("CarPreviewPanel/BuyButton", () => CarSelectHandler.instance.BuyCar(), menu);
            // The Text and Price children go under the BuyButton made above.
            garage.BuyButtonText = Text("CarPreviewPanel/BuyButton/Text", "", menu);
            garage.PriceText = Text("CarPreviewPanel/BuyButton/Price", "", menu);
            Button("CarPreviewPanel/HatButton", () => CarSelectHandler.instance.NextHat(), menu);
            // The showcase holds only the car on show (its children are replaced), the texts lie beside it.
            GaragePreviewHandler showcase = Add<GaragePreviewHandler>("CarPreviewPanel/Showcase", menu);
            showcase.CarNameText = Text("CarPreviewPanel/CarName", "", menu);
            showcase.ManufacturerText = Text("CarPreviewPanel/Manufacturer", "", menu);
            showcase.ProductionYearText = Text("CarPreviewPanel/ProductionYear", "", menu);
            showcase.DescriptionText = Text("CarPreviewPanel/Description", "", menu);
            showcase.CarInfoPanelImage = Add<Image>("CarPreviewPanel/ClassHeader", menu);
            Translated("BackButton", "Menu.Back", ui.ToggleMainMenu, menu);

            Transform upgrades = garage.UpgradePanels.transform;
            // Each of the three upgrade rows (TopSpeed, Grip, TurnSpeed) gets a button, a price
            // text, a translated label and five stars. Only the top-speed button also gets a
            // CanvasGroup.
            tuning.TopSpeedUpgradeButton = Button("TopSpeed/UpgradeButton", tuning.UpgradeTopSpeedButtonClick, upgrades);
            tuning.TopSpeedUpgradeButton.gameObject.AddComponent<CanvasGroup>();
            tuning.GripUpgradeButton = Button("Grip/UpgradeButton", tuning.UpgradeGripButtonClick, upgrades);
            tuning.TurnSpeedUpgradeButton = Button("TurnSpeed/UpgradeButton", tuning.UpgradeTurnSpeedButtonClick, upgrades);
            tuning.TopSpeedPriceText = Text("TopSpeed/Price", "", upgrades);
            tuning.GripPriceTxt = Text("Grip/Price", "", upgrades);
            tuning.TurnSpeedPriceTxt = Text("TurnSpeed/Price", "", upgrades);
            // With a null handler, Translated makes only a label at the path itself and returns
            // null, which is ignored here.
            Translated("TopSpeed/Label", "Garage.TopSpeed", null, upgrades);
            Translated("Grip/Label", "Garage.Grip", null, upgrades);
            Translated("TurnSpeed/Label", "Garage.TurnSpeed", null, upgrades);
            tuning.UpgradeStarsTopspeed = Stars("TopSpeed/Stars", upgrades);
            tuning.UpgradeStarsGrip = Stars("Grip/Stars", upgrades);
            tuning.UpgradeStarsTurnspeed = Stars("TurnSpeed/Stars", upgrades);
            return garage.gameObject;
        }

        /// <summary>
        /// The car table: a button per car in the car bar (its child holds the Car), the bodies and
        /// hats as prefabs.
        /// </summary>
        internal static void Cars(Transform bar, Transform root)
        {
            // CarValues and Locks follow CarTable's row order, so index i refers to the same car
            // in both arrays.
            CarSelectHandler handler = root.gameObject.AddComponent<CarSelectHandler>();
            // One material named Default is shared by every car as its only skin.
            Material skin = new Material((Shader)null) { name = "Default" };
            handler.CarValues = new Car[CarTable.Length];
            handler.Locks = new GameObject[CarTable.Length];
            for (int i = 0; i < CarTable.Length; i++)
            {
                object[] row = CarTable[i];
                string code = (string)row[0];
                // The Car sits at code/Car; the Button call below adds the button at the path code
                // itself, so the Car is its child.
                Car car = Add<Car>(code + "/Car", bar);
                car.CarCode = code;
                car.CarName = (string)row[1];
                car.CarClass = (Enums.CarClass)row[2];
                // Each cast unboxes the exact type stored in CarTable, so a price written as 3000f
                // or a speed written as 10 would throw InvalidCastException here. Column 4 fills
                // both drift-speed fields, column 6 all three upgrade start prices and column 7
                // all three upgrade timers.
                car.CarPrice = (int)row[3];
                car.carDriftSpeed = car.DEF_DRIFT_SPEED = (float)row[4];
                car.carTurnSpeedMax = (float)row[5];
                car.TopSpeedUpgradeStartPrice = car.GripUpgradeStartPrice = car.TurnUpgradeStartPrice = (int)row[6];
                car.TopSpeedUpgradeTimer = car.GripUpgradeTimer = car.TurnUpgradeTimer = (float)row[7];
                car.Skins = new[] { skin };
                // The preview sprite is loaded under the car code, for example Street1; if no
                // sprite has that name, PreviewImage stays null.
                car.PreviewImage = Resources.Load<Sprite>(code);
                // The body from GameScene.CarBody gets empty Special and Shadow children before it
                // is stored.
                GameObject body = GameScene.CarBody(code);
                Obj("Special", body.transform);
                Obj("Shadow", body.transform);
                car.CarBody = body;
                Car selected = car;
                // The click reads CarSelectHandler.instance at click time and selects this row's
                // Car.
                Button(code, () => CarSelectHandler.instance.SelectCar(selected), bar);
                // One lock object per car, at code/Lock in the bar, stored at the same index as
                // the car.
                handler.Locks[i] = Obj(code + "/Lock", bar);
                handler.CarValues[i] = car;
            }
            handler.Hats = new GameObject[HatNames.Length];
            for (int i = 0; i < HatNames.Length; i++)
                handler.Hats[i] = EngineHost.CreatePrefab(HatNames[i]);
            // A second runtime material, named Black, kept on the handler.
            handler.BlackCarMaterial = new Material((Shader)null) { name = "Black" };
        }

        static GameObject Leaderboards(UIManager ui, Transform root)
        {
            LeaderboardDialog board = Add<LeaderboardDialog>("LeaderboardPanel", root);
            string[] names = { "Cup", "CupTotal", "Global", "Friends", "League" };
            // Boards and tabs follow the order of names: Cup 0, CupTotal 1, Global 2, Friends 3,
            // League 4.
            board.Boards = new List[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                board.Boards[i] = Add<List>("Boards/" + names[i], board.transform);
                // The copy matters. A C# for loop has one i for all iterations, so capturing i
                // directly would make every tab call ShowBoard(5) once the loop has finished.
                int type = i;
                Button("Tabs/" + names[i], () => board.ShowBoard(type), board.transform);
            }
            // Both row prefabs open a player card on click (see Row).
            board.LeaderboardItemPrefab = Row<LeaderboardItem>("LeaderboardItem").gameObject;
            board.CupStandingPrefab = Row<CupscoreItem>("CupscoreItem").gameObject;
            // The score loading icon lives inside the board; Build hides it after
            // FillMissingFields.
            ui.ScoreLoadingIcon = Icon("ScoreLoadingIcon", board.transform);
            board.gameObject.SetActive(false);
            return board.gameObject;
        }

        static void Dialogs(UIDialogManager dialogs, NewsfeedManager news, ProgressionHandler progression, PlayerStatsHandler stats, Transform root)
        {
            Transform parent = Obj("Dialogs", root).transform;
            // The mask and the logo sit directly under the GUI root, not under Dialogs; clicking
            // the mask closes every dialog.
            dialogs.MaskButton = Button("MaskButton", dialogs.ToggleAllDialogsOff, root).gameObject;
            dialogs.MenuLogo = Obj("MenuLogo", root);

            PlayerCardUI card = Add<PlayerCardUI>("PlayerCardDialog", parent);
            dialogs.PlayerCardDialog = card.gameObject;
            stats.PlayerCard = card;
            // The card's loading icon is stored on PlayerStatsHandler, not on the card.
            stats.LoadingIcon = Icon("LoadingIcon", card.transform).gameObject;
            // The stats lie on the tray, which opens once they are filled in.
            card.PlayerCardTray = Obj("PlayerCardTray", card.transform);
            // Each name must match a public instance field of PlayerCardUI exactly. GetField
            // returns null for any other name, and calling SetValue on that null throws
            // NullReferenceException while the scene is being built.
            foreach (string field in new[] { "Cup1stPlaces", "Cup2ndPlaces", "Cup3rdPlaces", "CupsTotal", "GoldTiers", "SilverTiers", "BronzeTiers", "ConsolationTiers", "TimeAttacksTotal" })
                typeof(PlayerCardUI).GetField(field).SetValue(card, Text(field, "", card.PlayerCardTray.transform));
            Button("CloseButton", dialogs.TogglePlayerCard, card.transform);

            dialogs.NewsFeedDialog = Obj("NewsFeedDialog", parent);
            // News items come from a prefab carrying ListItem, Image, Button and a Title text.
            news.NewsList = Add<List>("NewsList", dialogs.NewsFeedDialog.transform);
            news.NewsItemPrefab = EngineHost.CreatePrefab("NewsItem");
            news.NewsItemPrefab.AddComponent<ListItem>();
            news.NewsItemPrefab.AddComponent<Image>();
            news.NewsItemPrefab.AddComponent<Button>();
            Text("Title", "", news.NewsItemPrefab.transform);
            Button("CloseButton", dialogs.ToggleNewsFeed, dialogs.NewsFeedDialog.transform);

            dialogs.ShopDialog = Obj("ShopDialog", parent);
            Button("CloseButton", dialogs.CloseCashShop, dialogs.ShopDialog.transform);
            dialogs.AdsDialog = Obj("AdsDialog", parent);
            // The Watch button looks up the AdsSystem when it is clicked; InitScene.Build puts
            // that component on its services object.
            Button("WatchButton", () => Object.FindObjectOfType<Bellaria.AdsSystem.AdsSystem>().ShowRewardedAd(), dialogs.AdsDialog.transform);
            Button("CloseButton", dialogs.ToggleAdsDialog, dialogs.AdsDialog.transform);

            LevelUpScreenUI levelUp = Add<LevelUpScreenUI>("LevelUpDialog", parent);
            dialogs.LevelUpDialog = levelUp.gameObject;
            progression.LevelUpScreen = levelUp;
            // Reward rows come from LevelRewardItem. Row gives them a Button but no listener,
            // because they are neither leaderboard nor cup-score rows.
            levelUp.RewardContainer = Add<List>("Rewards", levelUp.transform);
            levelUp.LevelRewardItemPrefab = Row<LevelRewardItem>("LevelRewardItem").gameObject;
            levelUp.ClaimButton = Button("ClaimButton", levelUp.CloseDialog, levelUp.transform).gameObject;

            CupResultUI cupResult = Add<CupResultUI>("CupResultDialog", parent);
            dialogs.CupResultDialog = cupResult.gameObject;
            // The cup result's claim button goes to NewsfeedManager.ClaimReward.
            Button("ClaimButton", news.ClaimReward, cupResult.transform);

            // Settings is built before the loop below so that it can be included there.
            dialogs.Settings = Settings(dialogs, parent);

            // Each of these eight objects is filled and then deactivated, so every dialog and the
            // mask start hidden.
            foreach (GameObject dialog in new[] { dialogs.PlayerCardDialog, dialogs.NewsFeedDialog, dialogs.ShopDialog, dialogs.AdsDialog, dialogs.LevelUpDialog, dialogs.CupResultDialog, dialogs.Settings, dialogs.MaskButton })
            {
                EngineHost.FillMissingFields(dialog);
                dialog.SetActive(false);
            }
        }

        /// <summary>
        /// Settings: sound, music, AI sliders, credits, privacy, nickname (the apply button is the
        /// one SettingsUI listens on), avatar picker, Facebook and language.
        /// </summary>
        static GameObject Settings(UIDialogManager dialogs, Transform parent)
        {
            SettingsUI settings = Add<SettingsUI>("SettingsDialog", parent);
            Transform t = settings.transform;
            // Sound and music keep the button's Image rather than the Button; their texts are
            // children of the buttons.
            settings.SoundButton = Button("SoundButton", settings.ToggleSound, t).GetComponent<Image>();
            settings.SoundButtonText = Text("SoundButton/Text", "", t);
            settings.MusicButton = Button("MusicButton", settings.ToggleMusic, t).GetComponent<Image>();
            settings.MusicButtonText = Text("MusicButton/Text", "", t);
            // Credits gets no handler here; its dialog holds fixed text and starts hidden.
            settings.CreditsButton = Button("CreditsButton", null, t);
            settings.CreditsDialog = Obj("CreditsDialog", t);
            Text("CreditsDialog/Text", "Credits", t);
            settings.CreditsDialog.SetActive(false);
            Button("PrivacyButton", settings.OpenBellariaPrivacyLink, t);
            // The sliders start at AiCars' defaults: 3 opponents, easy.
            Slider ais = Slider("AINumberSlider", RaceCentral.Enums.MAXAI, 3, t);
            // Listeners are added after Slider has set the starting value, so that 3 calls no
            // handler. Both handlers receive the slider itself and ignore v.
            ais.onValueChanged.AddListener(v => settings.SetNumOfAis(ais));
            settings.AINumberSlider = ais.gameObject;
            // "3" matches the slider's starting value.
            settings.AINumberText = Text("AINumberText", "3", t);
            // Difficulty runs from 0 to 2 in whole steps and starts at 0, which matches the
            // initial "Easy" text.
            Slider difficulty = Slider("AIDifficultySlider", 2, 0, t);
            difficulty.onValueChanged.AddListener(v => settings.SetDifficultyOfAis(difficulty));
            settings.AIDifficultySlider = difficulty.gameObject;
            settings.AIDifficultyText = Text("AiDifficultyText", "Ai Difficulty: Easy", t);

            settings.NickNameText = Text("NickNameText", "", t);
            Button("ChangeNameButton", () => settings.ToggleNameChangeDialog(true), t);
            settings.NameChangeDialog = Obj("NameChangeDialog", t);
            settings.NicknameInputField = Input("NameChangeDialog/NicknameInput", t);
            // Every edit of the nickname input calls OnInputFieldValueChanged.
            settings.NicknameInputField.onValueChanged.AddListener(v => settings.OnInputFieldValueChanged());
            // One button fills both fields and gets no click handler here.
            settings.ApplyNameChangeButton = settings.ChangeNicknameButton = Button("NameChangeDialog/ApplyButton", null, t);
            Button("NameChangeDialog/CancelButton", () => settings.ToggleNameChangeDialog(false), t);
            // The name-change dialog starts hidden; the change and cancel buttons pass true or
            // false to ToggleNameChangeDialog.
            settings.NameChangeDialog.SetActive(false);

            AvatarSelector avatar = Add<AvatarSelector>("AvatarSelector", t);
            avatar.AvatarImage = Add<Image>("Avatar", avatar.transform);
            avatar.PreviousButton = Button("Previous", avatar.PreviousAvatar, avatar.transform);
            avatar.NextButton = Button("Next", avatar.NextAvatar, avatar.transform);
            FacebookPictureToggle toggle = Add<FacebookPictureToggle>("FacebookPictureToggle", t);
            // The Toggle is added to the FacebookPictureToggle's own object.
            toggle.ToggleObject = toggle.gameObject.AddComponent<Toggle>();
            settings.FacebookPictureToggle = toggle;
            FacebookConnect facebook = Add<FacebookConnect>("FacebookConnect", t);
            facebook.Button = Button("FacebookButton", facebook.OnPressed, facebook.transform);
            facebook.StateText = Text("StateText", "", facebook.transform);

            LanguageSelector language = Add<LanguageSelector>("LanguageSelector", t);
            // The language arrows get no handlers here.
            language.PreviousButton = Button("Previous", null, language.transform);
            language.NextButton = Button("Next", null, language.transform);
            language.CurrentFlag = Add<Image>("Flag", language.transform);
            language.LanguageStrings = Bellaria.Localization.BellariaLanguageManager.AvailableLanguages;
            // Flags are loaded under the language strings themselves, so FlagSprites[i] pairs with
            // LanguageStrings[i], and a language with no sprite of that exact name gets a null
            // flag.
            language.FlagSprites = Sprites(language.LanguageStrings);
            Translated("LanguageLabel", "Settings.Language", null, t);
            Button("CloseButton", dialogs.ToggleSettings, t);
            return settings.gameObject;
        }

        /// <summary>
        /// maxValue and wholeNumbers are set before value because Slider clamps and rounds on
        /// assignment. With the default maximum of 1, a value of 3 would be stored as 1.
        /// </summary>
        static Slider Slider(string path, float max, float value, Transform parent)
        {
            Slider slider = Add<Slider>(path, parent);
            slider.maxValue = max;
            slider.wholeNumbers = true;
            slider.value = value;
            return slider;
        }

        /// <summary>
        /// Builds a row prefab with an Image, the item component and a Button, then fills its
        /// missing fields. Only LeaderboardItem and CupscoreItem rows get an OpenPlayerCard
        /// listener; any other T keeps a bare button.
        /// </summary>
        static T Row<T>(string name) where T : ListItem
        {
            GameObject row = EngineHost.CreatePrefab(name);
            row.AddComponent<Image>();
            T item = row.AddComponent<T>();
            Button button = row.AddComponent<Button>();
            LeaderboardItem leader = item as LeaderboardItem;
            CupscoreItem cup = item as CupscoreItem;
            if (leader != null)
                button.onClick.AddListener(leader.OpenPlayerCard);
            if (cup != null)
                button.onClick.AddListener(cup.OpenPlayerCard);
            EngineHost.FillMissingFields(row);
            return item;
        }

        /// <summary>
        /// With a panel, the preview is a child of it; with null, it is a standalone prefab. The
        /// 200x200 rect carries a smaller 100x100 solid collider and a TierPlate child for
        /// MapPreviewManager.
        /// </summary>
        static RectTransform TrackPreview(string name, Transform panel)
        {
            GameObject preview = panel != null ? Obj(name, panel) : EngineHost.CreatePrefab(name);
            RectTransform rect = preview.AddComponent<RectTransform>();
            rect.sizeDelta = new Vector2(200, 200);
            preview.AddComponent<Image>();
            preview.AddComponent<MapPreviewManager>().TierPlate = Obj("TierPlate", preview.transform);
            Trigger(preview, 100).isTrigger = false;
            return rect;
        }

        /// <summary>
        /// Sets up a carousel at path: panel is what moves, center is the selector, items are the
        /// starting objects and scores sets UpdateTracksScores. The selected scale is 1, the
        /// minimum 0.7 and the scale change 0.001.
        /// </summary>
        static ScrollRectSnap Snap(string path, Transform parent, RectTransform panel, RectTransform center, RectTransform[] items, bool scores)
        {
            ScrollRectSnap snap = Add<ScrollRectSnap>(path, parent);
            snap.panel = panel;
            snap.center = center;
            snap.ObjectTransforms = items;
            snap.UpdateTracksScores = scores;
            snap.SELECT_OBJECT_SCALE = 1f;
            snap.SCALE_CHANGE = 0.001f;
            snap.MIN_OBJECT_SCALE = 0.7f;
            return snap;
        }

        /// <summary>
        /// Adds a square BoxCollider2D with the given side as a trigger. Callers that need a solid
        /// collider clear isTrigger on the returned box.
        /// </summary>
        static BoxCollider2D Trigger(GameObject go, float size)
        {
            BoxCollider2D box = go.AddComponent<BoxCollider2D>();
            box.size = new Vector2(size, size);
            box.isTrigger = true;
            return box;
        }

        /// <summary>
        /// The LoadingIcon and its Image share one object at path, and the icon gets the sprites
        /// Loading0 and Loading1.
        /// </summary>
        static LoadingIcon Icon(string path, Transform parent)
        {
            LoadingIcon icon = Add<LoadingIcon>(path, parent);
            icon.ActiveSprite = Add<Image>(path, parent);
            icon.LoadingSprites = Sprites(new[] { "Loading0", "Loading1" });
            return icon;
        }

        /// <summary>
        /// Five Image children, Star0 to Star4.
        /// </summary>
        static GameObject Stars(string path, Transform parent)
        {
            GameObject stars = Obj(path, parent);
            for (int i = 0; i < 5; i++)
                Add<Image>("Star" + i, stars.transform);
            return stars;
        }

        /// <summary>
        /// With a handler, it makes a button at path and a label at path/Label and returns the
        /// button; without one, it makes only a label at path and returns null. The label's text
        /// starts as the key, and its TranslatableItem holds the same key.
        /// </summary>
        static Button Translated(string path, string key, UnityEngine.Events.UnityAction onClick, Transform parent)
        {
            Button button = onClick != null ? Button(path, onClick, parent) : null;
            Text label = Text(onClick != null ? path + "/Label" : path, key, parent);
            label.gameObject.AddComponent<TranslatableItem>().Key = key;
            return button;
        }

        /// <summary>
        /// A name with no resource gives a null entry, so indexes still line up with names.
        /// </summary>
        static Sprite[] Sprites(string[] names)
        {
            Sprite[] sprites = new Sprite[names.Length];
            for (int i = 0; i < names.Length; i++)
                sprites[i] = Resources.Load<Sprite>(names[i]);
            return sprites;
        }

        /// <summary>
        /// A runtime FMODAsset with only its path set.
        /// </summary>
        static FMODAsset Asset(string path)
        {
            FMODAsset asset = ScriptableObject.CreateInstance<FMODAsset>();
            asset.path = path;
            return asset;
        }
    }
}
