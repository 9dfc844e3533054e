/*
 * Drives the car and track carousels in the menus: a scroll value change raises a start flag,
 * Update then schedules a snap with Invoke, and the snap finds the selected car's or track's child
 * by name and SmoothDamps the panel toward the negated anchored x of that child. Each move runs
 * for two seconds before a timed stop clears the moving flag, and value changes are ignored while
 * a panel is moving, so the panel's own motion doesn't restart the cycle. The Next and Previous
 * methods change the selected car code or track number on GameManager and reuse the same snap
 * path. Missing panel references are found with GameObject.Find by path, and leaderboard or
 * highscore lists are reset whenever a selection changes.
 */
using UnityEngine;
using UnityEngine.UI;
using static RaceCentral.Enums;
using RaceCentral;
using RaceCentral.UI;

public class SnapMenu : MonoBehaviour {

    /// <summary>
    /// Scene paths for GameObject.Find; the offline track path gets TrackPanelName appended, and
    /// track children are found by appending the track number.
    /// </summary>
    private const string TRACKPANEL = "OfflineTrackSelect/TrackView";
    private const string ONLINEPANEL = "OnlineTrackSelect/TrackView/Panel";
    private const string CARPANEL= "CarView/Panel";

    /// <summary>
    /// When this is false, the first moving frame only looks up the car panel and sets it true, so
    /// SmoothDamp starts on the next frame; resetCarPanel clears it to force a fresh lookup.
    /// </summary>
    private bool foundCarPanel = false;
    private bool foundTrackPanel = false;

    public RectTransform GaragePanelTrans;
    public RectTransform trackSelectPanelTrans;
    public RectTransform trackeditorSelectPanelTrans;

    public bool isMovingCarPanel;
    public bool isMovingTrackPanel;
    /// <summary>
    /// Targets are the negated anchored x of the chosen child, so that child lands at the panel's
    /// local origin.
    /// </summary>
    public float carPanelTarget;
    public float trackPanelTarget;
    /// <summary>
    /// One SmoothDamp velocity per panel, kept across frames.
    /// </summary>
    Vector3 CarPanelvelocity = Vector3.zero;
    Vector3 TrackPanelvelocity = Vector3.zero;

    // Determine if scores are being passed
    public bool isGettingScores;

    // Movement bools
    public bool SnapCarPanel;
    /// <summary>
    /// The snap and start flags are consumed by Update, which clears each one in the frame it acts
    /// on it.
    /// </summary>
    public bool SnapTrackPanel;
    public bool StartMovingCarPanel;
    public bool StartMovingTrackPanel;

    /// <summary>
    /// Names the offline track panel under TRACKPANEL and prefixes each offline track child's path.
    /// </summary>
    private string TrackPanelName = "Short";

    /// <summary>
    /// The snap is scheduled SnapTime fixed steps later, e.g. 0.02 s with a fixed step of 0.02 s.
    /// </summary>
    private float SnapTime = 1f;
    private float smoothTime = 0.05f;

