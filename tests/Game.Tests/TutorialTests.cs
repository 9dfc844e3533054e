/*
 * Drives the forced first-run tutorial from the welcome step through a race and a garage upgrade
 * until it reports Done. A second group of tests checks that the stage kept in PlayerPrefs
 * survives a restart and can be reset. Helpers sign in, let each step's text play (Read), press
 * the tutorial button (Next) and finish a race by moving the car onto checkpoints. Assertions read
 * what the character says and TutorialManager.CurrentTutorialStage. The restart tests use the
 * two-body TestGame.Play: the second body runs on a fresh load that keeps the first body's
 * PlayerPrefs folder.
 */
using System.Linq;
using RaceCentral.Azure;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Issue 14: the forced first-run tutorial (GameStart, TimeAttack, Driving, Garage, Done) and
    /// its progress kept across a restart.
    /// </summary>
    public class TutorialTests
    {
        const string GUI = "MainMenuGUI/";
        const string RESULTS = "InGameGUI/RaceOverDialog/Results/";
        const string CHARACTER = "TutorialCanvas/TutorialCharacter";
        const string NEXT = CHARACTER + "/TutorialButton";
        const string COINS = GUI + "TopBar/CoinsText";

        /// <summary>
        /// Null when the character's text is not active, since TextAt returns null there.
        /// </summary>
        static string Says
        {
            get { return TestGame.TextAt(CHARACTER + "/Container/Text"); }
        }

        /// <summary>
        /// Unlike the sign-in checks elsewhere, this runs no frames after the tap, so each caller
        /// decides how long to wait next.
        /// </summary>
        static void SignIn(TestGame game)
        {
            Assert.True(game.RunUntil(() => TestGame.TextAt(GUI + "StartMenu/LoadingText") == Constants.TAB_TO_CONTINUE, 30), game.Log);
            Assert.True(game.RunUntil(() => RaceCentralClient.IsConnected, 30), game.Log);
            TestGame.Click(GUI + "StartMenu/TapButton");
        }

        /// <summary>
        /// Lets the step's text play out (the tutorial button shows after 3 seconds where the step
        /// waits for it).
        /// </summary>
        static void Read(TestGame game)
        {
            // 3.1 seconds is just past the 3-second delay.
            game.Run(3.1f);
        }

        static void Next(TestGame game)
        {
            // Every Next also leaves 3.1 s for the step it opens.
            TestGame.Click(NEXT);
            Read(game);
        }

        /// <summary>
        /// The car is set down on the next checkpoint, or on the finish line once all are driven,
        /// until the race is over.
        /// </summary>
        static void DriveToTheEnd(TestGame game)
        {
            Transform car = TestGame.Find("Car").transform;
            // At most 500 steps of 0.05 s, which is 25 seconds of game time. The player's entry is
            // found by GameManager.Nickname, and the car is moved straight onto the next
            // checkpoint or the finish line.
            for (int i = 0; i < 500 && !GameManager.isRaceFinish; i++)
            {
                int next = GameManager.RaceHighScore.First(x => x.Name == GameManager.Nickname).CurrentCheckpoint;
                GameObject[] checkpoints = TrackManager.instance.CheckPoints;
                car.position = (next < checkpoints.Length ? checkpoints[next] : TestGame.Find("Finishline")).transform.position;
                game.Run(0.05f);
            }
            Assert.True(GameManager.isRaceFinish, game.Log);
        }

        [Fact]
        public void ForcedTutorialLeadsThroughARaceToTheTopSpeedUpgradeAndIsDone()
        {
            TestGame.Play(game =>
            {
                SignIn(game);
                Read(game);
                Assert.StartsWith("Welcome", Says);
                Next(game);
                Assert.Contains("Time Attack", Says);
                // At this step the tutorial button is gone; the flow continues only through the
                // Time Attack button.
                Assert.Null(TestGame.Find(NEXT));

                TestGame.Click(GUI + "MainMenu/ButtonPanel/TimeAttackButton");
                Read(game);
                Assert.Equal(TutorialManager.ForcedTutorialStages.TimeAttack, TutorialManager.CurrentTutorialStage);
                Assert.NotNull(TestGame.Find(GUI + "RaceMenu"));
                Next(game);
                Next(game);
                Assert.Contains("get racing", Says);
                TestGame.Click(GUI + "RaceMenu/RaceButton");
                Assert.True(game.RunUntil(() => TestGame.Find("InGameGUI/RaceStartDialog/TapToStartButton") != null, 30), game.Log);
                TestGame.Click("InGameGUI/RaceStartDialog/TapToStartButton");
                Read(game);
                Assert.Equal(TutorialManager.ForcedTutorialStages.Driving, TutorialManager.CurrentTutorialStage);
                Next(game);
                Assert.Contains("left side", Says);
                Assert.NotNull(TestGame.Find("InGameGUI/TutorialPanel/LeftArea"));
                Next(game);
                Assert.Contains("right side", Says);
                Assert.Null(TestGame.Find("InGameGUI/TutorialPanel/LeftArea"));
                Assert.NotNull(TestGame.Find("InGameGUI/TutorialPanel/RightArea"));
                Next(game);
                // After four Nexts in the driving step the race has still not started. The next
                // Next and one second of game time start it.
                Assert.False(GameManager.isRaceStart);
                Next(game);
                game.Run(1f);
                Assert.True(GameManager.isRaceStart);
                DriveToTheEnd(game);

                Assert.True(game.RunUntil(() => TestGame.Find(RESULTS + "ContinueButton") != null, 20), game.Log);
                TestGame.Click(RESULTS + "ContinueButton");
                Read(game);
                Assert.Contains("leveled up", Says);
                Next(game);
                Assert.Null(TestGame.Find(CHARACTER));
                TestGame.Click(RESULTS + "ButtonsPanel/MenuButton");
                Assert.True(game.RunUntil(() => TestGame.Find(GUI + "GarageMenu") != null, 30), game.Log);
                Read(game);
                Assert.Equal(TutorialManager.ForcedTutorialStages.Garage, TutorialManager.CurrentTutorialStage);
                Assert.StartsWith("This is the garage", Says);
                string coins = TestGame.TextAt(COINS);
                Next(game);
                TestGame.Click(GUI + "GarageMenu/UpgradePanels/TopSpeed/UpgradeButton");
                Read(game);
                // The upgrade is paid through the server, so this waits in real time until the
                // coins read 200 below the value taken before it.
                Assert.True(game.RunUntil(() => TestGame.TextAt(COINS) == (int.Parse(coins) - 200).ToString()), game.Log);
                Assert.Contains("test your new ride", Says);
                // Toggling the side panel here finishes the tutorial. Both the stage and the done
                // flag are then in PlayerPrefs, and the character is gone.
                TestGame.Click(GUI + "SidePanel/SidePanelToggleButton");

                Assert.Equal(TutorialManager.ForcedTutorialStages.Done, TutorialManager.CurrentTutorialStage);
                Assert.Equal((int)TutorialManager.ForcedTutorialStages.Done, PlayerPrefs.GetInt(Constants.KEY_TUTORIAL_STAGE));
                Assert.Equal(1, PlayerPrefs.GetInt(Constants.KEY_TUTORIAL_DONE));
                Assert.Null(TestGame.Find(CHARACTER));
            });
        }

        [Fact]
        public void RestartAfterTheRaceResumesInTheGarageWithTheCoinsForTheUpgrade()
        {
            TestGame.Play(game =>
            {
                SignIn(game);
                game.Run(0.1f);
                // What the race's back-to-menu tap does: the Driving stage ends, Garage is kept.
                TutorialManager.CurrentTutorialStage = TutorialManager.ForcedTutorialStages.Driving;
                TutorialManager.instance.SetNextForcedStage();
            }, game =>
            {
                SignIn(game);
                Read(game);
                // The second run starts on the stage after Driving, with the garage open.
                Assert.Equal(TutorialManager.ForcedTutorialStages.Garage, TutorialManager.CurrentTutorialStage);
                Assert.NotNull(TestGame.Find(GUI + "GarageMenu"));
                Assert.StartsWith("This is the garage", Says);
                // A new player (level 0, 1000 coins) gets 1000 more for the upgrade.
                Assert.True(game.RunUntil(() => TestGame.TextAt(COINS) == "2000"), game.Log);
            });
        }

        [Fact]
        public void ResettingAFinishedTutorialStartsItAgain()
        {
            TestGame.Play(game =>
            {
                // The first run only writes the three keys, without signing in, so the second run
                // starts with a finished tutorial.
                PlayerPrefs.SetInt(Constants.KEY_TUTORIAL_STARTED, 1);
                PlayerPrefs.SetInt(Constants.KEY_TUTORIAL_DONE, 1);
                PlayerPrefs.SetInt(Constants.KEY_TUTORIAL_STAGE, (int)TutorialManager.ForcedTutorialStages.Done);
            }, game =>
            {
                SignIn(game);
                game.Run(0.1f);
                // After the reset, going into the garage and back brings up the welcome step
                // again, and the done flag reads 0.
                TutorialManager.instance.ResetTutorial();
                TestGame.Click(GUI + "MainMenu/ButtonPanel/GarageButton");
                TestGame.Click(GUI + "GarageMenu/BackButton");
                Read(game);
                Assert.StartsWith("Welcome", Says);
                Assert.Equal(0, PlayerPrefs.GetInt(Constants.KEY_TUTORIAL_DONE));
            });
        }
    }
}
