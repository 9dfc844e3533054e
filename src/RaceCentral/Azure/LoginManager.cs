/*
 * Connects the mobile-service sign-in to the game's player login. While enabled, it listens for
 * MobileServices logins, then posts to player/login/. On a successful reply it sets up the client
 * and progression, notifies LoginEvent listeners and saves player data. Failures show a
 * connection-error notification whose callback restarts the session.
 */
using Bellaria.Azure;
using RaceCentral.Azure.Models;
using RaceCentral.UI;
using System;
using UnityEngine;

namespace RaceCentral.Azure
{
    public class LoginManager : MonoBehaviour
    {
        public delegate void LoginEventHandler(LoginPlayerResult value);

        public static event LoginEventHandler LoginEvent;

        private static LoginManager _instance;

        /// <summary>
        /// Searches the loaded scenes on first use and caches the result; it is null if no
        /// LoginManager exists.
        /// </summary>
        public static LoginManager instance
        {
            get
            {
                if (_instance == null)
                    _instance = GameObject.FindObjectOfType<LoginManager>();

                return _instance;
            }
        }

        /// <summary>
        /// Subscribes only while enabled, so a disabled manager ignores service logins.
        /// </summary>
        private void OnEnable()
        {
            MobileServices.Instance.OnLogin += OnLoginEventHandler;
        }

        private void OnDisable()
        {
            MobileServices.Instance.OnLogin -= OnLoginEventHandler;
        }

        private void OnLoginEventHandler(Bellaria.Azure.MobileServiceUser user)
        {
            // A null user from the service counts as a failed login and is thrown as an exception
            // rather than reported to listeners.
            if (user != null)
                TryLoginPlayer();
            else
                throw new Exception("Fail login!");
        }

        public void TryLoginPlayer()
        {
            // Starts the server-side player login; the reply arrives in OnLoginPlayer.
            MobileServices.Instance.Post<LoginPlayerResult>("player/login/", OnLoginPlayer);
        }

        /// <summary>
        /// A null result shows the failure popup too. On success the order matters: the
        /// client and progression are set up before listeners run and before the data is saved.
        /// </summary>
        protected void OnLoginPlayer(Bellaria.Azure.Result<LoginPlayerResult> result)
        {
            if (result != null)
            {
                if (result.Success == true)
                {
                    Debug.Log("Got player profile!");
                    RaceCentralClient.Initialize(result.Data.Player);
                    PlayerProgression.Init(result.Data.LevelCaps);

                    if (LoginManager.LoginEvent != null)
                        LoginManager.LoginEvent.Invoke(result.Data);

                    System.DataUtils.SavePlayerData();
                }
                else
                {
                    Debug.LogError(result.Error.Message);
                    PopupManager.ShowNotification("Connection error", "Login failed, try again", OnLoginFailed);

                    // Listeners get null when the reply reports failure, but no event is raised
                    // when the result itself is null.
                    if (LoginManager.LoginEvent != null)
                        LoginManager.LoginEvent.Invoke(null);
                }
            }
            else
            {
                Debug.LogError("FATAL ERROR! no login result");
                PopupManager.ShowNotification("Connection error", "Login failed, try again", OnLoginFailed);
            }
        }

        /// <summary>
        /// Passed as the notification callback; restarts the session through
        /// RaceCentralClient.UtilApi.
        /// </summary>
        protected void OnLoginFailed()
        {
            RaceCentralClient.UtilApi.RestartSession();
        }
    }
}
