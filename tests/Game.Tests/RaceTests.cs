/*
 * Drives whole races through the game's menus and race screen, then checks what both the game and
 * the in-process server recorded. Each test runs inside TestGame.Play and signs in, then picks a
 * mode from the main menu. StartRace steps the track carousel to a chosen track and taps start,
 * and Drive steers the player's car one frame at a time toward its next checkpoint until a
 * condition holds. Results are read from game state (GameManager, OnlineTrackHandler, CupManager,
 * UI text found by path) and from the server through MenuTests.Server. UI paths are built from the
 * GUI, RACE and RESULTS prefixes, so renaming a prefab breaks every lookup built on it.
 */
using System;
using System.Linq;
using Bellaria.Facebook;
using Bellaria.GhostSystem;
using Facebook.Unity;
using GameServer;
using RaceCentral.Azure;
using RaceCentral.UI;
using MailPreviewType = RaceCentral.Azure.Models.MailPreviewType;
using UnityEngine;
using Xunit;
using static Game.Tests.MenuTests;

namespace Game.Tests
{
    /// <summary>
    /// Issues 9, 10 and 11: a time-attack race on an online track, retry and next for a ticket, an
    /// offline race against AI cars, and a cup from joining to its end. The player's car is driven
    /// by the steering calls the race screen makes (PlayerControl.turnCarLeft / turnCarRight /
    /// DoNotTurn), aiming at the next checkpoint.
    /// </summary>
    public class RaceTests
    {
        const string GUI = "MainMenuGUI/";
        const string RACE = "InGameGUI/";
        /// <summary>
        /// Result panels sit under the race-over dialog, so their paths extend the in-game prefix.
        /// </summary>
        const string RESULTS = RACE + "RaceOverDialog/Results/";

        static void SignIn(TestGame game)
        {
            // Sets the tutorial-done key to 1 before MenuTests.SignIn runs, so the sign-in starts
            // with that flag already stored.
            PlayerPrefs.SetInt(Constants.KEY_TUTORIAL_DONE, 1);
            MenuTests.SignIn(game);
        }

        /// <summary>
        /// The settings' AI slider set to none.
        /// </summary>
        static void NoAiCars()
        {
            TestGame.Click(GUI + "TopBar/SettingsButton");
            // Slider value 0 leaves no AI cars, so a race holds only the player's entry;
            // StartRaceAlone and the best-lap test rely on this.
            Host.Program.Slide(GUI + "Dialogs/SettingsDialog/AINumberSlider", 0);
            TestGame.Click(GUI + "Dialogs/SettingsDialog/CloseButton");
        }

        /// <summary>
        /// Of the given tracks, the one with the fewest blocks (the quickest race).
        /// </summary>
        static int Shortest(string[] blocks)
        {
            // Counts the comma-separated block codes other than "0" in each track and returns the
            // index with the lowest count. OrderBy is stable, so ties go to the earlier index. For
            // example, ["1,0,2", "0,3,0"] gives counts 2 and 1 and returns 1. An empty array makes
            // First() throw.
            return Enumerable.Range(0, blocks.Length).OrderBy(i => blocks[i].Split(',').Count(b => b != "0")).First();
        }

        /// <summary>
        /// The track carousel is stepped on until the track stops under the selector, the Race
        /// button loads the race, the start tap starts the countdown.
        /// </summary>
        static void StartRace(TestGame game, string track)
        {
            // The Next button sits under a different carousel in online and offline mode, read
            // from GameManager.isOnline at call time.
            string next = GUI + "RaceMenu/TrackSelectLayout/" + (GameManager.isOnline ? "OnlineTrackSelect" : "OfflineTrackSelect") + "/Next";
            game.Run(1);
            // At most five steps; if the track is not reached by then, the assert below fails
            // instead of looping forever. A track already selected needs no clicks.
            for (int i = 0; i < 5 && GameManager.trackNum != track; i++)
            {
                TestGame.Click(next);
                game.Run(1);
            }
            Assert.Equal(track, GameManager.trackNum);
            TestGame.Click(GUI + "RaceMenu/RaceButton");
            // Waits up to 30 seconds for the game scene and its start dialog; game.Log becomes the
            // failure message.
            Assert.True(game.RunUntil(() => GameManager.IsActiveScene("GameScene") && TestGame.Find(RACE + "RaceStartDialog/TapToStartButton") != null, 30), game.Log);
            // Checked again after the scene change, so the loaded race is the one picked in the
            // menu.
            Assert.Equal(track, GameManager.trackNum);
            game.Run(0.1f);
            TestGame.Click(RACE + "RaceStartDialog/TapToStartButton");
        }

