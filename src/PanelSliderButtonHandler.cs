using RaceCentral.Azure;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The menu's button panel and top bar; the online modes can be entered only once signed in.
/// </summary>
public class PanelSliderButtonHandler : MonoBehaviour
{
    private static PanelSliderButtonHandler _instance;

    public static PanelSliderButtonHandler instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<PanelSliderButtonHandler>();
            }
            return _instance;
        }
    }

    public GameObject TimeAttackObj;
    public Button[] OnlineButtons;
    public CanvasGroup MenuButtonPanelGroup;
    public CanvasGroup TopBarGroup;
    public GameObject MenuButtonPanelDimmer;
    public GameObject TopBarDimmer;

    public void SetButtons()
    {
        for (int i = 0; i < OnlineButtons.Length; i++)
        {
            OnlineButtons[i].interactable = RaceCentralClient.IsLoggedIn;
        }
    }
}
