using System;
using UnityEngine;
using UnityEngine.UI;

namespace RaceCentral.UI
{
    /// <summary>
    /// This class represents a popup in the game.
    /// </summary>
    public class Popup : MonoBehaviour
    {
        /// <summary>
        /// The type of the popup.
        /// </summary>
        public Enums.PopupTypes Type;

        /// <summary>
        /// The body text of the popup.
        /// </summary>
        public Text TextField;
        /// <summary>
        /// The header text of the popup.
        /// </summary>
        public Text HeaderText;
        
        /// <summary>
        /// Sets the popup information.
        /// </summary>
        /// <param name="paramHeaderText">The header text</param>
        /// <param name="text">The body text</param>
        public void SetInformation(string paramHeaderText, string text)
        {
            // Cup popups are left unchanged here, so both texts are ignored for those types.
            switch (Type)
            {
                case Enums.PopupTypes.CupPreview:
                    break;
                case Enums.PopupTypes.CupResult:
                    break;
                default:
                    // A null argument keeps the existing text, and the header is optional while
                    // TextField must be assigned.
                    if (paramHeaderText != null && HeaderText != null)
                    {
                        HeaderText.text = paramHeaderText;
                    }
                    if (text != null)
                    {
                        TextField.text = text;
                    }

                    break;
            }
        }
    }

}
