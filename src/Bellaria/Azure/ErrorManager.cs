using System;
using RaceCentral;
using RaceCentral.Azure;
using RaceCentral.UI;

namespace Bellaria.Azure
{
    public static class ErrorManager
    {
        /// <summary>
        /// Shows the message in a notification; callback runs when the player dismisses it.
        /// </summary>
        public static void ShowUserError(string message, string title = null, Action callback = null)
        {
            PopupManager.instance.Setup(callback, Enums.PopupTypes.Notification, message, title);
            PopupManager.instance.OpenPopup(true);
        }

        /// <summary>
        /// Reports the exception to the server's error log.
        /// </summary>
        public static void SendError(Exception ex)
        {
            RaceCentralClient.UtilApi.SendError(ex.Message, ex.StackTrace);
        }
    }
}
