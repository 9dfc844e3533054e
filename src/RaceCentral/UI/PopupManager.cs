using System;
using System.Collections.Generic;
using UnityEngine;

namespace RaceCentral.UI
{
    /// <summary>
    /// Opens one popup view at a time, of the asked type, and runs its action when the player
    /// confirms. A scene may add views of its own types to Popups.
    /// </summary>
    public class PopupManager : MonoBehaviour
    {
        private static PopupManager _instance;

        public static PopupManager instance
        {
            get
            {
                if (_instance == null)
                    _instance = FindObjectOfType<PopupManager>();
                return _instance;
            }
        }

        public List<Popup> Popups;

        private Popup current;
        private Action confirmAction;

        public static void ShowNotification(string title, string message, Action onClose)
        {
            instance.Setup(onClose, Enums.PopupTypes.Notification, message, title);
            instance.OpenPopup(true);
        }

        /// <summary>
        /// Picks the view of that type, the latest added when there are more; a popup already open
        /// is closed first.
        /// </summary>
        public void Setup(Action confirm, Enums.PopupTypes type, string text, string title)
        {
            OpenPopup(false);
            current = null;
            for (int i = 0; i < Popups.Count; i++)
            {
                if (Popups[i] != null && Popups[i].Type == type)
                    current = Popups[i];
            }
            confirmAction = confirm;
            current.SetInformation(title, text);
        }

        public void OpenPopup(bool open)
        {
            if (current != null)
                current.gameObject.SetActive(open);
        }

        /// <summary>
        /// The OK / Yes button: closes the popup, then runs the action it was set up with.
        /// </summary>
        public void Confirm()
        {
            Action action = confirmAction;
            confirmAction = null;
            OpenPopup(false);
            if (action != null)
                action();
        }

        /// <summary>
        /// The No / close button.
        /// </summary>
        public void Cancel()
        {
            confirmAction = null;
            OpenPopup(false);
        }
    }
}
