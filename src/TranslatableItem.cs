using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

[RequireComponent(typeof(Text))]
public class TranslatableItem : MonoBehaviour
{
    public string Key;
    public bool UpperCase;

    private Text textItem;
    private LanguageManager languageManager;

    void Start()
    {
        textItem = GetComponent<Text>();

        // Labels are filled in with the loaded language at Start and again when it changes.
        languageManager = LanguageManager.Instance;
        if (languageManager != null)
        {
            languageManager.OnChangeLanguage += OnChangeLanguage;
            OnChangeLanguage(languageManager);
        }
    }

    void OnDestroy()
    {
        // HasInstance is checked so that shutdown does not create a new manager just to
        // unsubscribe.
        if (LanguageManager.HasInstance)
        {
            LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
        }
    }

    void OnChangeLanguage(LanguageManager thisLanguageManager)
    {
        string text = thisLanguageManager.GetTextValue(Key);
        // GetTextValue may return null for an unknown key; the label then gets null either way.
        textItem.text = (UpperCase ? text?.ToUpper() : text);
    }
}
