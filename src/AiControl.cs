using UnityEngine;
using RaceCentral;

/// <summary>
/// The steering of an AI car ("AiCar{n}"): it turns its AiController ("AiControls/AiControl{n}")
/// towards the track block it drives to next, or away from sand that its side trackers feel.
/// </summary>
public class AiControl : MonoBehaviour {

	/// <summary>
	/// Degrees off the target within which the car drives straight on.
	/// </summary>
	const float STRAIGHT_ANGLE = 5f;

	private AiController controller;
	private SideTrackerControl sideTracker;
	private GameObject currentAiPoint;
	private bool turningOutSand;

	void Start () {
		controller = GameObject.Find(Enums.AICONTROL + name.Substring(Enums.AICAR.Length)).GetComponent<AiController>();
		sideTracker = GetComponentInChildren<SideTrackerControl>();
	}

	void FixedUpdate () {
		if (controller == null || !controller.isSetupReady() || currentAiPoint == null) {
			return;
		}

		// Positive angles lie to the left of the car's heading.
		float turn = 0;
		if (turningOutSand && sideTracker != null) {
			turn = sideTracker.isTurningLeft() ? 90 : (sideTracker.isTurningRight() ? -90 : 0);
		} else {
			Vector3 target = currentAiPoint.transform.Find("AICheckPoint").position - transform.position;
			turn = Mathf.Repeat(Mathf.Atan2(target.y, target.x) * Mathf.Rad2Deg - transform.eulerAngles.z + 180, 360) - 180;
		}

		if (turn > STRAIGHT_ANGLE) {
			controller.turnCarLeft();
		} else if (turn < -STRAIGHT_ANGLE) {
			controller.turnCarRight();
		} else {
			controller.DoNotTurn();
		}
	}

	/// <summary>
	/// The track block (holding an "AICheckPoint" child) to drive to next.
	/// </summary>
	public void setCurrentAiPoint(GameObject aiPoint) {
		currentAiPoint = aiPoint;
	}

	public bool IsTurningOutSand() {
		return turningOutSand;
	}

	public void setTurningOutSand(bool paramValue) {
		turningOutSand = paramValue;
	}
}
