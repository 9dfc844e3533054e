/*
 * Shows a connecting message on start; when the mobile services connection fails it clears that
 * text and shows an error whose action, like the Retry button, restarts the session. Listeners are
 * added in OnEnable and removed in OnDisable, so a disabled menu no longer reacts to either.
 */
using UnityEngine;
using UnityEngine.UI;

using RaceCentral.Azure;

using Bellaria.Azure;


public class StartMenu : MonoBehaviour
{

    public Button RetryButton;

    public Text LoadingText;
    private bool connecting;
    private float timer;

    private void OnEnable()
    {
        RetryButton.onClick.AddListener(On_RetryButtonClick);
        MobileServices.OnFailedConnection += On_FailedLoginEvent;
    }

    private void OnDisable()
    {
        RetryButton.onClick.RemoveListener(On_RetryButtonClick);
        MobileServices.OnFailedConnection -= On_FailedLoginEvent;
    }

    void Start()
    {
        MenuSoundManager.instance.PlayCurtainFX();
        LoadingText.text = "Connecting...";
    }

    private void On_RetryButtonClick()
    {
        RaceCentralClient.UtilApi.RestartSession();
    }

    private void On_FailedLoginEvent(string message)
    {
        LoadingText.text = string.Empty;
        ErrorManager.ShowUserError(message, "Error", On_RetryButtonClick);
    }
}
