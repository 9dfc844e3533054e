using System.Linq;
using RaceCentral.Azure;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class TrackEditorTests
    {
        static TrackEditorManager OpenEditor(TestGame game)
        {
            game.Run(0.5f);
            if (GameObject.Find("GameManager") == null) Object.Instantiate(Resources.Load("GameManager")).name = "GameManager";
            SceneManager.LoadScene("TrackEditor");
            game.Run(0.2f);
            return TrackEditorManager.instance;
        }

        static void Tap(string path)
        {
            TestGame.Click(path);
        }

        [Fact]
        public void TrackBuiltSavedAndLoadedBackUnchanged()
        {
            using (TestGame game = new TestGame())
            {
                TrackEditorManager editor = OpenEditor(game);
                try {
                Tap("TrackBlocks/2");
                Tap("Grid/30");
                Tap("TrackBlocks/1");
                Tap("Grid/31");
                Tap("Grid/31");
                Tap("TrackBlocks/19");
                Tap("Grid/45");
                int[] built = editor.track.ToArray();
                int[] rotations = editor.track_rotate.ToArray();
                Assert.Equal(2, built[30]);
                Assert.Equal(1, rotations[31]);
                Assert.Equal(19, built[60]);
                Tap("TrackSlotsMenuButton");
                Tap("TrackSlotsMenu/Slot0/SaveButton");
                Tap("ThemeButton");
                Tap("ThemeMenu/GravelButton");
                game.Run(0.1f);
                Assert.Equal(18, editor.track[30]);
                Tap("TrackSlotsMenuButton");
                Tap("TrackSlotsMenu/Slot0/LoadButton");
                Assert.Equal(built, editor.track);
                Assert.Equal(rotations, editor.track_rotate);
                } finally { System.Console.WriteLine(game.Log); }
            }
        }

        [Fact]
        public void PlacingPastABlocksStockIsRefused()
        {
            using (TestGame game = new TestGame())
            {
                TrackEditorManager editor = OpenEditor(game);
                Tap("TrackBlocks/4");
                Tap("Grid/10");
                Tap("Grid/11");
                Assert.Equal(4, editor.track[10]);
                Assert.Equal(18, editor.track[11]);
                Assert.NotNull(TestGame.Find("BuyTrackpiecePopup"));
            }
        }

        [Fact]
        public void ASecondStartLineIsRefused()
        {
            using (TestGame game = new TestGame())
            {
                TrackEditorManager editor = OpenEditor(game);
                Tap("TrackBlocks/2");
                Tap("Grid/10");
                Tap("Grid/40");
                Assert.Equal(18, editor.track[40]);
                Assert.Equal(Constants.TEXT_TRACKEDITOR_ONLY_ONE_STARTLINE, TestGame.TextAt("Notification/Text"));
            }
        }
    }
}
