/*
 * Wraps the Facebook Unity SDK as a scene singleton whose state is static. Initialize and Login
 * pass SDK callbacks owned by the instance, and once logged in PrepareData requests the user's
 * profile and up to 100 friends through the Graph API. Both replies land in
 * FacebookProfilesCallback, which fills Player or Friends through PopulateUser. Each picture URL
 * starts the FetchPicture coroutine, which turns the download into a texture and a sprite on the
 * GlobalUser. Static events tell listeners about login, logout, login failure, profile data and
 * the player's picture, while AddGlobalUser tracks other users' pictures in Randoms, capped at 100
 * entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Bellaria.AnalyticsSystem;

namespace Bellaria.Facebook
{
    public class FacebookUtil : MonoBehaviour
    {
        #region Delegates & Events

        public delegate void UserInfoReadyEventHandler(User user);
        public static event UserInfoReadyEventHandler OnUserInfoReady;

        public delegate void LoginEventHandler(string facebookId);
        public static event LoginEventHandler OnLogin;

        public delegate void LogoutEventHandler();
        public static event LogoutEventHandler OnLogout;

        public delegate void LoginFailEventHandler(string message);
        public static event LoginFailEventHandler OnLoginFail;

        public delegate void PictureFetchEventHandler(Sprite pictureSprite);
        public static event PictureFetchEventHandler OnPictureReady;

        public delegate void FriendsReadyEventHandler();
        public static event FriendsReadyEventHandler OnFriendsReady;

        #endregion

        #region Constants

        /// <summary>
        /// Read permissions requested at login; the email permission backs the email field asked
        /// for in MY_FIELDS.
        /// </summary>
        private static readonly string[] PERMISSIONS = new string[] {
                "public_profile",
                "user_friends",
                "email"
            };

        public const string FACEBOOK_AVATAR_ID = "FACEBOOK";
        /// <summary>
        /// Graph field lists. Both request an 80x80 picture, which matches the size 80 that
        /// PopulateUser passes to FetchPicture.
        /// </summary>
        private const string MY_FIELDS = "id,first_name,last_name,gender,birthday,email,picture.width(80).height(80)";
        private const string FRIEND_FIELDS = "installed,id,first_name,last_name,picture.width(80).height(80)";

        // player prefs
        private const string DISCONNECTED = "DISCONNECTED";
        /// <summary>
        /// String values stored under the DISCONNECTED PlayerPrefs key.
        /// </summary>
        private const string TRUE = "TRUE";
        private const string FALSE = "FALSE";

        #endregion

        #region Fields

        private static FacebookUtil _instance = null;

        private static List<User> _friends = new List<User>();
        /// <summary>
        /// Other users registered by AddGlobalUser, trimmed so only the newest 100 remain.
        /// </summary>
        private static List<GlobalUser> _randoms = new List<GlobalUser>();

        private static bool _connected = false;

        #endregion

        #region Properties

        /// <summary>
        /// Searches the loaded scenes on first use and caches the result; it stays null if no such
        /// component exists. Initialize and Login need one present because they hand its callbacks
        /// to the SDK.
        /// </summary>
        public static FacebookUtil instance
        {
            get
            {
                if (_instance == null)
                    _instance = GameObject.FindObjectOfType<FacebookUtil>();

                return _instance;
            }
        }

        /// <summary>
        /// Persists across sessions in PlayerPrefs. A missing key reads as FALSE, so this is false
        /// until Logout sets it true, and only this class can write it.
        /// </summary>
        public static bool DisconnectedBefore
        {
            get
            {
                bool value = false;

                if (PlayerPrefs.GetString(DISCONNECTED, FALSE) == TRUE)
                    value = true;
                else
                    value = false;

                return value;
            }

            private set
            {
                if (value == true)
                    PlayerPrefs.SetString(DISCONNECTED, TRUE);
                else
                    PlayerPrefs.SetString(DISCONNECTED, FALSE);
            }
        }

        /// <summary>
        /// Set to a new User by FacebookProfilesCallback when the /me reply arrives, and cleared by
        /// Logout.
        /// </summary>
        public static User Player
        {
            get;
            private set;
        }

        public static List<User> Friends
        {
            get
            {
                return _friends;
            }
            private set
            {
                _friends = value;
            }
        }

        public static List<GlobalUser> Randoms
        {
            get
            {
                return _randoms;
            }
            private set
            {
                _randoms = value;
            }
        }

        /// <summary>
        /// True only once FetchPicture has built the player's sprite.
        /// </summary>
        public static bool PlayerProfilePictureReady
        {
            get
            {
                bool result = false;

                if (Player != null && Player.SpritePicture != null)
                {
                    result = true;
                }

                return result;
            }
        }

        public static bool Connected
        {
            get
            {
                return _connected;
            }

            private set
            {
                _connected = value;
            }
        }

        /// <summary>
        /// Reads the SDK directly, so it reflects FB.Init completion rather than any field in this
        /// class.
        /// </summary>
        public static bool Initialized
        {
            get
            {
                return FB.IsInitialized;
            }
            
        }

        public static string FacebookId
        {
            get;
            private set;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Joins the friends' Facebook ids through Utilities.GetCommaSeparatedFromList, putting the
        /// player's own id first when includeSelf is set. Returns an empty string when the SDK is
        /// not initialized or the friend list is empty, even if includeSelf is true. Example:
        /// friends 11 and 22 with includeSelf build the list [FacebookId, 11, 22] before joining.
        /// </summary>
        public static string GetFriendIdsCommaSeparated(bool includeSelf = false)
        {
            string returnValue;

            if (FB.IsInitialized)
            {
                if (Friends != null && Friends.Count > 0)
                {
                    List<string> idList = new List<string>();

                    if (includeSelf)
                    {
                        idList.Add(FacebookId);
                    }

                    foreach (var friend in Friends)
                    {
                        idList.Add(friend.FBId);
                    }
                    returnValue = Utilities.GetCommaSeparatedFromList(idList.ToArray());
                }
                else
                {
                    returnValue = string.Empty;
                }
            }
            else
            {
                returnValue = string.Empty;
            }

            return returnValue;
        }

        /// <summary>
        /// Initialize this instance.
        /// </summary>
        public static void Initialize()
        {
            FB.Init(instance.InitCallback);
        }

        /// <summary>
        /// Login this instance.
        /// </summary>
        public static void Login()
        {
            // The analytics event is sent before the initialization check. If the SDK is not
            // initialized, the event still fires but no login starts and no callback or failure
            // event follows.
            if (!FB.IsLoggedIn)
            {
                CustomAnalyticEvents.SendCustomData("SocialEvent", "connect", "facebook");
                if (FB.IsInitialized)
                {
                    FB.LogInWithReadPermissions(PERMISSIONS, instance.LoginCallback);
                }
            }
            else
            {
                Debug.Log("You're already logged in!");
            }
        }

        /// <summary>
        /// Logout this instance.
        /// </summary>
        public static void Logout()
        {
            // State is cleared before OnLogout fires, so listeners see no player, no friends and
            // no randoms.
            if (FB.IsInitialized && FB.IsLoggedIn)
            {
                Connected = false;
                FB.LogOut();
                Player = null;
                Randoms.Clear();
                Friends.Clear();
                DisconnectedBefore = true;

                if (OnLogout != null)
                    OnLogout();
            }
            else
            {
                Debug.LogError("You're not logged in!");
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Keeps this object alive across scene loads, and with it the running picture coroutines
        /// and the SDK callback targets.
        /// </summary>
        private void Awake()
        {
            DontDestroyOnLoad(this.gameObject);
        }

        /// <summary>
        /// Callback for Initialize().
        /// </summary>
        void InitCallback()
        {
            // Handles a session that is already logged in after init: data loading and OnLogin run
            // without Login being called.
            if (FB.IsLoggedIn)
            {
                Connected = true;
                PrepareData();

                if (OnLogin != null)
                    OnLogin(FacebookId);

                // The profile and picture requests are asynchronous, so this fires only if a
                // sprite already exists. Otherwise FetchPicture raises OnPictureReady when the
                // player's download finishes.
                if (FacebookUtil.Player != null && FacebookUtil.Player.SpritePicture != null)
                {
                    if (OnPictureReady != null)
                    {
                        OnPictureReady(FacebookUtil.Player.SpritePicture);
                    }
                }
            }
        }

        /// <summary>
        /// Callback for Login() function.
        /// </summary>
        void LoginCallback(ILoginResult result)
        {
            if (FB.IsLoggedIn)
            {
                // Connected is set for any logged-in result, but profile loading and OnLogin also
                // require a reply with no error and a user id.
                Connected = true;
                if (string.IsNullOrEmpty(result.Error) && result.AccessToken != null && !string.IsNullOrEmpty(result.AccessToken.UserId))
                {
                    PrepareData();

                    if (OnLogin != null)
                        OnLogin(FacebookId);
                }
            }
            else
            {
                // A result that leaves the SDK logged out is reported as a failure: listeners get
                // the SDK error text, or a fixed message when there is no result.
                if (OnLoginFail != null)
                {
                    if(result != null)
                        OnLoginFail(result.Error);
                    else
                        OnLoginFail("Something went wrong when logging in to facebook...");
                }
            }
        }

        private void PrepareData()
        {
            // This must be set before the replies arrive, because PopulateUser compares each id
            // against it to tell the player apart from friends.
            FacebookId = AccessToken.CurrentAccessToken.UserId;
            FB.API("/me?fields=" + MY_FIELDS, HttpMethod.GET, FacebookProfilesCallback);
            // Both requests share one callback, which tells the replies apart by whether they
            // carry a top-level id. Friends are limited to 100 per request.
            FB.API("/me/friends?limit=100&fields=" + FRIEND_FIELDS, HttpMethod.GET, FacebookProfilesCallback);
        }

        /// <summary>
        /// Registers another user by Facebook id and starts fetching their picture at pictureSize
        /// pixels. The handler is subscribed before the fetch starts, so it receives the sprite.
        /// Adding a 101st entry drops the oldest one at index 0. PopulateGlobalUser picks the last
        /// entry with this id, which is the one just added even if the id was already tracked.
        /// </summary>
        public GlobalUser AddGlobalUser(string facebookId, int pictureSize, GlobalUser.PictureFetchEventHandler handler = null)
        {
            GlobalUser user = new GlobalUser();
            user.FBId = facebookId;

            if (handler != null)
                user.OnUserPictureReady += handler;

            Randoms.Add(user);

            if (Randoms.Count > 100)
                Randoms.RemoveAt(0);

            PopulateGlobalUser(facebookId, pictureSize);

            return user;
        }


        /// <summary>
        /// Routes both PrepareData replies: a reply with an id is the player's profile, and
        /// otherwise the data array holds friends. Replies with an error are logged and dropped,
        /// and parse exceptions are caught and logged.
        /// </summary>
        private void FacebookProfilesCallback(IGraphResult result)
        {
            if (result.Error != null && result.Error.Length > 0)
            {
                Debug.Log("Failed to get Facebook profile(s). Error: " + result.Error);
                return;
            }

            try
            {
                IDictionary<string, object> dict = result.ResultDictionary;

                string id = null;
                if (global::Facebook.Unity.Utilities.TryGetValue(dict, "id", out id))
                {
                    // Player must exist before PopulateUser runs, because PopulateUser writes into
                    // Player when the id equals FacebookId.
                    if (Player == null)
                        Player = new User();

                    PopulateUser(dict as Dictionary<string, object>);

                    if (OnUserInfoReady != null)
                        OnUserInfoReady(Player);
                }
                else
                {
                    if (Friends == null)
                        Friends = new List<User>();

                    List<object> objects = null;
                    if (global::Facebook.Unity.Utilities.TryGetValue<List<object>>(dict, "data", out objects))
                    {
                        Debug.Log("Got friends, count: " + objects.Count);
                        // Each entry is cast to a dictionary and appended to Friends by
                        // PopulateUser, which also starts that friend's picture download.
                        foreach (Dictionary<string, object> info in objects)
                        {
                            PopulateUser(info);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Failed to parse Facebook profile. Error: " + e.Message + "\nStacktrace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Takes a Graph reply for another user's profile and passes it to the dictionary overload
        /// of PopulateGlobalUser, which fetches the picture.
        /// </summary>
        private void FacebookGlobalProfileCallback(IGraphResult result)
        {
            if (result.Error != null && result.Error.Length > 0)
            {
                Debug.Log("Failed to get Facebook picture. Error: " + result.Error);
                return;
            }

            try
            {
                IDictionary<string, object> dict = result.ResultDictionary;
                PopulateGlobalUser(dict as Dictionary<string, object>);
            }
            catch (Exception e)
            {
                Debug.LogError("Failed to parse Facebook profile. Error: " + e);
            }
        }

        /// <summary>
        /// Builds the picture URL with the given width and starts FetchPicture, which creates a
        /// size-by-size texture. For example, size 120 requests width=120 and a 120x120 texture.
        /// </summary>
        private GlobalUser PopulateGlobalUser(string facebookId, int size = 80)
        {
            GlobalUser user = Randoms.Where(x => x.FBId == facebookId).LastOrDefault();
            string pictureUrl = "http://graph.facebook.com/" + facebookId + "/picture?width=" + size;
            StartCoroutine(FetchPicture(user, pictureUrl, size));

            return user;
        }

        /// <summary>
        /// Reads id and picture.data.url from a Graph profile, then fetches an 80-pixel picture for
        /// the latest tracked user with that id. If the url is missing, no fetch starts.
        /// </summary>
        private GlobalUser PopulateGlobalUser(Dictionary<string, object> data)
        {
            string fbId = (string)data["id"];

            GlobalUser user = Randoms.Where(x => x.FBId == fbId).LastOrDefault();
            Dictionary<string, object> pictureObject = data["picture"] as Dictionary<string, object>;
            Dictionary<string, object> pictureData = pictureObject["data"] as Dictionary<string, object>;

            string pictureUrl = null;
            if (global::Facebook.Unity.Utilities.TryGetValue<string>(pictureData, "url", out pictureUrl))
            {
                StartCoroutine(FetchPicture(user, pictureUrl, 80));
            }

            return user;
        }

        /// <summary>
        /// Fills Player when the id equals FacebookId; otherwise it appends a new User to Friends.
        /// Name, email, gender and birthday are set only when present, while the picture entry is
        /// read directly, and both field lists request it.
        /// </summary>
        private User PopulateUser(Dictionary<string, object> data)
        {
            string id = (string)data["id"];

            User friend = null;

            if (id == FacebookId)
                friend = Player;
            else
            {
                friend = new User();
                Friends.Add(friend);
            }

            friend.FBId = id;

            string value = null;

            // Partial properties
            if (global::Facebook.Unity.Utilities.TryGetValue<string>(data, "first_name", out value))
            {
                friend.FirstName = value;
            }
            if (global::Facebook.Unity.Utilities.TryGetValue<string>(data, "last_name", out value))
            {
                friend.LastName = value;
            }

            if (global::Facebook.Unity.Utilities.TryGetValue<string>(data, "email", out value))
            {
                friend.Email = value;
            }
            if (global::Facebook.Unity.Utilities.TryGetValue<string>(data, "gender", out value))
            {
                friend.Gender = value;
            }
            if (global::Facebook.Unity.Utilities.TryGetValue<string>(data, "birthday", out value))
            {
                friend.Birthday = value;
            }

            // Picture
            Dictionary<string, object> pictureObject = data["picture"] as Dictionary<string, object>;
            Dictionary<string, object> pictureData = pictureObject["data"] as Dictionary<string, object>;

            string pictureUrl = null;
            if (global::Facebook.Unity.Utilities.TryGetValue<string>(pictureData, "url", out pictureUrl))
            {
                StartCoroutine(FetchPicture(friend, pictureUrl, 80));
            }

            return friend;
        }

        /// <summary>
        /// Waits one frame at a time until the download completes, then fills user.Picture and
        /// builds its sprite through PictureReady. Download errors are logged, and exceptions in
        /// the block are caught, so Dispose still runs.
        /// </summary>
        private global::System.Collections.IEnumerator FetchPicture(GlobalUser user, string url, int size)
        {
            WWW fetchPicture = new WWW(url);

            while (!fetchPicture.isDone)
                yield return null;

            try
            {
                if (string.IsNullOrEmpty(fetchPicture.error))
                {
                    user.Picture = new Texture2D(size, size);
                    fetchPicture.LoadImageIntoTexture(user.Picture);
                    user.PictureReady(size);

                    // Only a picture for the logged-in account raises the static OnPictureReady;
                    // other users are notified through their own OnUserPictureReady.
                    if (FB.IsLoggedIn &&
                        ((user.FBId == AccessToken.CurrentAccessToken.UserId) &&
                        (FacebookUtil.Player.SpritePicture != null)))
                    {
                        if (OnPictureReady != null)
                        {
                            OnPictureReady(user.SpritePicture);
                        }
                    }
                }
                else
                {
                    Debug.LogError("Failed to fetch picture for " + user.FBId + ". Error: " + fetchPicture.error);
                }
            }
            catch (Exception e)
            {
                Debug.Log(e.Message + "\n" + e.StackTrace);
            }

            fetchPicture.Dispose();
        }

        #endregion
    }

    /// <summary>
    /// The player or a friend: a GlobalUser plus the profile fields that PopulateUser fills when
    /// the Graph reply includes them.
    /// </summary>
    public class User : GlobalUser
    {
        public string FirstName;
        public string LastName;
        public string Email;
        public string Gender;
        public string Birthday;
    }

    /// <summary>
    /// Holds one Facebook user's id and picture, and queues display targets requested before the
    /// picture arrives.
    /// </summary>
    public class GlobalUser
    {
        public delegate void PictureFetchEventHandler(Sprite pictureSprite);
        public event PictureFetchEventHandler OnUserPictureReady;

        public string FBId;
        public Texture2D Picture;
        public Sprite SpritePicture;

        /// <summary>
        /// Targets passed to LoadPicture before the sprite exists; PictureReady replays them and
        /// then clears the list.
        /// </summary>
        private List<object> imageCache = new List<object>();

        /// <summary>
        /// Turns Picture into a size-by-size sprite with a bottom-left pivot, named with
        /// FACEBOOK_AVATAR_ID. Picture and SpritePicture are set before the replay loop, so each
        /// queued LoadPicture call takes its ready branch and adds nothing to imageCache while the
        /// list is being enumerated. Does nothing if Picture is null.
        /// </summary>
        public void PictureReady(int size)
        {
            if(Picture != null)
            {
                SpritePicture = Sprite.Create(Picture, new Rect(0, 0, size, size), Vector2.zero);
                SpritePicture.name = FacebookUtil.FACEBOOK_AVATAR_ID;
 
                if (OnUserPictureReady != null)
                    OnUserPictureReady(SpritePicture);

                foreach(var item in imageCache)
                {
                    LoadPicture(item);
                }

                imageCache.Clear();
            }
        }

        /// <summary>
        /// When the picture is ready, returns true for a Sprite, Image or Texture2D target and sets
        /// an Image's sprite; any other type returns false. Before the picture is ready, the target
        /// is queued and false is returned.
        /// </summary>
        public bool LoadPicture(object imageObject)
        {
            if(Picture != null && SpritePicture != null)
            {
                if(imageObject is Sprite)
                {
                    imageObject = SpritePicture;
                    return true;
                }
                else if (imageObject is Image)
                {
                    (imageObject as Image).sprite = SpritePicture;
                    return true;
                }
                else if (imageObject is Texture2D)
                {
                    imageObject = Picture;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                imageCache.Add(imageObject);
                return false;
            }
        }
    }
}
