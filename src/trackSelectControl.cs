/*
 * Lazily found singleton that, when a 2D collider enters its trigger, tells the main menu's
 * UIManager to select the track named after that collider. The UIManager is looked up on the
 * MainMenuGUI object at Start, and again on a trigger if the reference is still missing.
 */
using UnityEngine;
using UnityEngine.UI;
using RaceCentral;

public class trackSelectControl : MonoBehaviour {

    private const float DEFAULT_SCALE = 0.7f;
	private const float SELECT_SCALE = 1f;

    private static trackSelectControl _instance;

    private UIManager UM;
    public RectTransform[] SelectableObjects;
    private RectTransform[] OnlineTracks;

    public static trackSelectControl instance
    {
        get
        {
            if (_instance == null)
                _instance = GameObject.FindObjectOfType<trackSelectControl>();

            return _instance;
        }
    }

    void Start()
    {
        UM = GameObject.Find("MainMenuGUI").GetComponent<UIManager>();
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        if(UM != null)
        {
			UM.SelectTrack(coll.name);
		}
        else
        {
            UM = GameObject.Find("MainMenuGUI").GetComponent<UIManager>();
			UM.SelectTrack(coll.name);
        }
	}

    public void setOnlineTracks(RectTransform[] paramTracks)
    {
        OnlineTracks = paramTracks;
    }



}
