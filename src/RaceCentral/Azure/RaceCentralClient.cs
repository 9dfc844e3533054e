/*
 * Wraps every call the game makes to its backend behind static nested classes, using two channels:
 * request/reply calls through MobileServices.Instance with relative paths and query strings, and a
 * SignalR hub for currency transactions, pushed profile updates, cup-end notices and connection
 * state. Initialize must run first, because it opens the hub connection and sets CurrentPlayer,
 * which many requests read or modify without a null check. Profile edits change CurrentPlayer in
 * place and post it to player/update/; the reply, or a server push through
 * SignalRCallbacks.UpdateProfile, replaces CurrentPlayer and raises OnPlayerUpdateEvent. Currency
 * operations share one static callback slot, so only one can wait for its server reply at a time.
 */
using BestHTTP.SignalR;
using Bellaria;
using Bellaria.AnalyticsSystem;
using Bellaria.Azure;
using Bellaria.Facebook;
using Bellaria.GhostSystem;
using Bellaria.System;
using RaceCentral.Azure.Models;
using RaceCentral.UI;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RaceCentral.Azure
{
    /// <summary>
    /// Unity component that ties the connection to the application lifecycle; all the API surface
    /// is static, so the component only needs to exist to receive focus, pause and quit messages.
    /// </summary>
    public class RaceCentralClient : MonoBehaviour
    {
        /// <summary>
        /// Path segments, each ending in a slash so they join by plain concatenation (map/ +
        /// highscore/ gives map/highscore/); the request methods below write their full paths as
        /// string literals, so editing a constant here does not change where those requests go.
        /// </summary>
        private const string PLAYER_API = "player/";

        private const string ERROR_API = "error/";

        private const string FACEBOOK_API = "facebook/";

        private const string MAP_API = "map/";

        private const string PREVIEW_API = "preview/";

        private const string HIGHSCORE_API = "highscore/";

        private const string GHOST_API = "ghost/";

        private const string RATING_API = "rating/";

        private const string LEAGUE_API = "league/";

        private const string CUP_API = "cup/";

        private const string GAMEDATA_API = "gamedata/";

        private const string CLAN_API = "clan/";

        private const string NOTIFICATION_API = "notification/";

        private const string MESSAGE_API = "message/";

        private const string CHALLENGE_API = "challenge/";

        private const string MAILBOX_API = "mailbox/";

        private const string CUPRESULT_API = "cupresult/";

        private const string REWARD_API = "reward/";

        /// <summary>
        /// Action segments that follow a resource segment, as in player/mailbox/challenge/accept/.
        /// </summary>
        private const string COUNT = "count/";

        private const string LOGIN = "login/";

        private const string JOIN = "join/";

        private const string LEAVE = "leave/";

        private const string READ = "read/";

        private const string DELETE = "delete/";

        private const string CLAIM = "claim/";

        private const string ACCEPT = "accept/";

        private const string SEARCH = "search/";

        /// <summary>
        /// Guards the one-time Facebook event subscription in Initialize; set only at the very end
        /// of Initialize.
        /// </summary>
        private static bool IsInitialized;

        private static SignalR signalR;

        /// <summary>
        /// Callback of the one currency operation still waiting for its server reply; non-null
        /// means one is pending, and CurrencyApi throws on any new request until
        /// SignalRCallbacks.CurrencyReady runs and clears it.
        /// </summary>
        private static Action<Result<Player>> transactionCallback = null;

        /// <summary>
        /// Raised after CurrentPlayer has been replaced, both from a successful player/update/
        /// reply and from a server-pushed profile update.
        /// </summary>
        public static event RaceCentralClient.PlayerUpdateEventHandler OnPlayerUpdateEvent;

        public static event RaceCentralClient.CupEndedEventHandler OnCupEndedEvent;

        /// <summary>
        /// Raised for each state passed to SignalRConnectionState while the application is playing,
        /// before the time scale and popups are changed.
        /// </summary>
        public static event RaceCentralClient.ConnectionStateEventHandler OnConnectionStateEvent;

        /// <summary>
        /// True as soon as CurrentPlayer holds a player, whether Initialize set it or a server
        /// update replaced it.
        /// </summary>
        public static bool IsLoggedIn
        {
            get
            {
                return RaceCentralClient.CurrentPlayer != null;
            }
        }

        /// <summary>
        /// Needs both device internet and a live hub connection; either one missing gives false.
        /// </summary>
        public static bool IsConnected
        {
            get
            {
                return MobileServices.IsInternetConnection && SignalR.IsConnected;
            }
        }

        /// <summary>
        /// Reads CurrentPlayer with no null check, so it is only valid after Initialize. A nickname
        /// may change only while CountryCode is empty; UpdatePublicProfile fills CountryCode on its
        /// first run, so after that this returns false.
        /// </summary>
        public static bool IsNicknameChangeAllowed
        {
            get
            {
                bool allowed = false;
                if (string.IsNullOrEmpty(RaceCentralClient.CurrentPlayer.CountryCode))
                {
                    allowed = true;
                }
                else
                {
                    allowed = false;
                }
                return allowed;
            }
        }

        /// <summary>
        /// Stored in PlayerPrefs under CHOSEN_NICKNAME so it survives restarts; an empty stored
        /// value is returned as null, so callers treat unset and blank the same. DisconnectFacebook
        /// restores the nickname from here.
        /// </summary>
        public static string PreviousNickname
        {
            get
            {
                string nickName = null;
                nickName = PlayerPrefs.GetString("CHOSEN_NICKNAME");
                if (string.IsNullOrEmpty(nickName))
                {
                    nickName = null;
                }
                return nickName;
            }
            private set
            {
                PlayerPrefs.SetString("CHOSEN_NICKNAME", value);
            }
        }

        /// <summary>
        /// Written only by Initialize and by the two profile-reply handlers; the PlayerApi methods
        /// change this same object in place before posting it.
        /// </summary>
        public static Player CurrentPlayer
        {
            get;
            private set;
        }

        public RaceCentralClient()
        {
        }

        /// <summary>
        /// Focus and pause changes both go to Resume with the new flag.
        /// </summary>
        private void OnApplicationFocus(bool value)
        {
            this.Resume(value);
        }

        private void OnApplicationPause(bool value)
        {
            this.Resume(value);
        }

        /// <summary>
        /// Closes the hub connection on quit, but only if the SignalR singleton still exists.
        /// </summary>
        private void OnApplicationQuit()
        {
            if (SignalR.Instance != null)
            {
                SignalR.Instance.Disconnect();
            }
        }

        /// <summary>
        /// Subscribes the Facebook login and logout handlers only on the first call, because a
        /// second += would register them again and each Facebook event would then post the profile
        /// twice. The hub connection, the nickname seeding and the player assignment run on every
        /// call. Example: the first call with nickname Ace and nothing stored saves Ace; a later
        /// call with Bolt keeps Ace, because the stored value is no longer empty.
        /// </summary>
        public static void Initialize(Player player)
        {
            if (!RaceCentralClient.IsInitialized)
            {
                if (!FacebookUtil.Initialized)
                {
                    FacebookUtil.Initialize();
                }
                FacebookUtil.OnUserInfoReady += new FacebookUtil.UserInfoReadyEventHandler(RaceCentralClient.PlayerApi.ConnectedToFacebook);
                FacebookUtil.OnLogout += new FacebookUtil.LogoutEventHandler(RaceCentralClient.PlayerApi.DisconnectFacebook);
            }
            // Connects to whichever server address MobileServices currently reports, on every call
            // and not only the first.
            SignalR.Instance.Connect(MobileServices.CurrentServerAddress);
            // Reads the stored nickname before CurrentPlayer is replaced, so the check uses the
            // earlier stored value and the new player's name is only a fallback.
            if (string.IsNullOrEmpty(RaceCentralClient.PreviousNickname))
            {
                RaceCentralClient.PreviousNickname = player.Nickname;
            }
            RaceCentralClient.CurrentPlayer = player;
            RaceCentralClient.IsInitialized = true;
        }

        private void Resume(bool value)
        {
        }

        /// <summary>
        /// Session and diagnostic helpers that do not depend on CurrentPlayer.
        /// </summary>
        public class UtilApi
        {
            public UtilApi()
            {
            }

            /// <summary>
            /// Unpauses the game, sets the start menu as the current window and loads MenuScene.
            /// SignalRCallbacks uses this when the connection has closed and the user acknowledges
            /// the notice.
            /// </summary>
            public static void RestartSession()
            {
                GameManager.IsPaused = false;
                GameManager.CurrentWindow = Enums.Window.StartMenu;
                GameManager.LoadScene("MenuScene", false);
            }

            /// <summary>
            /// Bundles the message, extra info and generated device info into a three-part
            /// CustomQuery and posts it to error/ with no callback, so the outcome is never
            /// reported back.
            /// </summary>
            public static void SendError(string message, string optionalInfo)
            {
                DeviceInfo deviceInfo = Bellaria.Utilities.GenerateDeviceInfo();
                CustomQuery<string, string, DeviceInfo> query = new CustomQuery<string, string, DeviceInfo>(message, optionalInfo, deviceInfo);
                MobileServices.Instance.Post<CustomQuery<string, string, DeviceInfo>>(RaceCentralClient.ERROR_API, query);
            }

            /// <summary>
            /// Forwards to the hub; any result arrives through hub callbacks, not here.
            /// </summary>
            public static void ResetStats()
            {
                SignalR.Instance.ResetStats();
            }

            /// <summary>
            /// Always asks the hub for a fixed 1000 experience.
            /// </summary>
            public static void CheatExperience()
            {
                SignalR.Instance.CheatExperience(1000);
            }
        }

        public class CurrencyApi
        {
            public CurrencyApi()
            {
            }

            /// <summary>
            /// Sends a Reward-type reclaim without touching transactionCallback, so it skips the
            /// pending-transaction check and registers no callback of its own.
            /// </summary>
            public static void AddCurrency(int coins, int tickets)
            {
                SignalR.Instance.ReclaimCurrency(coins, tickets, CurrencyEarnedType.Reward);
            }

            /// <summary>
            /// Allows one currency operation at a time. The pending check runs before the null
            /// check, so a null callback while another operation is pending reports the pending
            /// error. The callback is stored before the hub call and is invoked later by
            /// CurrencyReady, not by this method.
            /// </summary>
            public static void ReclaimCurrency(int coins, int tickets, CurrencyEarnedType type, Action<Result<Player>> callback)
            {
                if (RaceCentralClient.transactionCallback != null)
                {
                    throw new Exception("Previous transaction not delivered to server yet!");
                }
                if (callback == null)
                {
                    throw new ArgumentNullException("callback can't be null!");
                }
                RaceCentralClient.transactionCallback = callback;
                SignalR.Instance.ReclaimCurrency(coins, tickets, type);
            }

            /// <summary>
            /// Spends coins only: UseCoins(50, cb) sends 50 coins and 0 tickets.
            /// </summary>
            public static void UseCoins(int amount, Action<Result<Player>> callback)
            {
                RaceCentralClient.CurrencyApi.UseCoinsAndTickets(amount, 0, callback);
            }

            /// <summary>
            /// Spends tickets only: UseTickets(3, cb) sends 0 coins and 3 tickets.
            /// </summary>
            public static void UseTickets(int amount, Action<Result<Player>> callback)
            {
                RaceCentralClient.CurrencyApi.UseCoinsAndTickets(0, amount, callback);
            }

            /// <summary>
            /// Shares the single transactionCallback slot with ReclaimCurrency, so a spend and a
            /// reclaim cannot overlap either; despite the wording of the message, any pending
            /// currency operation triggers the exception.
            /// </summary>
            public static void UseCoinsAndTickets(int coinAmount, int ticketAmount, Action<Result<Player>> callback)
            {
                if (RaceCentralClient.transactionCallback != null)
                {
                    throw new Exception("Previous IAP not delivered to server yet!");
                }
                if (callback == null)
                {
                    throw new ArgumentNullException("callback can't be null!");
                }
                RaceCentralClient.transactionCallback = callback;
                SignalR.Instance.UseCoinsAndTickets(coinAmount, ticketAmount);
            }
        }

        /// <summary>
        /// Targets for messages pushed from the hub; CurrencyReady and UpdateProfile are instance
        /// methods and SignalRConnectionState is static.
        /// </summary>
        public class SignalRCallbacks
        {
            public SignalRCallbacks()
            {
            }

            /// <summary>
            /// Delivers the hub reply to the pending currency callback, then frees the slot so the
            /// next operation may start. The slot is cleared even when nothing was pending, for
            /// example after AddCurrency. If the callback throws, the line that clears the slot is
            /// never reached, and later CurrencyApi calls keep throwing. The cash register sound
            /// plays whether or not the result reports success.
            /// </summary>
            public void CurrencyReady(Result<Player> value)
            {
                if (RaceCentralClient.transactionCallback != null)
                {
                    RaceCentralClient.transactionCallback(value);
                }
                RaceCentralClient.transactionCallback = null;
                if (SoundManager.instance != null)
                {
                    SoundManager.instance.PlayCashRegister();
                }
            }

            /// <summary>
            /// Takes the pushed player as the new CurrentPlayer without checking result.Success,
            /// then notifies listeners.
            /// </summary>
            public void UpdateProfile(Result<Player> result)
            {
                RaceCentralClient.CurrentPlayer = result.Data;
                if (RaceCentralClient.OnPlayerUpdateEvent != null)
                {
                    RaceCentralClient.OnPlayerUpdateEvent(result.Data);
                }
                Debug.Log("Player updated via server!");
            }

            /// <summary>
            /// Ignores state changes when the application is not playing. Closed freezes game time
            /// and shows a notice whose action restarts the session at the menu. Connected restores
            /// normal time unless the game is paused and closes the open popup. Reconnecting
            /// freezes time and shows a notice whose action shows the same notice again. Any other
            /// state only raises OnConnectionStateEvent.
            /// </summary>
            public static void SignalRConnectionState(Connection connection)
            {
                if (!Application.isPlaying)
                {
                    return;
                }
                if (RaceCentralClient.OnConnectionStateEvent != null)
                {
                    RaceCentralClient.OnConnectionStateEvent(connection.State);
                }
                ConnectionStates state = connection.State;
                if (state == ConnectionStates.Closed)
                {
                    // A time scale of 0 stops time-driven gameplay while the notice is shown.
                    Time.timeScale = 0f;
                    PopupManager.ShowNotification("Connection lost!", "Connection to server lost!\nCheck your internet connection", new Action(RaceCentralClient.SignalRCallbacks.ConnectionLostCallback));
                }
                else if (state == ConnectionStates.Connected)
                {
                    // Resumes time only when the game is not paused, so a reconnect does not
                    // override the player's own pause.
                    if (!GameManager.IsPaused)
                    {
                        Time.timeScale = 1f;
                    }
                    if (PopupManager.instance != null)
                    {
                        PopupManager.instance.OpenPopup(false);
                    }
                }
                else if (state == ConnectionStates.Reconnecting)
                {
                    Time.timeScale = 0f;
                    // Unlike the Closed branch, this notice is shown only when a PopupManager
                    // instance exists.
                    if (PopupManager.instance != null)
                    {
                        PopupManager.ShowNotification("Connection lost!", "Connection to server lost!\nTrying to reconnect...", new Action(RaceCentralClient.SignalRCallbacks.ReconnectCallback));
                    }
                }
            }

            private static void ConnectionLostCallback()
            {
                RaceCentralClient.UtilApi.RestartSession();
            }

            /// <summary>
            /// Shows the same reconnect notice with itself as the action, so it keeps coming back
            /// until a Connected state closes the popup.
            /// </summary>
            private static void ReconnectCallback()
            {
                if (PopupManager.instance != null)
                {
                    PopupManager.ShowNotification("Connection lost!", "Connection to server lost!\nTrying to reconnect...", new Action(RaceCentralClient.SignalRCallbacks.ReconnectCallback));
                }
            }
        }

        /// <summary>
        /// Profile operations on CurrentPlayer; each update changes CurrentPlayer in place and then
        /// posts the whole object.
        /// </summary>
        public class PlayerApi
        {
            public PlayerApi()
            {
            }

            /// <summary>
            /// Changes the nickname only while CountryCode is empty, the same rule
            /// IsNicknameChangeAllowed reports, and stores it as PreviousNickname. CountryCode is
            /// then filled from the system language, which locks later nickname changes. Example: a
            /// new player calls ("Zed", "A3") and gets nickname Zed; a later call ("Max", "A4")
            /// changes only the avatar and keeps Zed.
            /// </summary>
            public static void UpdatePublicProfile(string nickName, string avatarCode)
            {
                Player currentPlayer = RaceCentralClient.CurrentPlayer;
                if (string.IsNullOrEmpty(currentPlayer.CountryCode))
                {
                    currentPlayer.Nickname = nickName;
                    RaceCentralClient.PreviousNickname = nickName;
                }
                currentPlayer.AvatarCode = avatarCode;
                currentPlayer.CountryCode = Bellaria.Utilities.GetCountryCode(Application.systemLanguage);
                RaceCentralClient.PlayerApi.UpdatePlayer(currentPlayer);
            }

            public static void UpdateAvatar(string avatarCode)
            {
                Player currentPlayer = RaceCentralClient.CurrentPlayer;
                currentPlayer.AvatarCode = avatarCode;
                RaceCentralClient.PlayerApi.UpdatePlayer(currentPlayer);
            }

            /// <summary>
            /// Posts the full player to player/update/; OnUpdateProfile handles the reply.
            /// </summary>
            private static void UpdatePlayer(Player player)
            {
                MobileServices.Instance.Post<Player, Player>("player/update/", player, new Action<Result<Player>>(RaceCentralClient.PlayerApi.OnUpdateProfile));
            }

            /// <summary>
            /// Runs when FacebookUtil reports user info, through the subscription made in
            /// Initialize. Throws if FBId is empty. The nickname becomes the first initial, a dot
            /// and the last name, and only when both names are present: first name "Ab" and last
            /// name "Cd" give "A.Cd". PreviousNickname is left alone, so DisconnectFacebook can
            /// restore the nickname used before Facebook.
            /// </summary>
            public static void ConnectedToFacebook(User user)
            {
                if (string.IsNullOrEmpty(user.FBId))
                {
                    throw new NullReferenceException("facebookId was null or empty!");
                }
                Player currentPlayer = RaceCentralClient.CurrentPlayer;
                currentPlayer.FacebookId = user.FBId;
                currentPlayer.AvatarCode = "FACEBOOK";
                if (!string.IsNullOrEmpty(user.FirstName) && !string.IsNullOrEmpty(user.LastName))
                {
                    currentPlayer.Nickname = string.Concat(user.FirstName.Substring(0, 1), ".", user.LastName);
                }
                // Sends gender and birthday to analytics before the profile post, whatever that
                // post's outcome.
                CustomAnalyticEvents.SendUserAtributes(user.Gender, user.Birthday);
                MobileServices.Instance.Post<Player, Player>("player/update/", currentPlayer, new Action<Result<Player>>(RaceCentralClient.PlayerApi.OnUpdateProfile));
            }

            /// <summary>
            /// Runs on Facebook logout. Clears the Facebook id, takes the avatar name from
            /// AvatarManager's current avatar and restores the stored nickname, which is null if
            /// none was ever stored.
            /// </summary>
            public static void DisconnectFacebook()
            {
                Player currentPlayer = RaceCentralClient.CurrentPlayer;
                currentPlayer.FacebookId = null;
                currentPlayer.AvatarCode = AvatarManager.instance.CurrentAvatar.name;
                currentPlayer.Nickname = RaceCentralClient.PreviousNickname;
                MobileServices.Instance.Post<Player, Player>("player/update/", currentPlayer, new Action<Result<Player>>(RaceCentralClient.PlayerApi.OnUpdateProfile));
            }

            /// <summary>
            /// Single-key query built by AzureHelper.QueryBuilder; the reply arrives through the
            /// callback.
            /// </summary>
            public static void GetGamerCard(string userId, Action<Result<PlayerPublic>> callback)
            {
                string query = AzureHelper.QueryBuilder("userId", userId);
                MobileServices.Instance.Get<PlayerPublic>("player/", query, callback);
            }

            /// <summary>
            /// Looks players up by name through player/search/ and returns a list.
            /// </summary>
            public static void Search(string userName, Action<Result<List<Player>>> callback)
            {
                string query = AzureHelper.QueryBuilder("userName", userName);
                MobileServices.Instance.Get<List<Player>>("player/search/", query, callback);
            }

            /// <summary>
            /// On success replaces CurrentPlayer with the server's copy and notifies listeners. On
            /// failure shows the server's error message in a popup when a PopupManager exists.
            /// CurrentPlayer then still holds the local edits made before the post.
            /// </summary>
            private static void OnUpdateProfile(Result<Player> result)
            {
                if (result.Success)
                {
                    RaceCentralClient.CurrentPlayer = result.Data;
                    if (RaceCentralClient.OnPlayerUpdateEvent != null)
                    {
                        RaceCentralClient.OnPlayerUpdateEvent(result.Data);
                    }
                }
                else
                {
                    PopupManager instance = PopupManager.instance;
                    if (instance != null)
                    {
                        instance.Setup(null, Enums.PopupTypes.Notification, result.Error.Message, "Error!");
                        instance.OpenPopup(true);
                    }
                }
            }
        }

        /// <summary>
        /// Ghost replay data; the three single-key getters differ only in path and query key.
        /// </summary>
        public class GhostApi
        {
            public GhostApi()
            {
            }

            /// <summary>
            /// Asks ghost/target/ for the ghost of the given map.
            /// </summary>
            public static void GetTargetGhostData(string mapId, Action<Result<GhostCarData>> callback)
            {
                string query = AzureHelper.QueryBuilder("mapId", mapId);
                MobileServices.Instance.Get<GhostCarData>("ghost/target/", query, callback);
            }

            /// <summary>
            /// Asks ghost/global/ for the best global ghost of the given map.
            /// </summary>
            public static void GetBestGlobalGhostData(string mapId, Action<Result<GhostCarData>> callback)
            {
                string query = AzureHelper.QueryBuilder("mapId", mapId);
                MobileServices.Instance.Get<GhostCarData>("ghost/global/", query, callback);
            }

            /// <summary>
            /// Loads the ghost attached to one highscore entry.
            /// </summary>
            public static void GetGhostData(string highscoreId, Action<Result<GhostCarData>> callback)
            {
                string query = AzureHelper.QueryBuilder("highscoreId", highscoreId);
                MobileServices.Instance.Get<GhostCarData>("ghost/", query, callback);
            }

            /// <summary>
            /// Sends two keys, map and cup pool, in one query built from the dictionary.
            /// </summary>
            public static void GetCupPoolMapBest(string mapId, string cupPoolId, Action<Result<GhostCarData>> callback)
            {
                Dictionary<string, object> parameters = new Dictionary<string, object>()
                {
                    { "mapId", mapId },
                    { "cupPoolId", cupPoolId }
                };
                string query = AzureHelper.QueryBuilder<string, object>(parameters);
                MobileServices.Instance.Get<GhostCarData>("ghost/cup/", query, callback);
            }

            /// <summary>
            /// Checks all three inputs before any request is built. The data must be at least 5
            /// characters long: "abcd" throws, "abcde" passes. Each failure throws
            /// ArgumentNullException, even for data that is present but too short. The MapHighscore
            /// carries only the highscore id, which links the ghost to an existing score. The
            /// callback is optional.
            /// </summary>
            public static void SendGhost(string highscoreId, string data, string version, Action<Result<string>> callback = null)
            {
                if (string.IsNullOrEmpty(highscoreId))
                {
                    throw new ArgumentNullException("HighscoreId can't be null!");
                }
                if (string.IsNullOrEmpty(data) || data.Length < 5)
                {
                    throw new ArgumentNullException("Data not in correct format!");
                }
                if (string.IsNullOrEmpty(version))
                {
                    throw new ArgumentNullException("Version can't be null!");
                }
                GhostCarData ghostCarData = new GhostCarData()
                {
                    MapHighscore = new MapHighscore()
                    {
                        HighscoreId = highscoreId
                    },
                    Data = data,
                    Version = version
                };
                MobileServices.Instance.Post<GhostCarData, string>("ghost/", ghostCarData, callback);
            }
        }

        public class MapDataApi
        {
            public MapDataApi()
            {
            }

            /// <summary>
            /// Every check shows a user-facing error, logs, then throws, so no request is sent once
            /// a check fails. total is rejected only when it is exactly 0f, so negative values
            /// pass. The ghost string must be at least 5 characters, and the version comes from
            /// GhostManager.Version, not from a parameter.
            /// </summary>
            public static void Update(string mapId, string levelName, string blocks, string rotations, string types, string decorations, float total, List<float> lapTimes, VehicleData vehicle, string ghostCarDataString, Action<Result<MapData>> callback)
            {
                if (string.IsNullOrEmpty(levelName))
                {
                    ErrorManager.ShowUserError("levelName is empty!", "Fatal error!", null);
                    Debug.Log("levelName is empty!");
                    throw new ArgumentNullException("levelName is empty!");
                }
                if (string.IsNullOrEmpty(blocks))
                {
                    ErrorManager.ShowUserError("blocks is empty!", "Fatal error!", null);
                    Debug.Log("blocks is empty!");
                    throw new ArgumentNullException("blocks is empty!");
                }
                if (string.IsNullOrEmpty(rotations))
                {
                    ErrorManager.ShowUserError("rotations is empty!", "Fatal error!", null);
                    Debug.Log("rotations is empty!");
                    throw new ArgumentNullException("rotations is empty!");
                }
                if (string.IsNullOrEmpty(types))
                {
                    ErrorManager.ShowUserError("types is empty!", "Fatal error!", null);
                    Debug.Log("types is empty!");
                    throw new ArgumentNullException("types is empty!");
                }
                if (string.IsNullOrEmpty(decorations))
                {
                    ErrorManager.ShowUserError("decorations is empty!", "Fatal error!", null);
                    Debug.Log("decorationsis empty!");
                    throw new ArgumentNullException("decorations is empty!");
                }
                if (total == 0f)
                {
                    ErrorManager.ShowUserError("total is 0f!", "Fatal error!", null);
                    Debug.Log("total is 0f!");
                    throw new ArgumentNullException("total is 0f!");
                }
                if (lapTimes == null || lapTimes.Count <= 0)
                {
                    ErrorManager.ShowUserError("lapTimes is null or empty!", "Fatal error!", null);
                    Debug.Log("lapTimes is null or empty!");
                    throw new ArgumentNullException("lapTimes is null or empty!");
                }
                if (vehicle == null)
                {
                    ErrorManager.ShowUserError("vehicle is null!", "Fatal error!", null);
                    Debug.Log("vehicle is null!");
                    throw new ArgumentNullException("vehicle is null!");
                }
                if (lapTimes == null || lapTimes.Count <= 0)
                {
                    ErrorManager.ShowUserError("lapTimes is null or empty!", "Fatal error!", null);
                    Debug.Log("lapTimes is null or empty!");
                    throw new ArgumentNullException("lapTimes is null or empty!");
                }
                if (lapTimes == null || lapTimes.Count <= 0)
                {
                    ErrorManager.ShowUserError("lapTimes is null or empty!", "Fatal error!", null);
                    Debug.Log("lapTimes is null or empty!");
                    throw new ArgumentNullException("lapTimes is null or empty!");
                }
                // mapId is null when called through Send; otherwise it names the map being
                // updated.
                MapData mapData = new MapData()
                {
                    MapId = mapId,
                    Name = levelName,
                    BlockCharacters = blocks,
                    RotationCharacters = rotations,
                    TypeCharacters = types,
                    DecorationCharacters = decorations
                };
                // The highscore takes CurrentPlayer as its player, so Initialize must have run
                // first.
                MapHighscore mapHighscore = new MapHighscore()
                {
                    LapTimes = lapTimes,
                    Player = RaceCentralClient.CurrentPlayer,
                    VehicleData = vehicle
                };
                // These checks run after the map and score objects are built but still before
                // anything is posted.
                if (string.IsNullOrEmpty(ghostCarDataString) || ghostCarDataString.Length < 5)
                {
                    ErrorManager.ShowUserError("GhostData not in correct format!", "Fatal error!", null);
                    Debug.Log("GhostData not in correct format!");
                    throw new ArgumentNullException("GhostData not in correct format!");
                }
                if (string.IsNullOrEmpty(GhostManager.Version))
                {
                    ErrorManager.ShowUserError("Version can't be null", "Fatal error!", null);
                    Debug.Log("Version can't be null");
                    throw new ArgumentNullException("Version can't be null!");
                }
                GhostCarData ghostCarData = new GhostCarData()
                {
                    Data = ghostCarDataString,
                    Version = GhostManager.Version
                };
                // Map, score and ghost go to map/ together as one three-part CustomQuery; the
                // reply is the stored MapData.
                CustomQuery<MapData, MapHighscore, GhostCarData> customQuery = new CustomQuery<MapData, MapHighscore, GhostCarData>(mapData, mapHighscore, ghostCarData);
                MobileServices.Instance.Post<CustomQuery<MapData, MapHighscore, GhostCarData>, MapData>("map/", customQuery, callback);
            }

            /// <summary>
            /// Same as Update with a null mapId, so all validation and error popups apply
            /// unchanged.
            /// </summary>
            public static void Send(string levelName, string blocks, string rotations, string types, string decorations, float total, List<float> lapTimes, VehicleData vehicle, string ghostCarDataString, Action<Result<MapData>> callback)
            {
                RaceCentralClient.MapDataApi.Update(null, levelName, blocks, rotations, types, decorations, total, lapTimes, vehicle, ghostCarDataString, callback);
            }

            public static void Get(string mapId, Action<Result<MapData>> callback)
            {
                string query = AzureHelper.QueryBuilder("mapId", mapId);
                MobileServices.Instance.Get<MapData>("map/", query, callback);
            }

            /// <summary>
            /// Same key as Get, but asks map/compact/ for the smaller CompactMapData form.
            /// </summary>
            public static void GetCompactData(string mapId, Action<Result<CompactMapData>> callback)
            {
                string query = AzureHelper.QueryBuilder("mapId", mapId);
                MobileServices.Instance.Get<CompactMapData>("map/compact/", query, callback);
            }
        }

        public class MapPreviewApi
        {
            public MapPreviewApi()
            {
            }

            /// <summary>
            /// Get and GetRandom both use map/preview/ and differ only in their query keys: mapId
            /// here, count and excludePlayed there.
            /// </summary>
            public static void Get(string mapId, Action<Result<MapPreview>> callback)
            {
                string query = AzureHelper.QueryBuilder("mapId", mapId);
                MobileServices.Instance.Get<MapPreview>("map/preview/", query, callback);
            }

            /// <summary>
            /// Overload chain fills defaults: GetRandom(cb) becomes count 1 with excludePlayed
            /// false.
            /// </summary>
            public static void GetRandom(Action<Result<List<MapPreview>>> callback)
            {
                RaceCentralClient.MapPreviewApi.GetRandom(1, callback);
            }

            public static void GetRandom(int count, Action<Result<List<MapPreview>>> callback)
            {
                RaceCentralClient.MapPreviewApi.GetRandom(count, false, callback);
            }

            public static void GetRandom(int count, bool excludePlayed, Action<Result<List<MapPreview>>> callback)
            {
                Dictionary<string, object> parameters = new Dictionary<string, object>()
                {
                    { "count", count },
                    { "excludePlayed", excludePlayed }
                };
                string query = AzureHelper.QueryBuilder<string, object>(parameters);
                MobileServices.Instance.Get<List<MapPreview>>("map/preview/", query, callback);
            }
        }

        /// <summary>
        /// Score submission and lookup on map/highscore/; submissions send the score and a result
        /// filter together.
        /// </summary>
        public class HighscoreApi
        {
            public HighscoreApi()
            {
            }

            /// <summary>
            /// Builds a TimeAttack score for CurrentPlayer and asks for the top limit entries (10
            /// by default), sorted by sortBy (Total by default), in the same request.
            /// </summary>
            public static void SendTimeAttackScore(string mapId, List<float> lapTimes, VehicleData vehicle, Action<Result<TimeAttackScoreResult>> callback, int limit = 10, SortBy sortBy = SortBy.Total)
            {
                MapHighscore mapHighscore = new MapHighscore()
                {
                    Player = RaceCentralClient.CurrentPlayer,
                    MapId = mapId,
                    LapTimes = lapTimes,
                    VehicleData = vehicle,
                    ScoreType = ScoreType.TimeAttack
                };
                ScoreFilter scoreFilter = new ScoreFilter()
                {
                    Limit = limit,
                    SortBy = sortBy
                };
                CustomQuery<MapHighscore, ScoreFilter> customQuery = new CustomQuery<MapHighscore, ScoreFilter>(mapHighscore, scoreFilter);
                MobileServices.Instance.Post<CustomQuery<MapHighscore, ScoreFilter>, TimeAttackScoreResult>("map/highscore/", customQuery, callback);
            }

            /// <summary>
            /// Same as SendTimeAttackScore but tags the score with cup and pool ids, sets
            /// ScoreType.Cup and expects a CupScoreResult.
            /// </summary>
            public static void SendCupScore(string mapId, List<float> lapTimes, VehicleData vehicle, string cupId, string cupPoolId, Action<Result<CupScoreResult>> callback, int limit = 10, SortBy sortBy = SortBy.Total)
            {
                MapHighscore mapHighscore = new MapHighscore()
                {
                    Player = RaceCentralClient.CurrentPlayer,
                    MapId = mapId,
                    CupId = cupId,
                    CupPoolId = cupPoolId,
                    LapTimes = lapTimes,
                    VehicleData = vehicle,
                    ScoreType = ScoreType.Cup
                };
                ScoreFilter scoreFilter = new ScoreFilter()
                {
                    Limit = limit,
                    SortBy = sortBy
                };
                CustomQuery<MapHighscore, ScoreFilter> customQuery = new CustomQuery<MapHighscore, ScoreFilter>(mapHighscore, scoreFilter);
                MobileServices.Instance.Post<CustomQuery<MapHighscore, ScoreFilter>, CupScoreResult>("map/highscore/", customQuery, callback);
            }

            /// <summary>
            /// Throws NullReferenceException when mapId is empty. cupPoolId is sent only together
            /// with cupId, leagueFilter is always sent, and friendIds only when non-empty. Example:
            /// Get("m1", 10, Total, cb, null, "p1") drops p1 and sends mapId, limit, sortBy and
            /// leagueFilter=false.
            /// </summary>
            public static void Get(string mapId, int limit, SortBy sortBy, Action<Result<ScoreResult>> callback, string cupId = null, string cupPoolId = null, bool leagueOnly = false, string friendIds = null)
            {
                if (string.IsNullOrEmpty(mapId))
                {
                    throw new NullReferenceException("mapId is null!");
                }
                Dictionary<string, object> parameters = new Dictionary<string, object>()
                {
                    { "mapId", mapId },
                    { "limit", limit },
                    { "sortBy", sortBy }
                };
                if (!string.IsNullOrEmpty(cupId))
                {
                    parameters.Add("cupId", cupId);
                    if (!string.IsNullOrEmpty(cupPoolId))
                    {
                        parameters.Add("cupPoolId", cupPoolId);
                    }
                }
                parameters.Add("leagueFilter", leagueOnly);
                if (friendIds != null && friendIds.Length > 0)
                {
                    parameters.Add("friendIds", friendIds);
                }
                string query = AzureHelper.QueryBuilder<string, object>(parameters);
                MobileServices.Instance.Get<ScoreResult>("map/highscore/", query, callback);
            }
        }

        public class RatingApi
        {
            public RatingApi()
            {
            }

            public static void Get(string mapId, Action<Result<MapRating>> callback)
            {
                string query = AzureHelper.QueryBuilder("mapId", mapId);
                MobileServices.Instance.Get<MapRating>("map/rating/", query, callback);
            }

            /// <summary>
            /// Posts one vote for the map as a boolean and gets the updated rating back.
            /// </summary>
            public static void Add(string mapId, bool vote, Action<Result<MapRating>> callback)
            {
                PlayerVote playerVote = new PlayerVote()
                {
                    MapId = mapId,
                    GivenVote = vote
                };
                MobileServices.Instance.Post<PlayerVote, MapRating>("map/rating/", playerVote, callback);
            }
        }

        public class LeagueApi
        {
            public LeagueApi()
            {
            }

            /// <summary>
            /// Without a userId, uses CurrentPlayer's, so it needs a logged-in player.
            /// </summary>
            public static void GetLeagueStatistics(Action<Result<LeagueStatistics>> callback)
            {
                RaceCentralClient.LeagueApi.GetLeagueStatistics(RaceCentralClient.CurrentPlayer.UserId, callback);
            }

            public static void GetLeagueStatistics(string userId, Action<Result<LeagueStatistics>> callback)
            {
                string query = AzureHelper.QueryBuilder("userId", userId);
                MobileServices.Instance.Get<LeagueStatistics>("league/stats/", query, callback);
            }

            /// <summary>
            /// Sends no query.
            /// </summary>
            public static void GetPlayerRank(Action<Result<int>> callback)
            {
                MobileServices.Instance.Get<int>("league/rank/", callback);
            }
        }

        public class CupApi
        {
            public CupApi()
            {
            }

            /// <summary>
            /// Lists cups with no query.
            /// </summary>
            public static void GetAll(Action<Result<List<CupPreview>>> callback)
            {
                MobileServices.Instance.Get<List<CupPreview>>("cup/", callback);
            }

            /// <summary>
            /// Join and Leave post a CupData that carries only the cup id.
            /// </summary>
            public static void Join(string cupId, Action<Result<CupData>> callback)
            {
                CupData cupData = new CupData()
                {
                    CupId = cupId
                };
                MobileServices.Instance.Post<CupData, CupData>("cup/join/", cupData, callback);
            }

            public static void Leave(string cupId, Action<Result<CupData>> callback)
            {
                CupData cupData = new CupData()
                {
                    CupId = cupId
                };
                MobileServices.Instance.Post<CupData, CupData>("cup/leave/", cupData, callback);
            }

            /// <summary>
            /// Pool-level scoreboards keyed by cupPoolId.
            /// </summary>
            public static void GetScoreboards(string cupPoolId, Action<Result<List<ScoreboardItem>>> callback)
            {
                string query = AzureHelper.QueryBuilder("cupPoolId", cupPoolId);
                MobileServices.Instance.Get<List<ScoreboardItem>>("cup/scoreboards/", query, callback);
            }
        }

        public class DataApi
        {
            public DataApi()
            {
            }

            /// <summary>
            /// Packs generated device info with the serialized data and its serialization version,
            /// then posts them to gamedata/. The reply carries the stored record.
            /// </summary>
            public static void Backup(string deviceId, string dataString, string serializationVersion, Action<Result<PlayerGameData>> callback)
            {
                DeviceInfo deviceInfo = Bellaria.Utilities.GenerateDeviceInfo();
                PlayerGameData playerGameData = new PlayerGameData()
                {
                    DeviceInfo = deviceInfo,
                    DataString = dataString,
                    SerializationVersion = serializationVersion
                };
                MobileServices.Instance.Post<PlayerGameData, PlayerGameData>("gamedata/", playerGameData, callback);
            }

            /// <summary>
            /// Reads back saved data from the same gamedata/ path, keyed by ticketId.
            /// </summary>
            public static void Restore(string ticketId, Action<Result<PlayerGameData>> callback)
            {
                string query = AzureHelper.QueryBuilder("ticketId", ticketId);
                MobileServices.Instance.Get<PlayerGameData>("gamedata/", query, callback);
            }
        }

        public class MailBoxApi
        {
            public MailBoxApi()
            {
            }

            /// <summary>
            /// Mailbox paths sit under player/, so they act on the current player's mailbox without
            /// a user id.
            /// </summary>
            public static void GetAllMessages(Action<Result<List<MailPreview>>> callback)
            {
                MobileServices.Instance.Get<List<MailPreview>>("player/mailbox/", callback);
            }

            public static void TryClaimReward(RewardData reward, Action<Result<RewardData>> callback)
            {
                MobileServices.Instance.Post<RewardData, RewardData>("player/mailbox/reward/claim/", reward, callback);
            }

            public static void GetCupResult(string mailId, Action<Result<CupResultData>> callback)
            {
                string query = AzureHelper.QueryBuilder("mailId", mailId);
                MobileServices.Instance.Get<CupResultData>("player/mailbox/cupresult/", query, callback);
            }

            /// <summary>
            /// GetServerMessage and GetChallenge send the same path and key and differ only in the
            /// reply type they expect.
            /// </summary>
            public static void GetServerMessage(string mailId, Action<Result<MessageData>> callback)
            {
                string query = AzureHelper.QueryBuilder("mailId", mailId);
                MobileServices.Instance.Get<MessageData>("player/mailbox/", query, callback);
            }

            public static void GetChallenge(string mailId, Action<Result<ChallengeData>> callback)
            {
                string query = AzureHelper.QueryBuilder("mailId", mailId);
                MobileServices.Instance.Get<ChallengeData>("player/mailbox/", query, callback);
            }

            /// <summary>
            /// The bet becomes an unclaimed coin reward attached to the challenge; CurrentPlayer is
            /// the sender, so Initialize must have run first.
            /// </summary>
            public static void SendChallenge(Player receiver, int betAmount, ChallengeObjective challengeObjective, MapHighscore mapHighscore, Action<Result<ChallengeData>> callback)
            {
                RewardData rewardData = new RewardData()
                {
                    Coins = betAmount,
                    Claimed = false
                };
                ChallengeData challengeData = new ChallengeData()
                {
                    Sender = RaceCentralClient.CurrentPlayer,
                    Receiver = receiver,
                    RewardData = rewardData,
                    ChallengeObjective = challengeObjective,
                    MapHighscore = mapHighscore
                };
                MobileServices.Instance.Post<ChallengeData, ChallengeData>("player/mailbox/challenge/", challengeData, callback);
            }

            /// <summary>
            /// Posts the challenge back to the accept path and gets the server's updated copy.
            /// </summary>
            public static void AcceptChallenge(ChallengeData challengeData, Action<Result<ChallengeData>> callback)
            {
                MobileServices.Instance.Post<ChallengeData, ChallengeData>("player/mailbox/challenge/accept/", challengeData, callback);
            }

            /// <summary>
            /// Hub notification that a cup ended; it only logs and raises OnCupEndedEvent.
            /// </summary>
            public static void SignalRCupEnded()
            {
                Debug.Log("Cup has ended!");
                if (RaceCentralClient.OnCupEndedEvent != null)
                {
                    RaceCentralClient.OnCupEndedEvent();
                }
            }

            public static void SignalRMessageReceived()
            {
            }
        }

        public class ClanApi
        {
            public ClanApi()
            {
            }

            /// <summary>
            /// Lists clans with no query.
            /// </summary>
            public static void GetAll(Action<Result<List<ClanData>>> callback)
            {
                MobileServices.Instance.Get<List<ClanData>>("clan/", callback);
            }

            /// <summary>
            /// Creates a clan from name and description only.
            /// </summary>
            public static void CreateClan(string name, string description, Action<Result<ClanData>> callback)
            {
                ClanData clanData = new ClanData()
                {
                    Name = name,
                    Description = description
                };
                MobileServices.Instance.Post<ClanData, ClanData>("clan/", clanData, callback);
            }

            /// <summary>
            /// Join and Leave post a ClanData that carries only the clan id.
            /// </summary>
            public static void Join(string clanId, Action<Result<ClanData>> callback)
            {
                ClanData clanData = new ClanData()
                {
                    Id = clanId
                };
                MobileServices.Instance.Post<ClanData, ClanData>("clan/join/", clanData, callback);
            }

            public static void Leave(string clanId, Action<Result<ClanData>> callback)
            {
                ClanData clanData = new ClanData()
                {
                    Id = clanId
                };
                MobileServices.Instance.Post<ClanData, ClanData>("clan/leave/", clanData, callback);
            }
        }

        /// <summary>
        /// Receives the new hub connection state.
        /// </summary>
        public delegate void ConnectionStateEventHandler(ConnectionStates state);

        public delegate void CupEndedEventHandler();

        /// <summary>
        /// Receives the player that has just become CurrentPlayer.
        /// </summary>
        public delegate void PlayerUpdateEventHandler(Player value);
    }
}
