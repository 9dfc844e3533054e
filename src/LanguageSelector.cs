/*
 * Lets the player step through the available languages with previous and next buttons, showing a
 * flag and switching the active language. Start finds the current language's position, and each
 * click moves it with wraparound before ChangeLanguage applies it. FlagSprites and LanguageStrings
 * are read at the same position as the available-language list.
 */
using Bellaria.Localization;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LanguageSelector : MonoBehaviour
{
	public Button PreviousButton = null;

	public Button NextButton = null;

	public Sprite[] FlagSprites = null;

	public string[] LanguageStrings = null;

	public Image CurrentFlag = null;

	private List<string> languages;

	int index = 0;

	private void Awake()
	{
		PreviousButton.onClick.AddListener(() =>
		{
			OnPreviousLanguageClick();
		});

		NextButton.onClick.AddListener(() =>
		{
			OnNextLanguageClick();
		});
	}

	private void OnDestroy()
	{
		NextButton.onClick.RemoveAllListeners();
		PreviousButton.onClick.RemoveAllListeners();
	}

	private void Start()
	{
		languages = new List<string>(BellariaLanguageManager.AvailableLanguages);
		index = languages.IndexOf(BellariaLanguageManager.CurrentLanguage);
		CurrentFlag.sprite = FlagSprites[index];
	}

	private void OnNextLanguageClick()
	{
		index++;

		// Wraps past the end: with three languages, index 2 becomes 0.
		if (index >= languages.Count)
		{
			index = 0;
		}

		ChangeLanguage(index);
	}

	private void OnPreviousLanguageClick()
	{
		index--;

		// Wraps before the start: with three languages, index 0 becomes 2.
		if (index < 0)
		{
			index = languages.Count - 1;
		}

		ChangeLanguage(index);
	}

	private void ChangeLanguage(int value)
	{
		CurrentFlag.sprite = FlagSprites[value];
		BellariaLanguageManager.ChangeLanguage(LanguageStrings[value]);
	}
}
