// Stands in for SmartLocalization's LanguageManager: key/value text tables per language, read from the plain text
// files shipped next to the game's assembly (Resources/Localization/<code>.txt, one key=value a line).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace SmartLocalization
{
    public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

    public class LanguageManager : MonoBehaviour
    {
        static LanguageManager instance;

        Dictionary<string, string> texts = new Dictionary<string, string>();

        public event ChangeLanguageEventHandler OnChangeLanguage;

        /// <summary>Created on first use and kept across scene loads; no language is loaded until ChangeLanguage.</summary>
        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                {
                    var manager = new GameObject("LanguageManager");
                    DontDestroyOnLoad(manager);
                    instance = manager.AddComponent<LanguageManager>();
                }
                return instance;
            }
        }

        public static bool HasInstance
        {
            get { return instance != null; }
        }

        /// <summary>The folder the language files are read from.</summary>
        static string Folder
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources", "Localization"); }
        }

        /// <summary>Loads the language's table and raises OnChangeLanguage; an unknown language changes nothing.</summary>
        public void ChangeLanguage(string languageCode)
        {
            string file = Path.Combine(Folder, languageCode + ".txt");
            if (!File.Exists(file))
            {
                Debug.LogError("LanguageManager: no language " + languageCode);
                return;
            }
            var table = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines(file))
            {
                int at = line.IndexOf('=');
                if (at > 0)
                    table[line.Substring(0, at).Trim()] = line.Substring(at + 1).Trim();
            }
            texts = table;
            if (OnChangeLanguage != null)
                OnChangeLanguage(this);
        }

        /// <summary>null for a key the loaded language lacks.</summary>
        public string GetTextValue(string key)
        {
            string text;
            return texts.TryGetValue(key, out text) ? text : null;
        }
    }
}