    // Update is called once per frame
    void Update ()
    {

        // Check Start Movement
        if (StartMovingCarPanel)
        {
            // Clearing the flag first means each value change schedules at most one snap.
            StartMovingCarPanel = false;

            // Only if current window is that of the car panel or the track panel please...
            if(GameManager.CurrentWindow == Window.GarageMenu || GameManager.CurrentWindow == Window.RaceMenu)
            {
                // Car starts are accepted in the garage menu too, but the snap in Update only
                // moves the panel in RaceMenu.
                CancelInvoke("StopMovingCarPanel");
                Invoke("setSnapCarPanel", SnapTime * Time.fixedDeltaTime);
             }

        }
        else if (StartMovingTrackPanel)
        {
            // Track starts are accepted only in RaceMenu.
            StartMovingTrackPanel = false;
           
            if( GameManager.CurrentWindow == Window.RaceMenu)
            {
                CancelInvoke("StopMovingTrackPanel");
                Invoke("setSnapTrackPanel", SnapTime * Time.fixedDeltaTime);
            }

        }
        // Detect Mouse Drag
        else if (Input.GetMouseButtonDown(0))
        {
          

            // A press in RaceMenu cancels a pending track snap and halts both SmoothDamps, so the
            // user's drag isn't pulled back.
            if (GameManager.CurrentWindow == Window.RaceMenu)
            {

                // When player pressed on menu while 
                // ScrollView is snapping to a song
                // then snapping ends!
                if (SnapTrackPanel)
                {
                    SnapTrackPanel = false;
                }

                isMovingTrackPanel = false;
                isMovingCarPanel = false;
            }

        }
        // Detect Mouse Drag End
        else if (Input.GetMouseButtonUp(0))
        {
            
            if (GameManager.CurrentWindow == Window.RaceMenu)
            {
                // A release schedules a car snap only; track snapping waits for the value change
                // path.
                SnapCarPanel = true;
            }

        }

        // Start Snap Movement

        if (SnapCarPanel) // if SnapCarPanel == true
        {
            SnapCarPanel = false;

            if (GameManager.CurrentWindow == Window.RaceMenu)
            {
                // The child is named by the selected car code under "CarPanel"; GetComponent is
                // called on the Find result without a null check.
                MoveCarPanel(-GameObject.Find("CarPanel/" + GameManager.selectedCar.Code).GetComponent<RectTransform>().anchoredPosition.x);
            }
            
        }

        if (SnapTrackPanel && GameManager.CurrentWindow == Window.RaceMenu)
        {

            // Outside RaceMenu this flag stays set until the menu becomes RaceMenu.
            SnapTrackPanel = false;

            if (!GameManager.isOnline)
            {

                // A track number with no matching child skips the move without any message.
                if (GameObject.Find(TrackPanelName + "/" + GameManager.trackNum.ToString()) != null)
                {
                    MoveTrackPanel(-GameObject.Find(TrackPanelName + "/" + GameManager.trackNum.ToString()).GetComponent<RectTransform>().anchoredPosition.x);
                }
                

            }
            else
            {
                if (GameObject.Find(ONLINEPANEL + "/" + GameManager.trackNum.ToString()) != null)
                {
                    MoveTrackPanel(-GameObject.Find(ONLINEPANEL+"/" + GameManager.trackNum.ToString()).GetComponent<RectTransform>().anchoredPosition.x);
                }
            }

        }


        // Do the movement Lerp
        // if isMovingCarPanel then:
        if (isMovingCarPanel)
        {

            // On the lookup frame no movement happens; SmoothDamp begins on the next frame.
            if (foundCarPanel)
            {
                // This is snapping the carSelection Panel

                GaragePanelTrans.localPosition = Vector3.SmoothDamp(GaragePanelTrans.localPosition, new Vector3(carPanelTarget, 0), ref CarPanelvelocity, smoothTime);


            }
            else
            {
                if (GameManager.CurrentWindow == Window.RaceMenu)
                {
                    // Outside RaceMenu the existing reference is kept but still marked as found.
                    GaragePanelTrans = GameObject.Find("CarPreview/CarPanel").GetComponent<RectTransform>();    // Only in RaceMenu
                }
                foundCarPanel = true;
            }

        }

        // if isMovingTrackPanel then:
        if (isMovingTrackPanel)
        {
            // Check if we are in online or offline mode, and check for the Panel reference
            if (!GameManager.isOnline && GameManager.CurrentWindow == Window.RaceMenu)
            {
                // A null reference makes this frame only look up the panel; setOnlineTracks nulls
                // it to force a fresh lookup.
                if (trackSelectPanelTrans != null)
                {
                    // Handle Offline track Panel
                    trackSelectPanelTrans.localPosition = Vector3.SmoothDamp(trackSelectPanelTrans.localPosition, new Vector3(trackPanelTarget, 0), ref TrackPanelvelocity, smoothTime);
                }
                else
                {
                    trackSelectPanelTrans = GameObject.Find(TRACKPANEL + "/" + TrackPanelName).GetComponent<RectTransform>();
                    foundTrackPanel = true;
                }
            }
            else if (GameManager.isOnline)
            {
                if (trackeditorSelectPanelTrans != null)
                {
                    // Handle Online track Panel
                    trackeditorSelectPanelTrans.localPosition = Vector3.SmoothDamp(trackeditorSelectPanelTrans.localPosition, new Vector3(trackPanelTarget, 0), ref TrackPanelvelocity, smoothTime);
                }
                else
                {
                    trackeditorSelectPanelTrans = GameObject.Find(ONLINEPANEL).GetComponent<RectTransform>();
                    foundTrackPanel = true;
                }
            }
        }

    }

    /// <summary>
    /// Each call restarts the two-second stop timer, so repeated moves extend the motion, and
    /// clears SnapCarPanel so Update doesn't trigger again.
    /// </summary>
    public void MoveCarPanel(float paramPanelx)
    {
        SnapCarPanel = false;
        carPanelTarget = paramPanelx;
        isMovingCarPanel = true;
        if (IsInvoking("StopMovingCarPanel"))
        {
            CancelInvoke("StopMovingCarPanel");
        }
        Invoke("StopMovingCarPanel", 2f);
    }