        static RaceHighScore Player
        {
            // The player's entry in the race standings, found by nickname. First throws if no
            // entry has that name, and takes the earlier one if two share it.
            get { return GameManager.RaceHighScore.First(x => x.Name == GameManager.Nickname); }
        }

        /// <summary>
        /// Steers towards the next checkpoint, or the finish line once all are driven, until the
        /// player's race is over.
        /// </summary>
        static void Drive(TestGame game)
        {
            Drive(game, () => GameManager.isRaceFinish);
        }

        static void Drive(TestGame game, Func<bool> until)
        {
            // Real time, not game time, bounds the loop: a car that never reaches its target fails
            // after 300 wall-clock seconds, with its lap, checkpoint and position in the message.
            System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
            while (!until())
            {
                Assert.True(clock.Elapsed.TotalSeconds < 300, "lap " + Player.Lap + " checkpoint " + Player.CurrentCheckpoint + " of " + TrackManager.instance.CheckPoints.Length + " at " + TestGame.Find("Car").transform.position + "\n" + game.Log);
                TrackManager track = TrackManager.instance;
                // A CurrentCheckpoint equal to the checkpoint count means every checkpoint of the
                // lap is driven, so the target becomes the finish line object.
                Vector3 target = Player.CurrentCheckpoint < track.CheckPoints.Length
                    ? track.CheckPoints[Player.CurrentCheckpoint].transform.position
                    : TestGame.Find("Finishline").transform.position;
                Transform car = TestGame.Find("Car").transform;
                Vector3 d = target - car.position;
                // Signed heading error in degrees: the Atan2 bearing to the target minus the car's
                // z rotation, wrapped into [-180, 180). For example, bearing 10° with the car at
                // 350°: 10 - 350 + 180 = -160, Repeat gives 200, and minus 180 leaves 20, so the
                // car turns left.
                float turn = Mathf.Repeat(Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg - car.eulerAngles.z + 180, 360) - 180;
                // A ±5° dead band calls DoNotTurn, so the car does not swing left and right every
                // frame around a straight course.
                if (turn > 5)
                    PlayerControl.instance.turnCarLeft();
                else if (turn < -5)
                    PlayerControl.instance.turnCarRight();
                else
                    PlayerControl.instance.DoNotTurn();
                // Exactly one engine frame per steering decision, so each turn call applies to a
                // single frame.
                EngineHost.Frame();
            }
        }

