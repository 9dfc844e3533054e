/*
 * Takes the game from scene 0 through the start menu to a signed-in main menu, by the direct
 * route, through a session restart, and through recovery from a failed first connection. Each body
 * runs under TestGame.Play on a fresh load of the game with its own ServerHost, or with none when
 * false is passed. Bodies use only constants and static helpers because Play rejects a body that
 * captures variables. Before any tap, each waits in real time for the loading text to read
 * Constants.TAB_TO_CONTINUE and for RaceCentralClient to report a connection.
 */
using Bellaria.Azure;
using GameServer;
using RaceCentral.Azure;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Issue 6: from scene 0 to a signed-in player in the main menu, and the way back from a failed
    /// sign-in.
    /// </summary>
    public class StartTests
    {
        /// <summary>
        /// The start menu's status text. Its value is polled to tell when the menu is ready for a
        /// tap.
        /// </summary>
        const string LOADING_TEXT = "MainMenuGUI/StartMenu/LoadingText";

        [Fact]
        public void SignInFromSceneZeroShowsThePlayerInTheMainMenu()
        {
            TestGame.Play(game =>
            {
                // Each RunUntil gives up after 30 seconds of real time. On failure the assertion
                // message is the game's whole log, so a timeout shows what the game printed.
                Assert.True(game.RunUntil(() => TestGame.TextAt(LOADING_TEXT) == Constants.TAB_TO_CONTINUE, 30), game.Log);
                Assert.True(game.RunUntil(() => RaceCentralClient.IsConnected, 30), game.Log);
                TestGame.Click("MainMenuGUI/StartMenu/TapButton");
                // A tenth of a second of game time lets the menu switch land before the checks.
                game.Run(0.1f);

                Assert.NotNull(TestGame.Find("MainMenuGUI/MainMenu"));
                Assert.Null(TestGame.Find("MainMenuGUI/StartMenu"));
                // The expected values come from the server's new-player seed, compared as strings,
                // so the checks follow whatever that seed holds.
                Assert.Equal(ServerHost.Store.Data.NewPlayer.Coins.ToString(), TestGame.TextAt("MainMenuGUI/TopBar/CoinsText"));
                Assert.Equal(ServerHost.Store.Data.NewPlayer.Tickets.ToString(), TestGame.TextAt("MainMenuGUI/TopBar/TicketsText"));
            });
        }

        [Fact]
        public void SessionRestartedAfterSignInReachesTapToContinueAgain()
        {
            TestGame.Play(game =>
            {
                Assert.True(game.RunUntil(() => TestGame.TextAt(LOADING_TEXT) == Constants.TAB_TO_CONTINUE, 30), game.Log);
                Assert.True(game.RunUntil(() => RaceCentralClient.IsConnected, 30), game.Log);
                // Retry is pressed while already connected. The two waits below first see the text
                // leave tap-to-continue and then come back to it.
                TestGame.Click("MainMenuGUI/StartMenu/RetryButton");

                Assert.True(game.RunUntil(() => TestGame.TextAt(LOADING_TEXT) != Constants.TAB_TO_CONTINUE, 30), game.Log);
                Assert.True(game.RunUntil(() => TestGame.TextAt(LOADING_TEXT) == Constants.TAB_TO_CONTINUE, 30), game.Log);
                TestGame.Click("MainMenuGUI/StartMenu/TapButton");
                game.Run(0.1f);
                Assert.NotNull(TestGame.Find("MainMenuGUI/MainMenu"));
                Assert.Equal(ServerHost.Store.Data.NewPlayer.Coins.ToString(), TestGame.TextAt("MainMenuGUI/TopBar/CoinsText"));
            });
        }

        [Fact]
        public void FailedSignInOffersRetryThatSignsInOnceTheServerIsUp()
        {
            // With false, no server starts and GAME_SERVER_ADDRESS points at a loopback port where
            // nothing listens, so the first connection fails.
            TestGame.Play(false, game =>
            {
                Assert.True(game.RunUntil(() => TestGame.Find("InitScene/PopupCanvas/Notification") != null, 30), game.Log);
                Assert.Equal("Could not connect to the server!", TestGame.TextAt("InitScene/PopupCanvas/Notification/Text"));
                Assert.False(MobileServices.IsInternetConnection);
                Assert.NotNull(TestGame.Find("MainMenuGUI/StartMenu/RetryButton"));

                // The server starts before OK is pressed, so the sign-in that follows OK can reach
                // it. StartServer repoints GAME_SERVER_ADDRESS first.
                game.StartServer();
                TestGame.Click("InitScene/PopupCanvas/Notification/OkButton");

                Assert.True(game.RunUntil(() => TestGame.TextAt(LOADING_TEXT) == Constants.TAB_TO_CONTINUE, 30), game.Log);
                Assert.Null(TestGame.Find("InitScene/PopupCanvas/Notification"));
                Assert.True(RaceCentralClient.IsLoggedIn);
            });
        }
    }
}
