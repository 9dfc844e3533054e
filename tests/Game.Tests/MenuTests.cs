using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GameServer;
using Host;
using RaceCentral.Azure;
using RaceCentral.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Issues 7, 8 and 12: the garage (buy, upgrade, saved selection), settings (nickname,
    /// language), the menu leaderboard and the mailbox reward.
    /// </summary>
    public class MenuTests
    {
        const string GUI = "MainMenuGUI/";
        const string COINS = GUI + "TopBar/CoinsText";
        const string CAR_PANEL = GUI + "GarageMenu/CarPreviewPanel/";
        const string UPGRADES = GUI + "GarageMenu/UpgradePanels/";
        const string SETTINGS = GUI + "Dialogs/SettingsDialog/";

        internal static void SignIn(TestGame game)
        {
            Assert.True(game.RunUntil(() => TestGame.TextAt(GUI + "StartMenu/LoadingText") == Constants.TAB_TO_CONTINUE, 30), game.Log);
            Assert.True(game.RunUntil(() => RaceCentralClient.IsConnected, 30), game.Log);
            TestGame.Click(GUI + "StartMenu/TapButton");
            game.Run(0.1f);
        }

        internal static T Server<T>(Func<Store, T> call)
        {
            lock (ServerHost.Store)
                return call(ServerHost.Store);
        }

        internal static string Me
        {
            get { return RaceCentralClient.CurrentPlayer.UserId; }
        }

        static int ServerCoins()
        {
            return Server(s => s.Login(Me).Player.Coins);
        }

        /// <summary>
        /// Gives the player coins on the server and waits until the game shows them.
        /// </summary>
        static void GiveCoins(TestGame game, int coins)
        {
            int total = Server(s => { s.CheatCurrency(Me, coins, 0); return s.Login(Me).Player.Coins; });
            Assert.True(game.RunUntil(() => TestGame.TextAt(COINS) == total.ToString()), game.Log);
        }

        /// <summary>
        /// True once the pending coin spend got the server's answer.
        /// </summary>
        static bool SpendAnswered()
        {
            return typeof(RaceCentralClient).GetField("transactionCallback", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null) == null;
        }

        static void OpenGarageAt(string car)
        {
            TestGame.Click(GUI + "MainMenu/ButtonPanel/GarageButton");
            TestGame.Click(GUI + "GarageMenu/CarBar/" + car);
        }

        static bool Owns(string car)
        {
            return PlayerProgression.PurchasedCars.Any(x => x.Code == car);
        }

        [Fact]
        public void BuyingACarWithEnoughCoinsSpendsThemAndOwnsTheCar()
        {
            TestGame.Play(game =>
            {
                SignIn(game);
                GiveCoins(game, 2500);
                OpenGarageAt("Street2");
                Assert.Equal("Buy car", TestGame.TextAt(CAR_PANEL + "BuyButton/Text"));
                Assert.Equal("3000", TestGame.TextAt(CAR_PANEL + "BuyButton/Price"));

                TestGame.Click(CAR_PANEL + "BuyButton");

                Assert.True(game.RunUntil(() => TestGame.TextAt(CAR_PANEL + "BuyButton/Text") == "Selected"), game.Log);
                Assert.Equal(500, ServerCoins());
                Assert.Equal("500", TestGame.TextAt(COINS));
                Assert.Contains("\"Street2\"", PlayerPrefs.GetString("GAME_DATA"));
            });
        }

        [Fact]
        public void BuyingACarWithTooFewCoinsOpensTheShop()
        {
            TestGame.Play(game =>
            {
                SignIn(game);
                OpenGarageAt("Street2");

                TestGame.Click(CAR_PANEL + "BuyButton");
                game.Run(0.1f);

                Assert.NotNull(TestGame.Find(GUI + "Dialogs/ShopDialog"));
                Assert.False(Owns("Street2"));
                Assert.Equal(1000, ServerCoins());
            });
        }

        [Fact]
        public void ACarTheServerRefusesToChargeStaysUnowned()
        {
            TestGame.Play(game =>
            {
                SignIn(game);
                OpenGarageAt("Street2");
                // The game's view of the balance runs ahead of the server's 1000.
                RaceCentralClient.CurrentPlayer.Coins = 5000;

                TestGame.Click(CAR_PANEL + "BuyButton");

                Assert.True(game.RunUntil(SpendAnswered), game.Log);
                game.Run(0.1f);
                Assert.False(Owns("Street2"));
                Assert.Equal("Buy car", TestGame.TextAt(CAR_PANEL + "BuyButton/Text"));
                Assert.Equal(1000, ServerCoins());
            });
        }

        [Fact]
        public void UpgradePriceGrowsByTheCarsMultiplierUntilMaxedOut()
        {
            TestGame.Play(game =>
            {
                SignIn(game);
                GiveCoins(game, 4000);
                OpenGarageAt("Street1");

                // Street1: start price 200, multiplier 1.5, prices floored.
                string[] prices = { "200", "300", "450", "675", "1012", Constants.MAXED_OUT };
                for (int level = 0; level < 5; level++)
                {
                    Assert.Equal(prices[level], TestGame.TextAt(UPGRADES + "TopSpeed/Price"));
                    TestGame.Click(UPGRADES + "TopSpeed/UpgradeButton");
                    string next = prices[level + 1];
                    Assert.True(game.RunUntil(() => TestGame.TextAt(UPGRADES + "TopSpeed/Price") == next), game.Log);
                }

                Assert.False(TestGame.Find(UPGRADES + "TopSpeed/UpgradeButton").GetComponent<Button>().interactable);
                Assert.Equal(5000 - 200 - 300 - 450 - 675 - 1012, ServerCoins());
                Assert.Equal(5, PlayerProgression.PurchasedCars.Single(x => x.Code == "Street1").TopSpeedUpgrade);
            });
        }

        [Fact]
        public void SelectedCarHatAndUpgradesSurviveARestart()
        {
            TestGame.Play(game =>
            {
                SignIn(game);
                GiveCoins(game, 2500);
                OpenGarageAt("Street2");
                TestGame.Click(CAR_PANEL + "BuyButton");
                Assert.True(game.RunUntil(() => TestGame.TextAt(CAR_PANEL + "BuyButton/Text") == "Selected"), game.Log);
                TestGame.Click(UPGRADES + "Grip/UpgradeButton");
                Assert.True(game.RunUntil(() => TestGame.TextAt(UPGRADES + "Grip/Price") == "450"), game.Log);
                TestGame.Click(CAR_PANEL + "HatButton");
                TestGame.Click(GUI + "GarageMenu/BackButton");
            }, game =>
            {
                SignIn(game);
                Assert.Equal("Street2", GameManager.selectedCar.Code);
                Assert.Equal(new[] { "Street1", "Street2" }, PlayerProgression.PurchasedCars.Select(x => x.Code));
                CarData saved = PlayerProgression.PurchasedCars.Single(x => x.Code == "Street2");
                Assert.Equal(1, saved.GripUpgrade);
                Assert.Equal(1, saved.HatIndex);
                TestGame.Click(GUI + "MainMenu/ButtonPanel/GarageButton");
                Assert.Equal("Selected", TestGame.TextAt(CAR_PANEL + "BuyButton/Text"));
                Assert.Equal("450", TestGame.TextAt(UPGRADES + "Grip/Price"));
            });
        }

        [Fact]
        public void NicknameCanBeChangedOnce()
        {
            TestGame.Play(game =>
            {
                SignIn(game);
                TestGame.Click(GUI + "TopBar/SettingsButton");
                TestGame.Click(SETTINGS + "ChangeNameButton");
                Program.Type(SETTINGS + "NameChangeDialog/NicknameInput", "Speedy");
                TestGame.Click(SETTINGS + "NameChangeDialog/ApplyButton");

                Assert.True(game.RunUntil(() => Server(s => s.Login(Me).Player.Nickname) == "Speedy"), game.Log);
                Assert.True(game.RunUntil(() => TestGame.TextAt(SETTINGS + "NickNameText") == "Speedy"), game.Log);
                TestGame.Click(SETTINGS + "ChangeNameButton");
                Assert.Null(TestGame.Find(SETTINGS + "NameChangeDialog/ApplyButton"));
                Assert.False(RaceCentralClient.IsNicknameChangeAllowed);
            });
        }

        [Fact]
        public void LanguageChoiceIsKeptAcrossARestart()
        {
            TestGame.Play(game =>
            {
                SignIn(game);
                TestGame.Click(GUI + "TopBar/SettingsButton");
                game.Run(0.1f);
                TestGame.Click(SETTINGS + "LanguageSelector/Next");
                Assert.Equal("Asetukset", TestGame.TextAt(GUI + "TopBar/SettingsButton/Label"));
            }, game =>
            {
                SignIn(game);
                Assert.Equal("Asetukset", TestGame.TextAt(GUI + "TopBar/SettingsButton/Label"));
            });
        }

        [Fact]
        public void GlobalBoardListsTheTracksScoresBestFirstWithThePlayersOwnRow()
        {
            TestGame.Play(game =>
            {
                SignIn(game);
                string map = OnlineTrackHandler.OnlineTracksIDs[0];
                float[] laps = { 31f, 29f, 33f };
                Server(s =>
                {
                    for (int i = 0; i < laps.Length; i++)
                    {
                        s.SignIn("board-" + i);
                        PostScore(s, "device:board-" + i, map, laps[i]);
                    }
                    return PostScore(s, Me, map, 30f);
                });

                TestGame.Click(GUI + "MainMenu/ButtonPanel/TimeAttackButton");

                List board = TestGame.Find(GUI + "LeaderboardPanel/Boards/Global").GetComponent<List>();
                Assert.True(game.RunUntil(() => board.Items.Count == 4), game.Log);
                LeaderboardItem[] rows = board.Items.Cast<LeaderboardItem>().ToArray();
                Assert.Equal(new[] { "0:29.000", "0:30.000", "0:31.000", "0:33.000" }, rows.Select(x => x.TimeText.text));
                Assert.Equal(new[] { "1", "2", "3", "4" }, rows.Select(x => x.PositionText.text));
                Assert.Equal(RaceCentralClient.CurrentPlayer.Nickname, rows[1].NameText.text);
                Assert.NotEqual(Color.white, rows[1].GetComponent<Image>().color);
                Assert.Equal(Color.white, rows[0].GetComponent<Image>().color);
            });
        }

        /// <summary>
        /// A one-lap time-attack score, with a vehicle as the game sends it.
        /// </summary>
        internal static ScoreResult PostScore(Store store, string userId, string map, float lap)
        {
            return store.PostScore(userId, new Query<GameServer.MapHighscore, ScoreFilter, object>
            {
                FirstItem = new GameServer.MapHighscore { MapId = map, LapTimes = new List<float> { lap }, ScoreType = ScoreType.TimeAttack, VehicleData = new Newtonsoft.Json.Linq.JObject() },
                SecondItem = new ScoreFilter { Limit = 10, SortBy = SortBy.BestLap }
            });
        }

        [Fact]
        public void ClaimingACupRewardAddsItsCoinsOnce()
        {
            TestGame.Play(game =>
            {
                SignIn(game);
                // Up to level 5 first (its reward: 5 * 200 coins), so the cup reward's experience
                // brings no level-up coins of its own.
                Server(s => s.CheatExperience(Me, 10000));
                Assert.True(game.RunUntil(() => TestGame.Find(GUI + "Dialogs/LevelUpDialog") != null), game.Log);
                TestGame.Click(GUI + "Dialogs/LevelUpDialog/ClaimButton");
                Assert.True(game.RunUntil(() => TestGame.TextAt(COINS) == "2000"), game.Log);
                int prize = Server(s =>
                {
                    CupPreview cup = s.CupList(Me)[0];
                    s.JoinCup(Me, new GameServer.CupData { CupId = cup.CupId });
                    s.EndCup(cup.CupId);
                    return cup.CoinPrizes[0];
                });

                // The cup result waits in the dialog queue and opens when a dialog closes.
                Assert.True(game.RunUntil(() => UIDialogManager.DialogsQueued), game.Log);
                TestGame.Click(GUI + "TopBar/NewsButton");
                TestGame.Click(GUI + "Dialogs/NewsFeedDialog/CloseButton");
                Assert.Equal(prize.ToString(), TestGame.Find(GUI + "Dialogs/CupResultDialog").GetComponent<CupResultUI>().CoinText.text);
                TestGame.Click(GUI + "Dialogs/CupResultDialog/ClaimButton");
                Assert.True(game.RunUntil(() => TestGame.TextAt(COINS) == (2000 + prize).ToString()), game.Log);
                Assert.Null(TestGame.Find(GUI + "Dialogs/CupResultDialog"));

                // Opened again from the mailbox, the claimed reward is not paid again.
                TestGame.Click(GUI + "TopBar/NewsButton");
                string mailId = GameManager.instance.NewsFeeds.First(x => x.MailPreviewType == RaceCentral.Azure.Models.MailPreviewType.CupResult).Id;
                TestGame.Click(GUI + "Dialogs/NewsFeedDialog/NewsList/" + mailId);
                Assert.True(game.RunUntil(() => TestGame.Find(GUI + "Dialogs/CupResultDialog") != null), game.Log);
                TestGame.Click(GUI + "Dialogs/CupResultDialog/ClaimButton");
                game.Run(0.5f);
                Assert.Equal(2000 + prize, ServerCoins());
            });
        }
    }
}