        [Fact]
        public void TimeAttackRaceOnAnOnlineTrackPostsTheScoreTheGhostAndTheTierAndShowsTheLevelUpItEarns()
        {
            TestGame.Play(game =>
            {
                SignIn(game);
                // 500 experience points are given on the server before the race; the level-up
                // checked after the results depends on them.
                Server(s => s.CheatExperience(Me, 500));
                TestGame.Click(GUI + "MainMenu/ButtonPanel/TimeAttackButton");
                // Only the first NumOfTracks entries are candidates, and the one with fewest
                // blocks keeps the drive short.
                int index = Shortest(OnlineTrackHandler.OnlineTracksBlocks.Take(OnlineTrackHandler.NumOfTracks).ToArray());
                string map = OnlineTrackHandler.OnlineTracksIDs[index];
                StartRace(game, map);
                Drive(game);

                // The track's tier is filled in once the server has answered the posted score;
                // this waits up to 60 seconds.
                Assert.True(game.RunUntil(() => OnlineTrackHandler.OnlineTracksTiers[index] != null, 60), game.Log);
                ScoreResult board = Server(s => s.GetScores(Me, map, 10, SortBy.BestLap, null, null, false, null));
                MapHighscore mine = board.MapHighscores.Single(x => x.Player.UserId == Me);
                // Three lap times are stored for one race.
                Assert.Equal(3, mine.LapTimes.Count);
                // Compared to two decimal places.
                Assert.Equal(GameManager.bestLapTime, mine.LapTimes.Min(), 2);
                // Polls the server until the map's global ghost exists; any exception from
                // GlobalGhost counts as not there yet.
                Assert.True(game.RunUntil(() => Server(s => { try { return s.GlobalGhost(map).Data; } catch (Exception) { return null; } }) != null), game.Log);
                // The stored ghost must equal the exact string the game's GhostManager recorded.
                Assert.Equal(GhostManager.Instance.GetGhostDataAsString(), Server(s => s.GlobalGhost(map).Data));
                // The tier is recomputed on the server from the best lap and the track's target
                // time, then compared with both the game's record and the result dialog.
                int tier = (int)Server(s => s.TierOf(mine.LapTimes.Min(), OnlineTrackHandler.OnlineTracksTargetTimes[index]));
                Assert.Equal(tier, (int)OnlineTrackHandler.OnlineTracksTiers[index]);
                Assert.Equal(tier, (int)InGameUIManager.instance.HighscoreDialog.CurrentRewardTier);
                Assert.Equal("1", TestGame.TextAt(RESULTS + "TimeAttackRewardPanel/PlayerScore/PositionText"));

                // Waits up to 30 seconds for the level-up flag and the continue button together.
                Assert.True(game.RunUntil(() => ProgressionHandler.LeveledUp && TestGame.Find(RESULTS + "ContinueButton") != null, 30), game.Log);
                TestGame.Click(RESULTS + "ContinueButton");
                // The 500 experience points bring the player to level 1.
                Assert.Equal(1, PlayerProgression.CurrentLevel);
                Assert.NotEmpty(TestGame.Find(RESULTS + "LevelUpDialog/Rewards").GetComponent<List>().Items);
                TestGame.Click(RESULTS + "LevelUpDialog/ClaimButton");
                // Claiming closes the level-up dialog and leaves the result panel showing.
                Assert.Null(TestGame.Find(RESULTS + "LevelUpDialog"));
                Assert.NotNull(TestGame.Find(RESULTS + "ResultPanel"));

                // The screen transition's clip shows the boards again: each player is listed once.
                InGameUIManager.instance.StartScreenTransition();
                game.Run(0.1f);
                // Assert.Single with a predicate fails on zero active rows for this user and also
                // on two, so a row duplicated by the reload is caught.
                Assert.Single(InGameUIManager.instance.HighscoreDialog.HighscoreList.Items, x => x.gameObject.activeSelf && ((HighscoreItem)x).Player.UserId == Me);
            });
        }

        [Fact]
        public void ATimeAttackRunInTheTierHeldBeforeShowsNoReward()
        {
            TestGame.Play(game =>
            {
                // Targets no lap here comes near: the earlier time and this run are both of the
                // last tier, already earned.
                Server(s => { s.Data.Maps.ForEach(m => m.TargetTime = 10f); return 0; });
                SignIn(game);
                TestGame.Click(GUI + "MainMenu/ButtonPanel/TimeAttackButton");
                int index = Shortest(OnlineTrackHandler.OnlineTracksBlocks.Take(OnlineTrackHandler.NumOfTracks).ToArray());
                string map = OnlineTrackHandler.OnlineTracksIDs[index];
                // A 300-second score is posted before the track starts, so the run is not the
                // player's first on this map.
                Server(s => MenuTests.PostScore(s, Me, map, 300f));
                StartRace(game, map);
                Drive(game);

                // A dash in the coins text means the run paid no coins.
                Assert.Equal("-", TestGame.TextAt(RESULTS + "TimeAttackRewardPanel/RewardPanel/CoinsText"));
            });
        }

        const string POPUP = "InitScene/PopupCanvas/";

