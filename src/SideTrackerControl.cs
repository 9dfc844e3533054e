/*
 * On each physics step, sets the AI's turning-out-of-sand flag while either side tracker reports
 * sand nearby and clears it otherwise, calling the setter only when the flag changes.
 */
using UnityEngine;

public class SideTrackerControl: MonoBehaviour {

	public AiSideTracker LeftTracker;
	public AiSideTracker RightTracker;
	public AiControl _aicontrol;

	void FixedUpdate(){
		if (RightTracker.IsCloseSand () || LeftTracker.IsCloseSand ()) {
			if (!_aicontrol.IsTurningOutSand ()) {
				_aicontrol.setTurningOutSand(true);        
			}
		} 
		else {
			if (_aicontrol.IsTurningOutSand ()) {
                _aicontrol.setTurningOutSand(false);
			}
		}
	}

	/// <summary>
	/// Sand on the right means turning left; isTurningRight mirrors this.
	/// </summary>
	public bool isTurningLeft()
	{
		if (RightTracker.IsCloseSand ()) {
			return true;
		} else {
			return false;
		}
	}

	public bool isTurningRight()
	{
		if (LeftTracker.IsCloseSand ()) {
			return true;
		} else {
			return false;
		}
	}
}
