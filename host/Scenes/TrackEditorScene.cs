/*
 * Builds the track editor's objects in code and wires their buttons to the managers on the
 * "TrackEditorGUI" canvas. Build makes the camera first, since the block bars are placed with it.
 * It then builds the 196-cell grid, the two block bars, the side panels, the save-slot and theme
 * dialogs, and the popups. Bar, Dialog, Slot and Popup each build one piece and return it, and
 * Build stores what the managers need on them. RegisterResources stands apart and only registers
 * the sprites that are looked up by name.
 */
using System.Collections.Generic;
using RaceCentral;
using RaceCentral.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The track editor (build index 2): the 14x14 grid, the block bars, the side panels, the save
    /// slots and the theme and car popups.
    /// </summary>
    public static class TrackEditorScene
    {
        /// <summary>
        /// Counts of block and decoration buttons in the bars; RegisterResources uses the same
        /// counts, so it registers sprites named 0 to count-1, matching the bar buttons' names.
        /// </summary>
        const int BLOCKS = 22, DECORATIONS = 14;

        public static void Build()
        {
            Camera camera = Scenes.Add<Camera>("Main Camera");
            camera.tag = "MainCamera";

            GameObject gui = Scenes.Obj("TrackEditorGUI");
            gui.AddComponent<Canvas>();
            TrackEditorManager manager = gui.AddComponent<TrackEditorManager>();
            TrackEditorUIManager ui = gui.AddComponent<TrackEditorUIManager>();
            CarStatBars bars = gui.AddComponent<CarStatBars>();
            bars.BgBar = Scenes.Add<Image>("StatBars/Bg", gui.transform);
            bars.SpeedBar = Scenes.Add<Image>("StatBars/Speed", gui.transform);
            bars.TurnBar = Scenes.Add<Image>("StatBars/Turn", gui.transform);
            bars.GripBar = Scenes.Add<Image>("StatBars/Grip", gui.transform);
            gui.AddComponent<BlockBarControl>();
            gui.AddComponent<TuningManager>();
            Transform root = gui.transform;

            // The grid: cells named by index, each showing its block in child 0.
            ScrollRect scroll = Scenes.Add<ScrollRect>("ScrollPanel/TrackScrollView", root);
            // The CanvasGroup goes on the scroll view's parent, not on the scroll view itself.
            scroll.transform.parent.gameObject.AddComponent<CanvasGroup>();
            GameObject grid = Scenes.Obj("Grid", scroll.transform);
            RectTransform gridRect = grid.AddComponent<RectTransform>();
            // 14 cells of 128 make a 1792 by 1792 content area; at scale 0.6 it shows as about
            // 1075 units square.
            gridRect.sizeDelta = new Vector2(14 * 128, 14 * 128);
            gridRect.localScale = new Vector3(0.6f, 0.6f, 1);
            scroll.content = gridRect;
            GridLayoutGroup layout = grid.AddComponent<GridLayoutGroup>();
            layout.cellSize = new Vector2(128, 128);
            // With 14 fixed columns, cell i sits at column i % 14 and row i / 14, so cell "15" is
            // column 1, row 1.
            layout.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
            layout.constraintCount = 14;
            grid.AddComponent<TrackeditorZoomControl>();
            for (int i = 0; i < 196; i++)
            {
                Button cell = Scenes.Button(i.ToString(), null, grid.transform);
                cell.gameObject.AddComponent<DragSlot>();
                // Each cell gets its own select component, and its click calls that component's
                // SelectBlock.
                cell.onClick.AddListener(cell.gameObject.AddComponent<TrackEditor_selectBlockControl>().SelectBlock);
                Scenes.Add<Image>("Block", cell.transform);
            }
            manager.TrackGrid = grid;

            // The block bars, low on the screen: blocks are dragged out of them upwards.
            GameObject mask = Scenes.Obj("Blocks/Mask", root);
            mask.transform.parent.gameObject.AddComponent<CanvasGroup>();
            // Centres the bars' parent horizontally, 50 pixels above the bottom of the screen,
            // using the screen size and camera as they are at build time.
            mask.transform.parent.position = camera.ScreenToWorldPoint(new Vector3(Screen.width / 2f, 50, 0));
            // Track blocks use type 0 and decorations type 2; each returned array holds the image
            // transforms of that bar's buttons, in button order.
            manager.trackBlocksTransAsphalt = Bar(mask, "TrackBlocks", BLOCKS, 0, manager);
            manager.trackBlocksTransDecoration = Bar(mask, "DecorationBlocks", DECORATIONS, 2, manager);

            PanelSliderButtonHandler topBar = Scenes.Add<PanelSliderButtonHandler>("TopBar", root);
            topBar.TopBarGroup = topBar.gameObject.AddComponent<CanvasGroup>();
            topBar.OnlineButtons = new Button[0];
            Transform left = Scenes.Obj("SidePanelLeft", root).transform;
            left.gameObject.AddComponent<CanvasGroup>();
            Transform right = Scenes.Obj("SidePanelRight", root).transform;
            right.gameObject.AddComponent<CanvasGroup>();
            ui.EraserButton = Scenes.Button("Erasermode Button", manager.ToggleEraserMode, left);
            ui.MainMenuButton = Scenes.Button("BackButton", ui.BackToMenuButton, left);
            Scenes.Button("TestButton", ui.TestTrackButton, right);

            ui.Mask = Scenes.Obj("Mask", root);
            ui.Mask.SetActive(false);
            // Must exist before the Dialog calls below, because each of them adds its dialog to
            // this list.
            ui.Dialogs = new List<GameObject>();
            GameObject slots = Dialog(ui, "TrackSlotsMenu", root);
            // The delegate captures the local slots, so this button toggles that dialog only.
            ui.SaveMenuButton = Scenes.Button("TrackSlotsMenuButton", delegate { ui.ToggleDialog(slots); }, right);
            // Slot i is stored at index i and saves, loads and sends with number i.
            manager.TrackSlots = new TrackSlot[3];
            for (int i = 0; i < 3; i++)
                manager.TrackSlots[i] = Slot(ui, slots.transform, i);
            GameObject themes = Dialog(ui, "ThemeMenu", root);
            ui.ThemeButton = Scenes.Button("ThemeButton", delegate { ui.ToggleDialog(themes); }, left);
            Scenes.Button("AsphaltButton", delegate { ui.ChangeThemeButton(0); }, themes.transform);
            Scenes.Button("GravelButton", delegate { ui.ChangeThemeButton(1); }, themes.transform);

            // The buy popup is only registered with the PopupManager; the object returned for it
            // is not kept.
            Popup(Enums.PopupTypes.BuyTrackpiece, "BuyTrackpiecePopup", Constants.TEXT_TRACKEDITOR_BUY_BLOCKS, root);
            Transform carPick = Popup(Enums.PopupTypes.CarSelect, "CarSelectPopup", Constants.TEXT_SELECT_CAR, root).transform;
            MenuScene.CarPreviews(carPick);
            GameObject cars = Scenes.Obj("Cars", root);
            MenuScene.Cars(cars.transform, root);
            cars.SetActive(false);
        }

        /// <summary>
        /// A block bar: blocks 0..count-1 of the type, each a DragHandeler whose tap selects it,
        /// with its image (named by the block) in child 0.
        /// </summary>
        static Transform[] Bar(GameObject mask, string name, int count, int type, TrackEditorManager manager)
        {
            // Both bars are children of the shared mask, so they sit under the same parent that
            // Build positions.
            BarScrollControl bar = Scenes.Add<BarScrollControl>(name, mask.transform);
            bar.MyTransform = bar.gameObject.AddComponent<RectTransform>();
            Transform[] images = new Transform[count];
            for (int i = 0; i < count; i++)
            {
                Button block = Scenes.Button(i.ToString(), null, bar.transform);
                DragHandeler handler = block.gameObject.AddComponent<DragHandeler>();
                handler.PrefabName = i.ToString();
                handler.blockType = type;
                // Copy of i: a for-loop variable is one variable shared by all iterations, so
                // without this copy every click would pass count instead of its own index.
                int number = i;
                // blockType is read from the handler when the click happens, not when the listener
                // is added.
                block.onClick.AddListener(delegate { manager.selectBlock(number, handler.blockType); });
                // The image is named by index like its button, e.g. button "5" with a child image
                // "5".
                images[i] = Scenes.Add<Image>(i.ToString(), block.transform).transform;
            }
            return images;
        }

        /// <summary>
        /// Creates a hidden dialog whose close button closes all dialogs, and adds it to
        /// ui.Dialogs, which must already be set.
        /// </summary>
        static GameObject Dialog(TrackEditorUIManager ui, string name, Transform parent)
        {
            GameObject dialog = Scenes.Obj(name, parent);
            Scenes.Button("CloseButton", ui.CloseAllDialogs, dialog.transform);
            dialog.SetActive(false);
            ui.Dialogs.Add(dialog);
            return dialog;
        }

        /// <summary>
        /// A save slot with its preview (named by the slot, as MapPreviewManager reads it) and its
        /// save, load and publish buttons.
        /// </summary>
        static TrackSlot Slot(TrackEditorUIManager ui, Transform parent, int number)
        {
            TrackSlot slot = Scenes.Add<TrackSlot>("Slot" + number, parent);
            slot.SlotNum = number;
            // The preview object is named "0", "1" or "2", the bare slot number.
            slot.Preview = Scenes.Add<MapPreviewManager>(number.ToString(), slot.transform);
            slot.Preview.gameObject.AddComponent<Image>().enabled = false;
            slot.Preview.gameObject.AddComponent<GridLayoutGroup>();
            // The save button is not stored on the slot, unlike the load and send buttons.
            Scenes.Button("SaveButton", delegate { ui.SaveTrackButton(number); }, slot.transform);
            slot.LoadButton = Scenes.Button("LoadButton", delegate { ui.LoadTrackButton(number); }, slot.transform);
            slot.SendButton = Scenes.Button("SendButton", delegate { ui.SendTrackButton(number); }, slot.transform);
            return slot;
        }

        /// <summary>
        /// A view of the editor's own popup types for the PopupManager of the init scene.
        /// </summary>
        static Popup Popup(Enums.PopupTypes type, string name, string text, Transform parent)
        {
            // The PopupManager instance is read once and must exist when this scene is built;
            // every popup's Yes and No buttons call its shared Confirm and Cancel.
            PopupManager manager = PopupManager.instance;
            Popup popup = Scenes.Add<Popup>(name, parent);
            popup.Type = type;
            popup.HeaderText = Scenes.Text("Header", "", popup.transform);
            popup.TextField = Scenes.Text("Text", text, popup.transform);
            Scenes.Button("YesButton", manager.Confirm, popup.transform);
            Scenes.Button("NoButton", manager.Cancel, popup.transform);
            popup.gameObject.SetActive(false);
            manager.Popups.Add(popup);
            return popup;
        }

        /// <summary>
        /// The block sprite sets that TrackBlockSpriteHandler searches by name: blocks by number,
        /// the quarters of the 2x2 block 19 as "190".."193", decorations by number. Blank art.
        /// </summary>
        public static void RegisterResources()
        {
            // One blank 32x32 texture backs every sprite: two sets of 22 blocks plus 4 quarters
            // make 52, and 14 decorations bring the total to 66.
            Texture2D art = new Texture2D(32, 32);
            foreach (string set in new[] { "blocks-game-track-road", "blocks-game-track-mud" })
            {
                for (int i = 0; i < BLOCKS; i++)
                    Sprite(set, i.ToString(), art);
                for (int i = 0; i < 4; i++)
                    Sprite(set, "19" + i, art);
            }
            for (int i = 0; i < DECORATIONS; i++)
                Sprite("DECORATION-ICON-ATLAS", i.ToString(), art);
        }

        static void Sprite(string set, string name, Texture2D art)
        {
            // The sprite covers the whole texture, with its pivot at the bottom-left corner.
            Sprite sprite = UnityEngine.Sprite.Create(art, new Rect(0, 0, 32, 32), Vector2.zero);
            sprite.name = name;
            // Keys take the form editor/set/name, e.g. "editor/blocks-game-track-mud/190".
            EngineHost.RegisterResource("editor/" + set + "/" + name, sprite);
        }
    }
}