        /// <summary>
        /// The player's tickets on the server, once the game has heard of the change.
        /// </summary>
        static void SetTickets(TestGame game, int tickets)
        {
            // Adds the difference between the wanted count and the server's current tickets, which
            // may be negative, with 0 coins. For example, 5 held and 2 wanted adds -3.
            Server(s => s.CheatCurrency(Me, 0, tickets - s.Login(Me).Player.Tickets));
            // Waits until the game's own count matches, so the clicks that follow see the new
            // amount.
            Assert.True(game.RunUntil(() => PlayerProgression.Tickets == tickets), game.Log);
        }

        [Fact]
        public void RetryAndNextCostATicketAndAreRefusedWithoutOne()
        {
            TestGame.Play(game =>
            {
                SignIn(game);
                TestGame.Click(GUI + "MainMenu/ButtonPanel/TimeAttackButton");
                // The race is started but never driven; retry and next are called on the race
                // screen directly.
                StartRace(game, OnlineTrackHandler.OnlineTracksIDs[0]);
                InGameUIManager race = InGameUIManager.instance;
                // Tickets drop to zero only after the race has loaded.
                SetTickets(game, 0);

                // Retry with no tickets shows a notification instead of restarting.
                race.RaceOverRetryButton();
                Assert.Equal("Not enough tickets!", TestGame.TextAt(POPUP + "Notification/Text"));
                TestGame.Click(POPUP + "Notification/OkButton");
                // The next track was driven before, so racing it costs a ticket too.
                OnlineTrackHandler.instance.UpdateTrackTier(OnlineTrackHandler.OnlineTracksIDs[1], RaceCentral.Azure.Models.RewardTier.Fourth);
                // NextRace asks for confirmation first; the refusal only comes after Yes.
                race.NextRace();
                TestGame.Click(POPUP + "Confirmation/YesButton");
                Assert.Equal("Not enough tickets!", TestGame.TextAt(POPUP + "Notification/Text"));
                TestGame.Click(POPUP + "Notification/OkButton");
                // Three seconds with no scene change: the same race screen instance and the first
                // track must remain.
                game.Run(3);
                Assert.Same(race, InGameUIManager.instance);
                Assert.Equal(OnlineTrackHandler.OnlineTracksIDs[0], GameManager.trackNum);

                // With two tickets, next goes through and spends one, leaving one on the server.
                SetTickets(game, 2);
                race.NextRace();
                TestGame.Click(POPUP + "Confirmation/YesButton");
                // A different InGameUIManager instance marks the next race's scene as loaded.
                Assert.True(game.RunUntil(() => InGameUIManager.instance != null && InGameUIManager.instance != race, 30), game.Log);
                Assert.Equal(OnlineTrackHandler.OnlineTracksIDs[1], GameManager.trackNum);
                Assert.Equal(1, Server(s => s.Login(Me).Player.Tickets));
            });
        }

        /// <summary>
        /// Place of an entry by lap, then checkpoint, then distance to the next checkpoint.
        /// </summary>
        static int Place(RaceHighScore racer)
        {
            // Counts the entries strictly ahead: more laps, or the same lap with a later
            // checkpoint, or the same checkpoint with less distance to the next one. && binds
            // tighter than ||, so the checkpoint tests only apply on an equal lap. The entry
            // itself is never counted, so the leader gets 1. For example, a player on lap 1 at
            // checkpoint 3, with one car on lap 2 and one on lap 1 at checkpoint 3 but nearer, is
            // third. Entries tied on all three values do not count against each other.
            return 1 + GameManager.RaceHighScore.Count(x => x.Lap > racer.Lap || x.Lap == racer.Lap
                && (x.CurrentCheckpoint > racer.CurrentCheckpoint || x.CurrentCheckpoint == racer.CurrentCheckpoint && x.CheckpointDistance < racer.CheckpointDistance));
        }

