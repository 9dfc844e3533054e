/*
 * Prepares the game's front end. Awake loads InitScene first if initialization hasn't happened,
 * and Start spawns a GameManager prefab when none exists. The UI is then set up at once if the
 * client is already connected; otherwise mobile services initialization starts and the code waits
 * for LoginManager.LoginEvent. The handler is subscribed only while the component is enabled. A
 * non-null login result leads to the same SetupUI path, and a null one shows a tap-to-continue
 * failure message.
 */
using RaceCentral.Azure;
using RaceCentral.Azure.Models;
using UnityEngine;

public class StartManager : MonoBehaviour
{
    GameObject GM;
    public bool debug = false;

    void Awake()
    {
        if (!InitScene.Initialized) GameManager.LoadScene("InitScene", true);
    }

    void OnEnable()
    {
        LoginManager.LoginEvent += LoginEventHandler;
    }

    void OnDisable()
    {
        LoginManager.LoginEvent -= LoginEventHandler;
    }

    // Use this for initialization
    void Start ()
    {
        // The lookup is by name, so the spawned copy is renamed from Unity's "(Clone)" name to
        // "GameManager" and later visits find it.
        if (GameObject.Find("GameManager") == null)
        {
            GM = Resources.Load("GameManager") as GameObject;
            GM = Instantiate(GM);
            GM.name = "GameManager";
        }

        if (RaceCentralClient.IsConnected)
        {
            SetupUI();
        }
        else
        {
            Bellaria.Azure.MobileServices.Instance.TryInitialization();
        }
	}

    void LoginEventHandler(LoginPlayerResult result)
    {
        if (result != null)
        {
            SetupUI();
        }
        else
        {
            UIManager.instance.setTabToContinue("Failed to connect! \n - Tap to Continue -", true);
            PanelSliderButtonHandler.instance.SetButtons();
        }
    }

    /// <summary>
    /// Marks the player logged in and shows the current currencies, then requests track, cup and
    /// news data and checks class levels.
    /// </summary>
    void SetupUI()
    {
        GameManager.instance.setLogIn(true);
        UIManager.instance.TopBarMenuUI.UpdateUserCurrencies(RaceCentralClient.CurrentPlayer);
        UIManager.instance.setTabToContinue("Loading...", false);

        GameManagerBackendHandler.instance.GetTrackCupAndSingleraceInfos();
        CupBackendHandler.instance.GetCupTracksStart();
        GameManagerBackendHandler.instance.GetNewsPreviews();
        PlayerProgression.CheckClassLevels();
    }

    public bool isDebug()
    {
        return this.debug;
    }
}
