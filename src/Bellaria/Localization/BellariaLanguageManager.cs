/*
 * Keeps the chosen language code in PlayerPrefs under CURRENT_LANGUAGE and passes it on to
 * SmartLocalization's LanguageManager singleton. Start applies the stored code once per run, first
 * writing "en" when nothing is stored. ChangeLanguage stores the code and then applies it.
 * GetTranslation looks a key up in whatever language the manager currently has loaded.
 */
using RaceCentral.Azure.Models;

using UnityEngine;

using SmartLocalization;

namespace Bellaria.Localization
{
    /// <summary>
	/// Custom language manager that stores the selected language
	/// and forwards it to SmartLocalization.
	/// </summary>
    public class BellariaLanguageManager : MonoBehaviour
    {
        /// <summary>
        /// Static, so only the first instance whose Start runs applies the stored language; later
        /// instances, in this or any later scene, do nothing.
        /// </summary>
        private static bool initialized = false;

        public static string[] AvailableLanguages = new string[]{
            "en",   // English
			 "fi"    // Finnish
		};

        public static string CurrentLanguage
        {
            get
            {
                // Reads with a default of "en", so it reports "en" even before Start has written
                // the key.
                return PlayerPrefs.GetString("CURRENT_LANGUAGE", "en");
            }
        }
        void Start()
        {
            if (!initialized)
            {
                LanguageManager languageManager = LanguageManager.Instance;
                initialized = true;

                string language = GetLanguageString();
                if (string.IsNullOrEmpty(language))
                {
                    language = "en";
                    SetLanguageString(language);
                }
                languageManager.ChangeLanguage(language);
            }
        }

        /// <summary>
        /// Switch the game language.
        /// </summary>
        /// <param name="language">Language.</param>
        public static void ChangeLanguage(string language)
        {
            SetLanguageString(language);
            LanguageManager.Instance.ChangeLanguage(language);
        }

        private static string GetLanguageString()
        {
            string language = string.Empty;

            language = PlayerPrefs.GetString("CURRENT_LANGUAGE");

            return language;
        }

        private static void SetLanguageString(string language)
        {
            PlayerPrefs.SetString("CURRENT_LANGUAGE", language);
        }

        // Use this function as needed in the code.
        public static string GetTranslation(string key)
        {
            string translation = string.Empty;

            translation = LanguageManager.Instance.GetTextValue(key);

            return translation;
        }
    }
}