        [Fact]
        public void OfflineRaceAgainstAiCarsListsTheFinishersInRaceOrderAndKeepsTheBestLap()
        {
            TestGame.Play(game =>
            {
                SignIn(game);
                TestGame.Click(GUI + "MainMenu/ButtonPanel/OfflineButton");
                StartRace(game, "0");
                // One entry per AI car plus the player's.
                Assert.Equal(AiCars.instance.getNumOfAIs() + 1, GameManager.RaceHighScore.Count);

                // Mid race the position shown follows lap, checkpoint and distance.
                Drive(game, () => Player.Lap == 1 && PlayerControl.lastUpdatePositionTime == Time.time);
                Assert.Equal(Place(Player), PlayerControl.instance.getCurrentPlayerPosition());
                Drive(game);
                // The player's finish does not wait for the AI cars; this waits up to 60 seconds
                // for every entry to complete the race's laps.
                Assert.True(game.RunUntil(() => GameManager.RaceHighScore.All(x => x.Lap >= GameManager.LapsInRace), 60), game.Log);
                TestGame.Click(RESULTS + "OfflineResultPanel/ShowResults");

                // Finishing order is by total race time, and the name field lists each name
                // followed by a newline.
                string[] order = GameManager.RaceHighScore.OrderBy(x => x.TotalRaceTime).Select(x => x.Name).ToArray();
                Assert.Equal(string.Join("\n", order) + "\n", TestGame.TextAt(RESULTS + "OfflineResultPanel/NameField"));
                // The four hard-coded places tie the test to three AI cars at the default setting.
                Assert.Equal("1\n2\n3\n4\n", TestGame.TextAt(RESULTS + "OfflineResultPanel/PositionField"));
                // With three or more laps, each at least the best lap, every total exceeds twice
                // the best.
                Assert.True(GameManager.RaceHighScore.All(x => x.bestSingleLapTime > 0 && x.TotalRaceTime > x.bestSingleLapTime * 2));
                // The offline best lap for track 0 is stored under the key bestLapTime0.
                Assert.Equal(Player.bestSingleLapTime, PlayerPrefs.GetFloat("bestLapTime0"));
            });
        }

        [Fact]
        public void OfflineBestLapIsKeptUnlessARaceImprovesIt()
        {
            TestGame.Play(game =>
            {
                SignIn(game);
                // A stored best of 1 second, which no driven lap beats.
                PlayerPrefs.SetFloat("bestLapTime0", 1f);
                NoAiCars();
                TestGame.Click(GUI + "MainMenu/ButtonPanel/OfflineButton");
                StartRace(game, "0");
                // The HUD shows the stored best in the game's own time format.
                Assert.Equal(GameManager.FloatToTime(1f, "00'00'00"), TestGame.TextAt(RACE + "InGame/HUD/BestLapTime"));
                Drive(game);
                TestGame.Click(RESULTS + "OfflineResultPanel/ShowResults");
                Assert.True(Player.bestSingleLapTime > 1f);
                // The slower run leaves the stored best untouched.
                Assert.Equal(1f, PlayerPrefs.GetFloat("bestLapTime0"));
            });
        }

        /// <summary>
        /// The cup menu lists the server's cups, the first selected; Join enters it.
        /// </summary>
        static void JoinCup(TestGame game)
        {
            TestGame.Click(GUI + "MainMenu/ButtonPanel/CupButton");
            // Waits up to 20 seconds for a selected cup with at least one daily track.
            Assert.True(game.RunUntil(() => CupManager.SelectedCup != null && CupManager.instance.GetDailyCount() > 0, 20), game.Log);
            TestGame.Click(GUI + "RaceMenu/CupPanel/JoinButton");
            // Participated turns true once the join is answered.
            Assert.True(game.RunUntil(() => CupManager.SelectedCup.Participated, 20), game.Log);
        }

