using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Issue 13: the track editor, opened from the main menu after sign-in.
    /// </summary>
    public class TrackEditorTests
    {
        static TrackEditorManager OpenEditor(TestGame game)
        {
            PlayerPrefs.SetInt(Constants.KEY_TUTORIAL_TRACKEDITOR_DONE, 1);
            Assert.True(game.RunUntil(() => TestGame.TextAt("MainMenuGUI/StartMenu/LoadingText") == Constants.TAB_TO_CONTINUE, 30), game.Log);
            TestGame.Click("MainMenuGUI/StartMenu/TapButton");
            game.Run(0.1f);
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
                TestGame.Click("TrackBlocks/2");
                TestGame.Click("Grid/30");
                TestGame.Click("TrackBlocks/1");
                TestGame.Click("Grid/31");
                TestGame.Click("Grid/31");
                TestGame.Click("TrackBlocks/19");
                TestGame.Click("Grid/45");
                int[] built = editor.track.ToArray();
                int[] rotations = editor.track_rotate.ToArray();
                Assert.Equal(2, built[30]);
                Assert.Equal(1, rotations[31]);
                Assert.Equal(19, built[60]);

                TestGame.Click("TrackSlotsMenuButton");
                TestGame.Click("TrackSlotsMenu/Slot0/SaveButton");
                TestGame.Click("ThemeButton");
                TestGame.Click("ThemeMenu/GravelButton");
                Assert.Equal(18, editor.track[30]);
                TestGame.Click("TrackSlotsMenuButton");
                TestGame.Click("TrackSlotsMenu/Slot0/LoadButton");

                Assert.Equal(built, editor.track);
                Assert.Equal(rotations, editor.track_rotate);
                Assert.False(editor.isTrackChanged);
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
                TestGame.Click("Grid/11");

                Assert.Equal(4, editor.track[10]);
                Assert.Equal(18, editor.track[11]);
                Assert.NotNull(TestGame.Find("BuyTrackpiecePopup"));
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
                TestGame.Click("Grid/40");

                Assert.Equal(18, editor.track[40]);
                Assert.Equal(Constants.TEXT_TRACKEDITOR_ONLY_ONE_STARTLINE, TestGame.TextAt("Notification/Text"));
            });
        }
    }
}