    /// <summary>
    /// Mirrors MoveCarPanel for the track panel, with its own timer.
    /// </summary>
    void MoveTrackPanel(float paramPanelx)
    {
        SnapTrackPanel = false;
        trackPanelTarget = paramPanelx;
        isMovingTrackPanel = true;
        if (IsInvoking("StopMovingTrackPanel"))
        {
            CancelInvoke("StopMovingTrackPanel");
        }
        Invoke("StopMovingTrackPanel", 2f);
    }

    void StopMovingCarPanel()
    {
        isMovingCarPanel = false;
    }

    /// <summary>
    /// isGettingScores becomes true only when it was false and the leaderboard reports no current
    /// score found.
    /// </summary>
    void StopMovingTrackPanel()
    {
        isMovingTrackPanel = false;
        if (!isGettingScores && (!UIManager.instance.LeaderboardPanel.GetComponent<LeaderboardDialog>().IsCurrentScoreFound()))      // Tracknum may already came
        {
            isGettingScores = true;
        }
        
    }

    /// <summary>
    /// Invoked by name from Update, so renaming it breaks the scheduled snap.
    /// </summary>
    public void setSnapCarPanel()
    {
         print("Snap Car Panel! SelectedCar: " + GameManager.selectedCar.Code);
        SnapCarPanel = true;
    }

    /// <summary>
    /// Clearing isGettingScores before the snap lets the stop step decide again whether scores are
    /// needed.
    /// </summary>
    public void setSnapTrackPanel()
    {
        isGettingScores = false;
        SnapTrackPanel = true;
    }

    // Movement Booleans

    public void CarPanelValuesChange(Vector2 newValue)
    {

        // Value changes that arrive while this class is moving the panel are ignored, so the snap
        // motion doesn't restart itself.
        if (!isMovingCarPanel)// Prevent this value change when invoke is done
        {
            // Cancels any pending stop and snap so only the start flagged here goes ahead.
            CancelInvoke("StopMovingCarPanel");
            CancelInvoke("setSnapCarPanel");
            StartMovingCarPanel = true;
            GameManager.instance.ResetHighscoreList();
        }
    }

    public void TrackPanelValuesChange(Vector2 newValue)
    {
        // A track change also clears the leaderboard and its found-score list before the new snap.
        if (!isMovingTrackPanel)                // Prevent this value chagne when invoke is done
        {
            CancelInvoke("StopMovingTrackPanel");
            CancelInvoke("setSnapTrackPanel");
            StartMovingTrackPanel = true;
            UIManager.instance.LeaderboardPanel.GetComponent<LeaderboardDialog>().DeleteAllScores();
            UIManager.instance.LeaderboardPanel.GetComponent<LeaderboardDialog>().ResetScoreFoundList();
            GameManager.instance.ResetHighscoreList();
        }
        
    }

    public void settrackPanel()
    {
        foundTrackPanel = false;
    }

    /// <summary>
    /// Nulling the offline reference forces the next offline move or step to look the panel up
    /// again.
    /// </summary>
    public void setOnlineTracks()
    {
        foundTrackPanel = false;
        trackSelectPanelTrans = null;
    }


    /// <summary>
    /// Advances GameManager.trackNum to the next child by name and lets Update snap to it; it is
    /// ignored while a track snap is already pending.
    /// </summary>
    public void SnapNextTrack()
    {
        if (!SnapTrackPanel)
        {
            RectTransform panel = GameManager.isOnline ? trackeditorSelectPanelTrans : trackSelectPanelTrans;
            if (panel == null)
            {
                if (!GameManager.isOnline)
                {
                    panel = trackSelectPanelTrans = GameObject.Find(TRACKPANEL + "/" + TrackPanelName).GetComponent<RectTransform>();
                    foundTrackPanel = true;
                }
                else
                {
                    panel = trackeditorSelectPanelTrans = GameObject.Find(ONLINEPANEL).GetComponent<RectTransform>();
                    foundTrackPanel = true;
                }
            }

            // If trackNum matches no child, currentChild stays 0, so Next picks child 1 and
            // Previous does nothing.
            int currentChild = 0;
            for (int i = 0; i < panel.childCount; i++)
            {
                // Find all possible
                if (panel.GetChild(i).name.Equals(GameManager.trackNum))
                {
                    currentChild = i;
                }
            }

            // Stops at the last child without wrapping; e.g. with 5 children and current index 4,
            // nothing changes.
            if ((panel.childCount - 1) > currentChild)
            {
                GameManager.trackNum = panel.GetChild(currentChild + 1).name;

                SnapTrackPanel = true;

                // MoveTrackPanel starts a fresh two-second stop timer when Update performs the
                // snap.
                CancelInvoke("StopMovingTrackPanel");

                isGettingScores = false;


                UIManager.instance.LeaderboardPanel.GetComponent<LeaderboardDialog>().DeleteAllScores();
                UIManager.instance.LeaderboardPanel.GetComponent<LeaderboardDialog>().ResetScoreFoundList();

            }
            
        }


    }