        [Fact]
        public void CupRaceShowsThePlayerInTheCupStandings()
        {
            TestGame.Play(game =>
            {
                SignIn(game);
                JoinCup(game);
                // The cup's daily tracks as block strings, so Shortest picks among them.
                string[] tracks = Enumerable.Range(0, CupManager.instance.GetDailyCount()).Select(CupManager.instance.GetDailyTrackBlocks).ToArray();
                int race = Shortest(tracks);
                string map = CupManager.instance.GetDailyID(race);
                StartRace(game, map);
                Assert.True(GameManager.isCup);
                // The cup's current race index is the daily track chosen.
                Assert.Equal(race, CupManager.instance.GetCurrentRace());
                Drive(game);

                List standings = InGameUIManager.instance.HighscoreDialog.StandingsList;
                // The standings fill in only after the server answers.
                Assert.True(game.RunUntil(() => standings.Items.Count > 0, 20), game.Log);
                CupscoreItem mine = standings.Items.Cast<CupscoreItem>().Single(x => x.Player.UserId == Me);
                Assert.Equal(10, mine.RacePoints);
                // The total points shown must equal this player's score on the server's scoreboard
                // for the cup's pool.
                Assert.Equal(Server(s => s.Scoreboards(CupManager.SelectedCup.CupPoolId)).Single(x => x.Player.UserId == Me).Score, mine.Points);
                Assert.True(CupManager.instance.IsDailyTrackCompleted(race));
                // RaceHighScore.Single() requires the cup race to hold only the player's entry.
                // Its total time must match the server's total for this cup and pool to two
                // decimals.
                Assert.Equal(GameManager.RaceHighScore.Single().TotalRaceTime, Server(s => s.GetScores(Me, map, 10, SortBy.Total, CupManager.SelectedCup.CupId, CupManager.SelectedCup.CupPoolId, false, null)).PlayerScore.Total, 2);
            });
        }

        [Fact]
        public void CupEndSendsTheMenuBackLeavesACupResultMailAndTheNextCupCanBeJoined()
        {
            TestGame.Play(game =>
            {
                SignIn(game);
                JoinCup(game);
                Assert.Equal(RaceCentral.Enums.Window.RaceMenu, GameManager.CurrentWindow);
                // EndCup closes the cup on the server and returns the id of the cup that follows.
                string next = Server(s => s.EndCup(CupManager.SelectedCup.CupId));

                // The game notices the end by itself: it returns to the main menu, gets a
                // cup-result mail with dialogs queued, then selects the next cup.
                Assert.True(game.RunUntil(() => GameManager.CurrentWindow == RaceCentral.Enums.Window.MainMenu, 30), game.Log);
                Assert.True(game.RunUntil(() => GameManager.instance.NewsFeeds.Any(x => x.MailPreviewType == MailPreviewType.CupResult) && UIDialogManager.DialogsQueued, 30), game.Log);
                Assert.True(game.RunUntil(() => CupManager.SelectedCup.CupId == next, 30), game.Log);
                // Tickets are read before joining, so the entry fee shows as the difference.
                int tickets = Server(s => s.Login(Me).Player.Tickets);
                JoinCup(game);
                Assert.Equal(next, CupManager.SelectedCup.CupId);
                Assert.Equal(tickets - CupManager.SelectedCup.EntryFee, Server(s => s.Login(Me).Player.Tickets));
                Assert.NotNull(TestGame.Find(GUI + "RaceMenu/TrackSelectLayout"));
            });
        }

        /// <summary>
        /// Another player's time and ghost on the map, the map's target ghost; answers their name.
        /// </summary>
        static string PostRivalGhost(string map)
        {
            return Server(s =>
            {
                // A second device signs in on the server. Its 20-second score gets a ghost tied to
                // that score's id, and its nickname comes from the server's login answer.
                s.SignIn("rival");
                string score = MenuTests.PostScore(s, "device:rival", map, 20f).PlayerScore.HighscoreId;
                s.PostGhost("device:rival", new GhostCarData { MapHighscore = new MapHighscore { HighscoreId = score }, Data = "0,100,-50,0;10,200,-50,90", Version = "1" });
                return s.Login("device:rival").Player.Nickname;
            });
        }

