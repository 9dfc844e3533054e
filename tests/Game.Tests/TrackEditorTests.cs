/*
 * Exercises the track editor through its UI. Every test first calls OpenEditor, which signs in
 * with both tutorial-done keys already set and waits for the TrackEditor scene. Blocks are placed
 * either by clicking a bar block and then a grid cell, or by pointer events sent through
 * EngineHost.Pointer. Results are read back from the editor's track and track_rotate arrays. The
 * grid has 196 cells, 14 to a row, and 18 is the value these tests expect in a cell with nothing
 * on it. Some tests seed slot 0 by writing a serialized EditorMapData under the PlayerPrefs key
 * "0" before the editor opens.
 */
using System.Linq;
using Bellaria.Serialization;
using GameServer;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Issue 13: the track editor, opened from the main menu after sign-in.
    /// </summary>
    public class TrackEditorTests
    {
        /// <summary>
        /// Used by every test here. It returns TrackEditorManager.instance only after both the
        /// scene and its TrackEditorGUI object exist, plus a tenth of a second for the GUI to
        /// settle.
        /// </summary>
        static TrackEditorManager OpenEditor(TestGame game)
        {
            // Both keys are written before sign-in, so they are already in PlayerPrefs when the
            // menu and the editor start.
            PlayerPrefs.SetInt(Constants.KEY_TUTORIAL_DONE, 1);
            PlayerPrefs.SetInt(Constants.KEY_TUTORIAL_TRACKEDITOR_DONE, 1);
            MenuTests.SignIn(game);
            TestGame.Click("MainMenuGUI/MainMenu/ButtonPanel/TrackEditorButton");
            Assert.True(game.RunUntil(() => GameManager.IsActiveScene("TrackEditor") && TestGame.Find("TrackEditorGUI") != null, 30), game.Log);
            game.Run(0.1f);
            return TrackEditorManager.instance;
        }

        [Fact]
        public void TrackBuiltSavedAndLoadedBackUnchanged()
        {
            TestGame.Play(game =>
            {
                TrackEditorManager editor = OpenEditor(game);
                // The start line dragged out of the bar onto cell 50, then lifted and moved to 30.
                Input.mousePosition = new Vector3(640, 400, 0);
                // Drag from bar block 2, drop on cell 50, then end the drag. These three events
                // alone place block 2 at 50.
                EngineHost.Pointer(TestGame.Find("TrackBlocks/2"), "drag");
                EngineHost.Pointer(TestGame.Find("Grid/50"), "drop");
                EngineHost.Pointer(TestGame.Find("TrackBlocks/2"), "enddrag");
                Assert.Equal(2, editor.track[50]);
                // The button is held, the press starts on cell 50 and lasts 0.6 s of game time,
                // then the block is dropped on 30 and released. Afterwards cell 50 reads 18 and 30
                // holds 2, as checked further down.
                Input.SetMouseButton(0, true);
                EngineHost.Pointer(TestGame.Find("Grid/50"), "down");
                game.Run(0.6f);
                EngineHost.Pointer(TestGame.Find("Grid/30"), "drop");
                Input.SetMouseButton(0, false);
                EngineHost.Pointer(TestGame.Find("Grid/50"), "up");
                game.Run(0.1f);
                Assert.Equal(18, editor.track[50]);
                // With block 1 selected, cell 31 is clicked twice; rotations[31] is expected to be
                // 1 afterwards.
                TestGame.Click("TrackBlocks/1");
                TestGame.Click("Grid/31");
                TestGame.Click("Grid/31");
                // The 2x2 block at 45 (cells 45, 46, 59, 60), erased whole from its lower left cell,
                // then placed at 47.
                TestGame.Click("TrackBlocks/19");
                // Block 19 placed at 45 covers 45, 46, 59 and 60. Cell 60 is 45 + 14 + 1, one row
                // and one column on.
                TestGame.Click("Grid/45");
                Assert.Equal(19, editor.track[60]);
                TestGame.Click("Erasermode Button");
                // The eraser is on for this one click only. Checking 45 and 60 shows that the
                // whole block went, not just cell 59.
                TestGame.Click("Grid/59");
                TestGame.Click("Erasermode Button");
                Assert.Equal(18, editor.track[45]);
                Assert.Equal(18, editor.track[60]);
                // Block 19 is still selected, so it lands at 47 and covers 47, 48, 61 and 62,
                // hence built[62] below.
                TestGame.Click("Grid/47");
                // Copies taken now, so the arrays after loading can be compared with the state
                // before saving.
                int[] built = editor.track.ToArray();
                int[] rotations = editor.track_rotate.ToArray();
                Assert.Equal(2, built[30]);
                Assert.Equal(1, rotations[31]);
                Assert.Equal(19, built[62]);

                TestGame.Click("TrackSlotsMenuButton");
                TestGame.Click("TrackSlotsMenu/Slot0/SaveButton");
                TestGame.Click("ThemeButton");
                TestGame.Click("ThemeMenu/GravelButton");
                // After the theme change cell 30 no longer holds the start line, so the load that
                // follows has something to restore.
                Assert.Equal(18, editor.track[30]);
                TestGame.Click("TrackSlotsMenuButton");
                TestGame.Click("TrackSlotsMenu/Slot0/LoadButton");

                // Whole arrays must match, including the moved start line, the turned block and
                // block 19. isTrackChanged must be false right after a load.
                Assert.Equal(built, editor.track);
                Assert.Equal(rotations, editor.track_rotate);
                Assert.False(editor.isTrackChanged);
            });
        }

        [Fact]
        public void ASlotsPreviewDrawsEachCellInItsPlace()
        {
            TestGame.Play(game =>
            {
                // Slot 0 holds a square of four blocks (cells 75, 76 above 89, 90) turned 0 to 3
                // quarters; the block art is marked in its lower left quarter, so each turn shows.
                EditorMapData saved = new EditorMapData { MapName = "Square", Slot = 0 };
                // On a 14-wide grid, 75 and 76 are one row and 89 and 90 the next, forming a 2 by
                // 2 square.
                int[] square = { 75, 76, 89, 90 };
                // Every cell is set to 18 first, so only the square holds blocks.
                for (int i = 0; i < 196; i++)
                    saved.TrackBlocks[i] = 18;
                for (int i = 0; i < square.Length; i++)
                {
                    saved.TrackBlocks[square[i]] = 1;
                    // The rotation is the index in square, so 75, 76, 89 and 90 are turned 0, 1, 2
                    // and 3 quarters.
                    saved.TrackRotations[square[i]] = i;
                }
                PlayerPrefs.SetString("0", JSON.SerializeObject(saved));
                // Paints the first sprite's 16 by 16 lower-left corner red (16 × 16 = 256 colours)
                // in this fresh load's copy of the texture, before the editor draws anything.
                Resources.LoadAll<Sprite>("editor/blocks-game-track-road")[0].texture.SetPixels(0, 0, 16, 16, Enumerable.Repeat(Color.red, 256).ToArray());
                OpenEditor(game);
                TestGame.Click("TrackSlotsMenuButton");
                game.Run(0.1f);

                // The 256-pixel preview draws each cell of the square in 128 pixels; a cell turned k
                // quarters has the mark at its corner k, counter-clockwise from the lower left.
                Texture2D preview = TestGame.Find("TrackSlotsMenu/Slot0/0").GetComponent<UnityEngine.UI.Image>().sprite.texture;
                // Sample points at the centres of a 128-pixel cell's four 64-pixel quarters, in
                // order counter-clockwise from the lower left.
                int[][] corners = { new[] { 32, 32 }, new[] { 96, 32 }, new[] { 96, 96 }, new[] { 32, 96 } };
                // Cell i sits at x = i % 2 × 128 and y = (1 − i / 2) × 128, so 75 and 76 are drawn
                // in the top half. For i = 3 the x offset is 128 and the y offset is 0, and a red
                // sample at (160, 96) gives index 3. FindIndex yields −1 when no corner is red.
                int[] turns = Enumerable.Range(0, 4).Select(i => System.Array.FindIndex(corners, c => preview.GetPixel(i % 2 * 128 + c[0], (1 - i / 2) * 128 + c[1]) == Color.red)).ToArray();
                Assert.Equal(new[] { 0, 1, 2, 3 }, turns);
            });
        }

        [Fact]
        public void ABlockDraggedFromTheBarOntoACellIsPlacedThere()
        {
            TestGame.Play(game =>
            {
                TrackEditorManager editor = OpenEditor(game);
                // Program.Drag moves from the bar to cell 20. The drop and end-drag events are
                // then sent by hand, as in the first test.
                Program.Drag("TrackBlocks/4", "Grid/20");
                EngineHost.Pointer(TestGame.Find("Grid/20"), "drop");
                EngineHost.Pointer(TestGame.Find("TrackBlocks/4"), "enddrag");

                Assert.Equal(4, editor.track[20]);
                // One placement leaves GetRemainingBlocks(4, 0) at 0.
                Assert.Equal(0, editor.BlockUsingHandler.GetRemainingBlocks(4, 0));
            });
        }

        [Fact]
        public void PlacingPastABlocksStockIsRefused()
        {
            TestGame.Play(game =>
            {
                TrackEditorManager editor = OpenEditor(game);
                TestGame.Click("TrackBlocks/4");
                TestGame.Click("Grid/10");
                // The second placement of block 4 is refused (cell 11 stays 18), and the buy popup
                // answered below follows.
                TestGame.Click("Grid/11");

                Assert.Equal(4, editor.track[10]);
                Assert.Equal(18, editor.track[11]);

                // Yes buys one piece with coins through the hub; then it can be placed.
                TestGame.Click("BuyTrackpiecePopup/YesButton");
                // The purchase goes through the server, so this waits in real time until the stock
                // reads 1. The player then has 100 coins fewer than the seed.
                Assert.True(game.RunUntil(() => editor.BlockUsingHandler.GetRemainingBlocks(4, 0) == 1), game.Log);
                Assert.Equal(ServerHost.Store.Data.NewPlayer.Coins - 100, PlayerProgression.Coins);
                TestGame.Click("Grid/11");
                Assert.Equal(4, editor.track[11]);
            });
        }

        [Fact]
        public void ASecondStartLineIsRefused()
        {
            TestGame.Play(game =>
            {
                TrackEditorManager editor = OpenEditor(game);
                TestGame.Click("TrackBlocks/2");
                TestGame.Click("Grid/10");
                // The first start line went to 10, so the one at 40 is refused with a
                // notification.
                TestGame.Click("Grid/40");

                Assert.Equal(18, editor.track[40]);
                Assert.Equal(Constants.TEXT_TRACKEDITOR_ONLY_ONE_STARTLINE, TestGame.TextAt("Notification/Text"));
            });
        }

        [Fact]
        public void PublishingIsRefusedBeforeATestDriveAndAcceptedAfterIt()
        {
            TestGame.Play(game =>
            {
                // Slot 0 holds the short built-in track, saved untested.
                EditorMapData saved = new EditorMapData { MapName = "Short", Slot = 0 };
                // The three comma-separated strings of built-in track 0 must each have at least
                // 196 entries, or indexing below throws.
                string[] blocks = SinglePlayerMaps.TRACKS[0].Split(','), rotations = SinglePlayerMaps.TRACKSROTATION[0].Split(','), types = SinglePlayerMaps.TRACKSBLOCKTYPE[0].Split(',');
                for (int i = 0; i < 196; i++)
                {
                    saved.TrackBlocks[i] = int.Parse(blocks[i]);
                    saved.TrackRotations[i] = int.Parse(rotations[i]);
                    saved.TrackTypes[i] = int.Parse(types[i]);
                }
                PlayerPrefs.SetString("0", JSON.SerializeObject(saved));
                OpenEditor(game);

                TestGame.Click("TrackSlotsMenuButton");
                TestGame.Click("TrackSlotsMenu/Slot0/SendButton");
                TestGame.Click("CarSelectPopup/YesButton");
                // Sending the untested slot brings up a confirmation instead of uploading.
                Assert.Equal(Constants.TEXT_UPLOADING_TRACK_ONLINE, TestGame.TextAt("Confirmation/Text"));

                // Yes drives it now: the test drive of slot 0, three laps, back to the editor.
                TestGame.Click("Confirmation/YesButton");
                Assert.True(game.RunUntil(() => TestGame.Find("RaceStartDialog/TapToStartButton") != null, 30), game.Log);
                TestGame.Click("RaceStartDialog/TapToStartButton");
                // Steer runs on every polled frame, with up to 120 seconds of real time for the
                // whole drive.
                Assert.True(game.RunUntil(() => { Steer(); return TestGame.Find("TrackTestResultPanel/MenuButton") != null; }, 120), game.Log);
                TestGame.Click("TrackTestResultPanel/MenuButton");
                Assert.True(game.RunUntil(() => TestGame.Find("TrackEditorGUI") != null, 30), game.Log);
                game.Run(0.1f);
                // After the drive, slot 0 is saved as ready to drive with its blocks unchanged.
                EditorMapData tested = RaceCentral.System.DataUtils.LoadEditorMapData(0);
                Assert.True(tested.isReadyToDrive);
                Assert.Equal(saved.TrackBlocks, tested.TrackBlocks);

                TestGame.Click("TrackSlotsMenuButton");
                TestGame.Click("TrackSlotsMenu/Slot0/SendButton");
                TestGame.Click("CarSelectPopup/YesButton");
                // The second send succeeds. Slot 0 is then locked, the server's map holds the same
                // comma-joined blocks, and the send button is disabled.
                Assert.True(game.RunUntil(() => TestGame.TextAt("Notification/Text") == Constants.TEXT_TRACKEDITOR_SUCCESSFULLY_SEND_TRACK, 20), game.Log);
                EditorMapData published = RaceCentral.System.DataUtils.LoadEditorMapData(0);
                Assert.True(published.isLock);
                Assert.Equal(string.Join(",", saved.TrackBlocks), ServerHost.Store.GetMap(published.MapId).BlockCharacters);
                Assert.False(TestGame.Find("TrackSlotsMenu/Slot0/SendButton").GetComponent<UnityEngine.UI.Button>().interactable);
            });
        }

        /// <summary>
        /// Turns the player's car toward its next checkpoint, the finish line after the last.
        /// </summary>
        static void Steer()
        {
            // Outside a running race no steering input is given.
            if (!GameManager.isRaceStart || GameManager.isRaceFinish)
                return;
            // The player's entry is taken as the last one in GameManager.RaceHighScore.
            RaceHighScore me = GameManager.RaceHighScore[GameManager.RaceHighScore.Count - 1];
            TrackManager track = TrackManager.instance;
            // A checkpoint index past the last checkpoint means all have been passed, so the car
            // aims for the finish line.
            Vector3 target = me.CurrentCheckpoint < track.CheckPoints.Length ? track.CheckPoints[me.CurrentCheckpoint].transform.position : GameObject.Find("Finishline").transform.position;
            Transform car = GameObject.Find("Car").transform;
            Vector3 d = target - car.position;
            // Bearing to the target minus the car's heading, wrapped into −180 to 180. For a
            // bearing of 10° and a heading of 350°: 10 − 350 + 180 = −160, Repeat gives 200, and
            // 200 − 180 = 20, so the car turns left. Within ±5° it holds straight.
            float turn = Mathf.Repeat(Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg - car.eulerAngles.z + 180, 360) - 180;
            if (turn > 5) PlayerControl.instance.turnCarLeft();
            else if (turn < -5) PlayerControl.instance.turnCarRight();
            else PlayerControl.instance.DoNotTurn();
        }
    }
}