    /// <summary>
    /// Mirrors SnapNextTrack, moving to the previous child.
    /// </summary>
    public void SnapPreviousTrack()
    {
        if (!SnapTrackPanel)
        {
            RectTransform panel = GameManager.isOnline ? trackeditorSelectPanelTrans : trackSelectPanelTrans;
            if (panel == null)
            {
                if (!GameManager.isOnline)
                {
                    panel = trackSelectPanelTrans = GameObject.Find(TRACKPANEL + "/" + TrackPanelName).GetComponent<RectTransform>();
                    foundTrackPanel = true;
                }
                else
                {
                    panel = trackeditorSelectPanelTrans = GameObject.Find(ONLINEPANEL).GetComponent<RectTransform>();
                    foundTrackPanel = true;
                }
            }

            int currentChild = 0;
            for (int i = 0; i < panel.childCount; i++)
            {
                // Find all possible
                if (panel.GetChild(i).name.Equals(GameManager.trackNum))
                {
                    currentChild = i;
                }
            }
            // Stops at the first child without wrapping.
            if (currentChild > 0)
            {
                GameManager.trackNum = panel.GetChild(currentChild - 1).name;

                SnapTrackPanel = true;

                CancelInvoke("StopMovingTrackPanel");

                isGettingScores = false;


                UIManager.instance.LeaderboardPanel.GetComponent<LeaderboardDialog>().DeleteAllScores();
                UIManager.instance.LeaderboardPanel.GetComponent<LeaderboardDialog>().ResetScoreFoundList();

            }

        }
    }

	public void ResetOnlinePanelPlace()
    {
		trackeditorSelectPanelTrans = GameObject.Find(ONLINEPANEL).GetComponent<RectTransform>();
		foundTrackPanel = true;
		// An active track move keeps SmoothDamping toward trackPanelTarget from this position on
		// the next frames.
		trackeditorSelectPanelTrans.localPosition = new Vector3 (676, 0, 0);	// Hard Coded position of scroll bar
	}

	public void resetCarPanel()
	{
		foundCarPanel = false;
	}

    /// <summary>
    /// Mirrors SnapNextTrack for cars, writing GameManager.selectedCar.Code and letting Update snap
    /// to the matching child under "CarPanel".
    /// </summary>
    public void SnapNextCar()
    {
        if (!SnapCarPanel)
        {
            if (GaragePanelTrans == null)
            {
                GaragePanelTrans = GameObject.Find("CarPreview/CarPanel").GetComponent<RectTransform>();
                foundCarPanel = true;
            }


            // An unmatched car code leaves currentChild at 0, so Next selects child 1.
            int currentChild = 0;
            for (int i = 0; i < GaragePanelTrans.childCount; i++)
            {
                // Find all possible
                if (GaragePanelTrans.GetChild(i).name.Equals(GameManager.selectedCar.Code))
                {
                    currentChild = i;
                }
            }

            if ((GaragePanelTrans.childCount - 1) > currentChild)
            {
                GameManager.selectedCar.Code = GaragePanelTrans.GetChild(currentChild + 1).name;
                SnapCarPanel = true;

                CancelInvoke("StopMovingCarPanel");

            }
        }


    }

    /// <summary>
    /// Mirrors SnapNextCar, moving to the previous child and stopping at the first.
    /// </summary>
    public void SnapPreviousCar()
    {
        if (!SnapCarPanel)
        {
            if (GaragePanelTrans == null)
            {
                GaragePanelTrans = GameObject.Find("CarPreview/CarPanel").GetComponent<RectTransform>();
                foundCarPanel = true;
            }

            int currentChild = 0;
            for (int i = 0; i < GaragePanelTrans.childCount; i++)
            {
                // Find all possible
                if (GaragePanelTrans.GetChild(i).name.Equals(GameManager.selectedCar.Code))
                {
                    currentChild = i;
                }
            }
            if (currentChild > 0)
            {
                GameManager.selectedCar.Code = GaragePanelTrans.GetChild(currentChild - 1).name;
                SnapCarPanel = true;

                CancelInvoke("StopMovingCarPanel");

            }

        }
    }





}
