/*
 * Snaps a horizontally scrolling panel to whichever item lies nearest a center marker, and scales
 * each item down by its distance from that marker. Update measures the distances every frame,
 * picks the nearest index and eases the panel toward that item while no drag or button move is
 * underway; the Next and Previous buttons override the target until the panel arrives. Items must
 * be evenly spaced, since the target offset is the index times the gap between the first two
 * items. Once the panel settles after a drag or a button press, the leaderboard scores can be
 * refreshed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ScrollRectSnap : MonoBehaviour
{
	public RectTransform panel;
	/// <summary>
	/// SetObjectsTransforms and ClearSnappingObjects replace this array and rerun Start so distance
	/// matches it.
	/// </summary>
	public RectTransform[] ObjectTransforms;
	private Transform[] ObjectChildTransforms;
	public RectTransform center;
    public bool UpdateTracksScores;

	/// <summary>
	/// Holds one entry per item and is rebuilt by Start; Update indexes it by ObjectTransforms, so
	/// both arrays must keep the same length.
	/// </summary>
	private float[] distance;
	private bool dragging;
	/// <summary>
	/// Gap in anchored x between the first two items, truncated to int; it keeps its old value when
	/// there are fewer than two items.
	/// </summary>
	private int objDistance;
	private int minButtonNum;
    private bool buttonMove;
    private int buttonTarget;
    private bool refreshed;

    public float SELECT_OBJECT_SCALE = 60f;
    public float SCALE_CHANGE = 5f;
    public float MIN_OBJECT_SCALE = 0.1f;

    // Determine if scores are being passed
    private bool gettingScore = true;

    // Player Target Position to PanelPosition
    private int TargetX;
    private int PanelX;

	void Start ()
	{
        // Amount of Scroll Objects
        int containerObjectCount = ObjectTransforms.Length;

        // Get the child objects, if there are any.
        SetObjectChilds(ObjectTransforms);

		distance = new float[containerObjectCount];

		//Get the distance between objects
        if (ObjectTransforms.Length > 1 && ObjectTransforms[0] != null && ObjectTransforms[1] != null)
        {
            // Example: items at anchored x 0 and 300 give 300, so item 2 is reached with the panel
            // at -600.
            objDistance = (int)Mathf.Abs(ObjectTransforms[1].GetComponent<RectTransform>().anchoredPosition.x - ObjectTransforms[0].GetComponent<RectTransform>().anchoredPosition.x);
        }
		
	}
	void Update ()
	{

        for (int i = 0; i < ObjectTransforms.Length; i++)
        {
            if (ObjectTransforms[i] != null)
            {
                // Distance is measured on world-space x against the center marker.
                distance[i] = Mathf.Abs(center.transform.position.x - ObjectTransforms[i].transform.position.x);

                if (ObjectTransforms[i] != null)
                {
                    SetObjectScaleWithDistance(ObjectTransforms[i], distance[i]);
                }
            }
        }

        float minDistance = Mathf.Min(distance);

		if(!buttonMove)	// Prevents button number from changing when button is pressed
		{
			for (int a = 0; a < ObjectTransforms.Length; a++) // Search for distances in Array
			{

                // On a tie the later index wins, because the loop keeps overwriting without
                // breaking.
                if (minDistance == distance[a])
	            {
                    minButtonNum = a;
                    buttonTarget = a;
                }
            }
        }

        // Holding the mouse button suppresses snapping even before StartDrag has been called.
        if (!dragging && !Input.GetMouseButton(0) && !buttonMove)
        {
            LerpToObject(minButtonNum * -objDistance);
        }
        else if (buttonMove && !dragging)
        {
            LerpToObject(buttonTarget * -objDistance);
        }

        if (!gettingScore && !dragging)
        {
            // The panel counts as arrived when its floored x is within one unit of the target,
            // since Lerp only approaches it; e.g. target -600 and panel -600.4 floor to -601,
            // which passes the PanelX == TargetX - 1 test.
            TargetX = Mathf.FloorToInt(minButtonNum * -objDistance); // Just get closest number. panelX keeps decreasing so no exact 0
            PanelX = Mathf.FloorToInt(panel.anchoredPosition.x);

            if (PanelX == TargetX || PanelX - 1 == TargetX || PanelX == TargetX - 1)
            {
                buttonMove = false;
                gettingScore = true;
                if (UpdateTracksScores)
                {
                    UIManager.instance.LeaderboardPanel.GetComponent<RaceCentral.UI.LeaderboardDialog>().DeleteListScores(false);
                }
            }
        }
    }

    void LerpToObject(int paramPosition)
	{
        // Each frame covers deltaTime times 10 of the remaining gap, about a sixth at 60 fps, so
        // the motion slows as it nears the target.
        float newX = Mathf.Lerp(panel.anchoredPosition.x, paramPosition, Time.deltaTime * 10f);
        Vector2 newPosition = new Vector2(newX, panel.anchoredPosition.y);
		panel.anchoredPosition = newPosition;
	}

    /// <summary>
    /// Clearing buttonMove lets a drag cancel a button's pending target.
    /// </summary>
    public void StartDrag()
    {
        gettingScore = false;
		buttonMove = false;
		dragging = true;
        if (UpdateTracksScores)
        {
            print("Clear Scores!");
        }
    }

    /// <summary>
    /// gettingScore stays false so the settle check in Update runs once the panel reaches the snap
    /// target.
    /// </summary>
    public void EndDrag()
	{
		dragging = false;
        gettingScore = false;
    }

    public void SetObjectsTransforms(RectTransform[] paramTransforms)
    {
        ObjectTransforms = paramTransforms;
        // Rerunning Start rebuilds distance and objDistance for the new set.
        Start();
    }

    /// <summary>
    /// Each entry becomes the item's first child, or the item itself when it has no children; null
    /// items leave null entries.
    /// </summary>
    private void SetObjectChilds(RectTransform[] paramParents)
    {
        ObjectChildTransforms = new Transform[paramParents.Length];
        for (int i = 0; i < paramParents.Length; i++)
        {
            if (paramParents[i] != null)
            {
                if (paramParents[i].childCount > 0)
                {
                    ObjectChildTransforms[i] = paramParents[i].GetChild(0);
                }
                else
                {
                    ObjectChildTransforms[i] = paramParents[i];
                }
            }
        }
    }

    public void SetBarXposition(float paramX)
    {
        panel.anchoredPosition = new Vector2(paramX, panel.anchoredPosition.y);
    }

    public void ClearSnappingObjects()
    {
        refreshed = true;
        // With an empty array the Update loops do nothing, and objDistance keeps its previous
        // value.
        ObjectTransforms = new RectTransform[0];
        Start();
    }

    public void NextButton()
    {
        // Bounding by distance.Length keeps the target a valid index; there is no wrap at either
        // end.
        if (buttonTarget + 1 < distance.Length)
        {
            int targetPos = buttonTarget + 1;
            gettingScore = false;
            SetButtonMove(true, targetPos);
            minButtonNum = targetPos;
            if (UpdateTracksScores)
            {
                print("Clear Scores!");
            }
        }
    }

    public void PreviousButton()
    {
        if (buttonTarget > 0)
        {
            int targetPos = buttonTarget - 1;
            gettingScore = false;
            SetButtonMove(true, targetPos);
            minButtonNum = targetPos;
            if (UpdateTracksScores)
            {
                print("Clear Scores!");
            }
        }
    }

    private void SetButtonMove(bool paramValue, int paramTargetButton)
    { 
        buttonMove = paramValue;
        buttonTarget = paramTargetButton;
    }

    public void SetObjectScaleWithDistance(Transform paramObject, float paramDistance)
    {
        // With the defaults 60 and 5, distance 4 gives scale 40, and any distance of about 12 or
        // more falls to MIN_OBJECT_SCALE 0.1.
        float scale = SELECT_OBJECT_SCALE - (paramDistance * SCALE_CHANGE);
        if(scale > MIN_OBJECT_SCALE)
        {
            paramObject.localScale = new Vector3(scale, scale, scale);
        }
        else
        {
            // Use this scale at minimum scale
            paramObject.localScale = new Vector3(MIN_OBJECT_SCALE, MIN_OBJECT_SCALE, MIN_OBJECT_SCALE);
        }
    }
}
