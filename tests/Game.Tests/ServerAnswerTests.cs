/*
 * Checks how the game's client library handles server answers, calling the RaceCentralClient APIs
 * as the game does. Answer turns a callback-style call into a blocking result: it stores the
 * callback's argument and runs the game until that argument is set. The tests cover a refused coin
 * spend, time-attack score posting and a score's total.
 */
using System;
using System.Collections.Generic;
using Bellaria.Azure;
using RaceCentral.Azure;
using RaceCentral.Azure.Models;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Issue 5: the game's handling of what the server answers, through RaceCentralClient as the
    /// game calls it.
    /// </summary>
    public class ServerAnswerTests
    {
        /// <summary>
        /// A callback that is never called, or called with null, makes the wait fail.
        /// </summary>
        static Result<T> Answer<T>(TestGame game, Action<Action<Result<T>>> call)
        {
            Result<T> answer = null;
            call(delegate (Result<T> result) { answer = result; });
            Assert.True(game.RunUntil(() => answer != null), game.Log);
            return answer;
        }

        [Fact]
        public void ARefusedSpendLeavesTheProfileAndFreesTheSlotForTheNextSpend()
        {
            TestGame.Play(game =>
            {
                MenuTests.SignIn(game);
                Player profile = RaceCentralClient.CurrentPlayer;
                int coins = profile.Coins;

                // One coin more than held must be refused.
                Result<Player> refused = Answer<Player>(game, done => RaceCentralClient.CurrencyApi.UseCoins(coins + 1, done));

                Assert.False(refused.Success);
                Assert.Equal("Not enough coins!", refused.Error.Message);
                // The refusal leaves the same profile object and its coin count unchanged.
                Assert.Same(profile, RaceCentralClient.CurrentPlayer);
                Assert.Equal(coins, profile.Coins);
                // Spending exactly the balance succeeds and leaves 0, so the refusal did not block
                // the next call.
                Result<Player> paid = Answer<Player>(game, done => RaceCentralClient.CurrencyApi.UseCoins(coins, done));
                Assert.True(paid.Success);
                Assert.Equal(0, RaceCentralClient.CurrentPlayer.Coins);
            });
        }

        /// <summary>
        /// A time-attack run sent as the game sends it (GameManagerBackendHandler.AddHighScore).
        /// </summary>
        static TimeAttackScoreResult Race(TestGame game, string map, params float[] laps)
        {
            // Laps in the given order, a fixed vehicle and skin, 10 board rows, sorted by best
            // lap.
            Result<TimeAttackScoreResult> answer = Answer<TimeAttackScoreResult>(game, done => RaceCentralClient.HighscoreApi.SendTimeAttackScore(
                map, new List<float>(laps), new VehicleData { Code = "Street1", Skin = "Default" }, done, 10, SortBy.BestLap));
            Assert.True(answer.Success, game.Log);
            return answer.Data;
        }

        [Fact]
        public void ATimeAttackScoreReplacesThePlayersBestOnlyWhenItImprovesOnIt()
        {
            TestGame.Play(game =>
            {
                MenuTests.SignIn(game);
                string map = OnlineTrackHandler.OnlineTracksIDs[0];
                float target = OnlineTrackHandler.OnlineTracksTargetTimes[0];
                MenuTests.Server(s =>
                {
                    s.SignIn("rival");
                    MenuTests.PostScore(s, "device:rival", map, target);
                    // The player's earlier best is 20% slower than the target, and the rival's
                    // equals the target.
                    return MenuTests.PostScore(s, MenuTests.Me, map, target * 1.2f);
                });

                // What the result panel takes: best lap, board position and reward tier.
                TimeAttackScoreResult better = Race(game, map, target * 1.1f, target * 0.9f);
                Assert.True(better.Improved);
                Assert.Equal(target * 0.9f, better.PlayerScore.BestLap);
                // Position 0 is first: 0.9 of the target beats the rival's time at the target.
                Assert.Equal(0, better.PlayerPosition);
                Assert.Equal(RewardTier.First, better.RewardTier);

                // A single lap at 1.05 of the target is worse than the 0.9 best, so the stored
                // best stays.
                TimeAttackScoreResult worse = Race(game, map, target * 1.05f);
                Assert.False(worse.Improved);
                Assert.Equal(target * 0.9f, worse.PlayerScore.BestLap);
                Assert.Equal(0, worse.PlayerPosition);
                Assert.Equal(RewardTier.First, worse.RewardTier);
            });
        }

        /// <summary>
        /// Issue 2: cup boards show a score's total time.
        /// </summary>
        [Fact]
        public void AScoresTotalAddsUpItsLaps()
        {
            MapHighscore score = new MapHighscore { LapTimes = new List<float> { 30.5f, 29.5f, 31f } };

            // 30.5 + 29.5 + 31 = 91; all are exact in binary, so exact equality holds.
            Assert.Equal(91f, score.Total);
        }
    }
}
