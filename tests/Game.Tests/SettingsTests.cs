/*
 * Works the settings dialog, the ads dialog and the leaderboard's player card through the menu UI,
 * then checks the server's record of the player. ServerPlayer logs in as the test player on the
 * server, so each call reads the server's profile rather than the game's copy. One button both
 * connects and disconnects Facebook. The ad pays only after an ad is marked complete. The card
 * test posts a rival's score first so the board has a row to open.
 */
using Ads;
using Facebook.Unity;
using Host;
using RaceCentral.Azure;
using RaceCentral.UI;
using UnityEngine;
using Xunit;
using static Game.Tests.MenuTests;

namespace Game.Tests
{
    /// <summary>
    /// Issues 8 and 12: Facebook connect and disconnect, the rewarded ad, the player card of a
    /// board row.
    /// </summary>
    public class SettingsTests
    {
        const string GUI = "MainMenuGUI/";
        const string SETTINGS = GUI + "Dialogs/SettingsDialog/";
        const string CARD = GUI + "Dialogs/PlayerCardDialog/";

        static GameServer.Player ServerPlayer()
        {
            return Server(s => s.Login(Me).Player);
        }

        [Fact]
        public void FacebookDisconnectRestoresTheKeptNicknameAndThePickedAvatar()
        {
            TestGame.Play(game =>
            {
                SignIn(game);
                // The nickname before connecting, expected back after disconnecting.
                string kept = RaceCentralClient.CurrentPlayer.Nickname;
                FB.LocalUser = new FacebookStandInUser { Id = "fb-7", FirstName = "Frank", LastName = "Lane" };
                TestGame.Click(GUI + "TopBar/SettingsButton");
                // One Next step on the avatar selector picks the avatar expected back after
                // disconnecting.
                TestGame.Click(SETTINGS + "AvatarSelector/Next");

                TestGame.Click(SETTINGS + "FacebookConnect/FacebookButton");
                Assert.True(game.RunUntil(() => ServerPlayer().FacebookId == "fb-7"), game.Log);
                // Connecting sets the Facebook id, a nickname built from the first name's initial
                // and the last name, and the FACEBOOK avatar code.
                Assert.Equal("F.Lane", ServerPlayer().Nickname);
                Assert.Equal("FACEBOOK", ServerPlayer().AvatarCode);
                Assert.True(game.RunUntil(() => TestGame.TextAt(SETTINGS + "NickNameText") == "F.Lane"), game.Log);

                // The same button disconnects.
                TestGame.Click(SETTINGS + "FacebookConnect/FacebookButton");
                Assert.True(game.RunUntil(() => ServerPlayer().FacebookId == null), game.Log);
                Assert.Equal(kept, ServerPlayer().Nickname);
                Assert.Equal("Avatar2", ServerPlayer().AvatarCode);
                Assert.True(game.RunUntil(() => TestGame.TextAt(SETTINGS + "NickNameText") == kept), game.Log);
                Assert.Equal("Connect", TestGame.TextAt(SETTINGS + "FacebookConnect/StateText"));
            });
        }

        [Fact]
        public void ARewardedAdPaysOnlyWhenWatchedToTheEnd()
        {
            TestGame.Play(game =>
            {
                SignIn(game);
                Program.Call("UIDialogManager.ToggleAdsDialog");
                TestGame.Click(GUI + "Dialogs/AdsDialog/WatchButton");
                // An ad not watched to the end pays nothing: coins stay at 1000 for the whole
                // second, so RunUntil returns false.
                Assert.False(game.RunUntil(() => ServerPlayer().Coins != 1000, 1f));

                // Only the next ad is marked as completed.
                AdNetwork.CompleteNextAd();
                TestGame.Click(GUI + "Dialogs/AdsDialog/WatchButton");
                Assert.True(game.RunUntil(() => TestGame.TextAt(GUI + "TopBar/CoinsText") == (1000 + Constants.VIDEO_AD_REWARD).ToString()), game.Log);
                Assert.Equal(1000 + Constants.VIDEO_AD_REWARD, ServerPlayer().Coins);
            });
        }

        [Fact]
        public void ABoardRowOpensThatPlayersCard()
        {
            TestGame.Play(game =>
            {
                SignIn(game);
                string map = OnlineTrackHandler.OnlineTracksIDs[0];
                GameServer.PlayerPublic rival = Server(s =>
                {
                    s.SignIn("rival");
                    // Only the rival posts on this map, so the board shows one row.
                    PostScore(s, "device:rival", map, 1f);
                    return s.GamerCard("device:rival");
                });
                TestGame.Click(GUI + "MainMenu/ButtonPanel/TimeAttackButton");
                List board = TestGame.Find(GUI + "LeaderboardPanel/Boards/Global").GetComponent<List>();
                Assert.True(game.RunUntil(() => board.Items.Count == 1), game.Log);

                // The cloned row is the rival's, and clicking it opens that player's card.
                TestGame.Click(GUI + "LeaderboardPanel/Boards/Global/LeaderboardItem(Clone)");

                Assert.True(game.RunUntil(() => TestGame.Find(CARD + "PlayerCardTray") != null), game.Log);
                Assert.Equal(rival.Nickname, TestGame.TextAt(CARD + "UserNameText"));
                Assert.Equal(rival.LeaguePoints.ToString(), TestGame.TextAt(CARD + "LeaguePointsText"));
                // Nonzero league points keep the text check from passing on a zero value.
                Assert.NotEqual(0, rival.LeaguePoints);
                // One gold tier and one time attack, from the single score posted.
                Assert.Equal("1", TestGame.TextAt(CARD + "PlayerCardTray/GoldTiers"));
                Assert.Equal("1", TestGame.TextAt(CARD + "PlayerCardTray/TimeAttacksTotal"));
                // The icon shown must be the same sprite object the avatar manager returns for
                // those points.
                Assert.Same(AvatarManager.instance.GetLeagueIcon(rival.LeaguePoints), TestGame.Find(GUI + "Dialogs/PlayerCardDialog").GetComponent<PlayerCardUI>().LeagueIcon.sprite);
            });
        }
    }
}
