using System.Collections.Generic;
using RaceCentral.UI;
using UnityEngine;

/// <summary>
/// Listens for level-ups and fills the level-up dialog; in the menu the dialog opens at once, in
/// a race the result screen shows it when LeveledUp is set.
/// </summary>
public class ProgressionHandler : MonoBehaviour
{
    private static ProgressionHandler _instance;

    public static ProgressionHandler instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ProgressionHandler>();
            }
            return _instance;
        }
    }

    public static bool LeveledUp;

    public LevelUpScreenUI LevelUpScreen;

    void OnEnable()
    {
        PlayerProgression.LevelUpEvent += OnLevelUp;
    }

    void OnDisable()
    {
        PlayerProgression.LevelUpEvent -= OnLevelUp;
    }

    void OnLevelUp(List<LevelReward> rewards)
    {
        LevelUpScreen.SetLevelUpData(rewards);
        LeveledUp = true;
        if (UIDialogManager.instance != null && !UIDialogManager.instance.LevelUpDialog.activeSelf)
        {
            UIDialogManager.instance.ToggleLevelUp();
        }
    }

    public void CloseDialog()
    {
        if (UIDialogManager.instance != null)
        {
            UIDialogManager.instance.ToggleLevelUp();
        }
        else
        {
            LeveledUp = false;
            InGameUIManager.instance.HighscoreDialog.ContinueToScoreBoards();
        }
    }
}