        [Fact]
        public void ARefusedCupJoinSaysWhyAndTheJoinCanBeRetried()
        {
            TestGame.Play(game =>
            {
                SignIn(game);
                // With zero tickets the first join is refused.
                SetTickets(game, 0);
                TestGame.Click(GUI + "MainMenu/ButtonPanel/CupButton");
                Assert.True(game.RunUntil(() => CupManager.SelectedCup != null, 20), game.Log);
                TestGame.Click(GUI + "RaceMenu/CupPanel/JoinButton");
                Assert.True(game.RunUntil(() => TestGame.Find(POPUP + "Notification") != null, 20), game.Log);
                // The message starts with a fixed prefix, followed by the reason.
                Assert.Equal("Couldn't join cup: Not enough tickets!", TestGame.TextAt(POPUP + "Notification/Text"));
                TestGame.Click(POPUP + "Notification/OkButton");
                // Exactly the entry fee is enough for the retry.
                SetTickets(game, CupManager.SelectedCup.EntryFee);
                TestGame.Click(GUI + "RaceMenu/CupPanel/JoinButton");
                Assert.True(game.RunUntil(() => CupManager.SelectedCup.Participated, 20), game.Log);
            });
        }

        [Fact]
        public void TheTargetGhostIsDownloadedAndDrivenWithItsNameplate()
        {
            TestGame.Play(game =>
            {
                SignIn(game);
                TestGame.Click(GUI + "MainMenu/ButtonPanel/TimeAttackButton");
                string map = OnlineTrackHandler.OnlineTracksIDs[0];
                string rival = PostRivalGhost(map);
                StartRace(game, map);
                // The ghost's nameplate shows the rival's nickname once the ghost is downloaded.
                Assert.True(game.RunUntil(() => TestGame.TextAt("InGameGUI/GhostInfo/nameText") == rival, 20), game.Log);
                Assert.True(game.RunUntil(() => GameManager.isRaceStart, 10), game.Log);
                // Five seconds of race time let the ghost move along its data.
                game.Run(5);

                Transform ghost = GhostManager.Instance.transform;
                // Position and angle are compared to whole units (precision 0).
                Assert.Equal(150, ghost.position.x, 0);
                Assert.Equal(-50, ghost.position.y, 0);
                Assert.Equal(45, ghost.eulerAngles.z, 0);
            });
        }

        [Fact]
        public void BoardAndGhostAnsweringAfterTheRaceIsLeftAreSkipped()
        {
            TestGame.Play(game =>
            {
                SignIn(game);
                // A local user and one friend are set before connecting, so the race also asks for
                // friend scores.
                FB.LocalUser = new FacebookStandInUser { Id = "fb-7", FirstName = "Frank", LastName = "Lane" };
                FB.Friends.Add(new FacebookStandInUser { Id = "fb-8", FirstName = "Fred", LastName = "Friend" });
                TestGame.Click(GUI + "TopBar/SettingsButton");
                TestGame.Click(GUI + "Dialogs/SettingsDialog/FacebookConnect/FacebookButton");
                Assert.True(game.RunUntil(() => FacebookUtil.Connected), game.Log);
                TestGame.Click(GUI + "Dialogs/SettingsDialog/CloseButton");
                TestGame.Click(GUI + "MainMenu/ButtonPanel/TimeAttackButton");
                string map = OnlineTrackHandler.OnlineTracksIDs[0];
                PostRivalGhost(map);

                // The server holds its answers to the race's requests until the player is back in
                // the menu.
                int left;
                // The finally releases the lock even when an assert inside fails, so the store is
                // never left held for the rest of the run.
                System.Threading.Monitor.Enter(ServerHost.Store);
                try
                {
                    StartRace(game, map);
                    TestGame.Click(RACE + "InGame/PauseButton");
                    TestGame.Click(RACE + "PausePanel/MenuButton");
                    Assert.True(game.RunUntil(() => GameManager.IsActiveScene("MenuScene") && TestGame.Find(GUI + "MainMenu/ButtonPanel") != null, 30), game.Log);
                    // The log length marks where output from after leaving the race begins; only
                    // text from there on is checked.
                    left = game.Log.Length;
                }
                finally
                {
                    System.Threading.Monitor.Exit(ServerHost.Store);
                }
                // Waits for the delayed friend-scores answer to arrive once the lock is released.
                Assert.True(game.RunUntil(() => game.Log.IndexOf("got friend-scores", left) >= 0), game.Log);
                // One more second lets any other pending answers be handled.
                game.Run(1);
                // Answers arriving for the abandoned race must not log an exception.
                Assert.DoesNotContain("Exception", game.Log.Substring(left));
            });
        }

