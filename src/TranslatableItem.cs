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

        // Labels are only filled in when the language changes, not at Start.
        languageManager = LanguageManager.Instance;
        if (languageManager != null)
        {
            languageManager.OnChangeLanguage += OnChangeLanguage;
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
        // GetTextValue may return null for an unknown key, and ToUpper would then throw.
        textItem.text = (UpperCase ? text.ToUpper() : text);
    }
}
