/*
 * Talks to the game server over HTTP. TryInitialization posts a device id to "/login/device"; a
 * successful answer stores the authentication token and raises OnLogin, and a failure raises
 * OnFailedConnection. The Get and Post overloads all pass through Call, which prefixes "/api/" and
 * turns the answer into a Result of the requested type. Call then goes through Send, which adds
 * the headers and records whether any response came back. The token is static and shared, so calls
 * made before sign-in go out without the auth header.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Bellaria.Serialization;
using BestHTTP;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Bellaria.Azure
{
    /// <summary>
    /// REST client of the game's server: device sign-in, then api calls carrying the app key and
    /// the user's token. Answers arrive on the main thread.
    /// </summary>
    public class MobileServices : MonoBehaviour
    {
        /// <summary>
        /// Sent as the X-ZUMO-APPLICATION header on every request, whether signed in or not.
        /// </summary>
        public const string ApplicationKey = "game-app-key";

        private const string DEVICE_ID = "DEVICE_ID";

        /// <summary>
        /// Looked up next to the game's assembly, not in the working directory.
        /// </summary>
        private const string SETTINGS_FILE = "ServerSettings.json";

        private static MobileServices _instance;

        public static MobileServices Instance
        {
            get
            {
                // While no MobileServices object is found, the lookup repeats on each access and
                // returns null.
                if (_instance == null)
                    _instance = FindObjectOfType<MobileServices>();
                return _instance;
            }
        }

        public event Action<MobileServiceUser> OnLogin;

        /// <summary>
        /// Static, unlike OnLogin, so subscribers need no instance.
        /// </summary>
        public static event Action<string> OnFailedConnection;

        /// <summary>
        /// Null until a sign-in succeeds; Send adds the auth header only once it is set.
        /// </summary>
        public static string AuthenticationToken { get; private set; }

        /// <summary>
        /// True after an answer from the server, false after a request that got none.
        /// </summary>
        public static bool IsInternetConnection { get; private set; }

        /// <summary>
        /// The environment variable GAME_SERVER_ADDRESS, else the setting shipped with the game.
        /// </summary>
        public static string CurrentServerAddress
        {
            get
            {
                // Read on every access, so each request re-reads the environment and, when that is
                // empty, the settings file.
                string address = Environment.GetEnvironmentVariable("GAME_SERVER_ADDRESS");
                if (string.IsNullOrEmpty(address))
                {
                    string file = Path.Combine(Path.GetDirectoryName(typeof(MobileServices).Assembly.Location), SETTINGS_FILE);
                    address = (string)JObject.Parse(File.ReadAllText(file))["ServerAddress"];
                }
                // A trailing slash is dropped, so "server/" plus "/api/" becomes "server/api/" and
                // not "server//api/".
                return address.TrimEnd('/');
            }
        }

        /// <summary>
        /// Signs the device in; OnLogin follows on success, OnFailedConnection otherwise.
        /// </summary>
        public void TryInitialization()
        {
            // The id is generated once and kept in PlayerPrefs, so later sign-ins reuse it.
            string deviceId = PlayerPrefs.GetString(DEVICE_ID);
            if (string.IsNullOrEmpty(deviceId))
            {
                deviceId = Utilities.GenerateId();
                PlayerPrefs.SetString(DEVICE_ID, deviceId);
            }
            Dictionary<string, string> body = new Dictionary<string, string>() { { "deviceId", deviceId } };
            Send(CurrentServerAddress + "/login/device", HTTPMethods.Post, JSON.SerializeObject(body), OnSignIn);
        }

        private void OnSignIn(HTTPRequest request, HTTPResponse response)
        {
            // A null response means the server could not be reached; a failed status passes the
            // server's body text on as the error.
            string error = null;
            if (response == null)
                error = "Could not connect to the server!";
            else if (!response.IsSuccess)
                error = response.DataAsText;

            if (error != null)
            {
                if (OnFailedConnection != null)
                    OnFailedConnection(error);
                return;
            }
            // The answer must carry authenticationToken and user; the token is stored before
            // OnLogin runs.
            JObject answer = JObject.Parse(response.DataAsText);
            AuthenticationToken = (string)answer["authenticationToken"];
            MobileServiceUser user = answer["user"].ToObject<MobileServiceUser>();
            if (OnLogin != null)
                OnLogin(user);
        }

        public void Get<T>(string api, Action<Result<T>> callback)
        {
            Get<T>(api, string.Empty, callback);
        }

        public void Get<T>(string api, string query, Action<Result<T>> callback)
        {
            // The query is appended directly to the api name, with no separator added.
            Call<T>(api + query, HTTPMethods.Get, null, callback);
        }

        /// <summary>
        /// Fire and forget: nobody hears the answer.
        /// </summary>
        public void Post<T>(string api, T body)
        {
            // The null callback makes Call drop the answer.
            Call<object>(api, HTTPMethods.Post, JSON.SerializeObject(body), null);
        }

        public void Post<T>(string api, Action<Result<T>> callback)
        {
            Call<T>(api, HTTPMethods.Post, null, callback);
        }

        public void Post<TIn, TOut>(string api, TIn body, Action<Result<TOut>> callback)
        {
            Call<TOut>(api, HTTPMethods.Post, JSON.SerializeObject(body), callback);
        }

        private void Call<T>(string route, HTTPMethods method, string body, Action<Result<T>> callback)
        {
            Send(CurrentServerAddress + "/api/" + route, method, body, delegate (HTTPRequest request, HTTPResponse response)
            {
                // The response, even a null one, goes to the deserializer; only the callback is
                // optional.
                if (callback != null)
                    callback(JSON.DeserializeHttpResponse<T>(response));
            });
        }

        private void Send(string url, HTTPMethods method, string body, OnRequestFinishedDelegate finished)
        {
            HTTPRequest request = new HTTPRequest(new Uri(url), method, delegate (HTTPRequest req, HTTPResponse response)
            {
                // Set before finished runs, so the handlers already see the new state.
                IsInternetConnection = response != null;
                finished(req, response);
            });
            request.AddHeader("X-ZUMO-APPLICATION", ApplicationKey);
            if (AuthenticationToken != null)
                request.AddHeader("X-ZUMO-AUTH", AuthenticationToken);
            // Only requests with a body get a Content-Type, and the body is sent as UTF-8 bytes.
            if (body != null)
            {
                request.AddHeader("Content-Type", "application/json");
                request.RawData = Encoding.UTF8.GetBytes(body);
            }
            request.Send();
        }
    }
}