        /// <summary>
        /// Signed in, with no AI cars, the short offline track until its race has started.
        /// </summary>
        static void StartRaceAlone(TestGame game)
        {
            SignIn(game);
            NoAiCars();
            TestGame.Click(GUI + "MainMenu/ButtonPanel/OfflineButton");
            StartRace(game, "0");
            Assert.True(game.RunUntil(() => GameManager.isRaceStart, 10), game.Log);
        }

        [Fact]
        public void TheSpeedometerFollowsTheCarThroughADrift()
        {
            TestGame.Play(game =>
            {
                StartRaceAlone(game);
                // A second of driving after the start.
                game.Run(1);

                // Held right, the car drifts on the asphalt; the speedometer keeps up with its speed.
                PlayerControl car = PlayerControl.instance;
                // Sixty frames holding a right turn.
                for (int i = 0; i < 60; i++)
                {
                    car.turnCarRight();
                    EngineHost.Frame();
                }
                Assert.Equal(RaceCentral.Enums.Surface.Asphalt, PlayerControl.CarSurface.Surface);
                Assert.Equal(RaceCentral.Enums.SurfaceAction.Drift, PlayerControl.CarSurface.SurfaceAction);
                // GetCarSpeed must equal drift speed plus forward speed, divided by
                // MaxSpeedMeterValue, to three decimals.
                Assert.Equal((car.carCurrentDriftSpeed + car.carCurrentSpeed) / car.MaxSpeedMeterValue, car.GetCarSpeed(), 3);
            });
        }

        [Fact]
        public void ALapThatSkipsACheckpointDoesNotCount()
        {
            TestGame.Play(game =>
            {
                StartRaceAlone(game);
                GameObject[] checkpoints = TrackManager.instance.CheckPoints;
                Transform car = TestGame.Find("Car").transform;
                // The car is moved onto AIFinishLine's position; the Finishline object is checked
                // separately.
                Vector3 finish = TestGame.Find("AIFinishLine").transform.position;

                // Every checkpoint but the first, then the line: the lap waits for the first one.
                for (int i = 1; i < checkpoints.Length; i++)
                {
                    // Moves the car straight onto each checkpoint and runs a tenth of a second, so
                    // the checkpoint registers the car.
                    car.position = checkpoints[i].transform.position;
                    game.Run(0.1f);
                }
                car.position = finish;
                game.Run(0.1f);
                Assert.Equal(0, Player.Lap);
                Assert.Equal(0, Player.CurrentCheckpoint);
                // No Finishline object appears while the lap is incomplete.
                Assert.Null(TestGame.Find("Finishline"));

                // In order, the same checkpoints make a lap.
                foreach (GameObject checkpoint in checkpoints)
                {
                    car.position = checkpoint.transform.position;
                    game.Run(0.1f);
                }
                car.position = finish;
                game.Run(0.1f);
                Assert.Equal(1, Player.Lap);
            });
        }

        [Fact]
        public void ThumbsUpRatesTheTrack()
        {
            TestGame.Play(game =>
            {
                SignIn(game);
                TestGame.Click(GUI + "MainMenu/ButtonPanel/TimeAttackButton");
                string map = OnlineTrackHandler.OnlineTracksIDs[0];
                StartRace(game, map);
                // Rated from the race screen directly, without driving.
                InGameUIManager.instance.RateTrack(true);

                Assert.True(game.RunUntil(() => Server(s => s.GetRating(map)).YesVotes == 1, 20), game.Log);
                // The expected rate comes from the same AzureHelper.CalculateScore with one yes
                // and no no votes, compared with exact float equality.
                float score = AzureHelper.CalculateScore(1, 0);
                Assert.True(game.RunUntil(() => OnlineTrackHandler.instance.GetTrackRate(map) == score, 20), game.Log);
            });
        }
    }
}
