/*
 * A nameplate that follows Target each frame, from race start until race finish, by moving to the
 * target's screen position. SetNameInfo stores the name and shows it.
 */
using UnityEngine;
using UnityEngine.UI;

public class GhostInfo : MonoBehaviour {
	
	private Vector3			nameplatePos;

	public Transform 		Target;

	public Text nameText;
	public string				ghostName;
	
	public string HighScoreId;
	
	void Update () {
		if(!GameManager.isRaceFinish && GameManager.isRaceStart && Target != null) {
			nameplatePos = Camera.main.WorldToScreenPoint(Target.position);
			gameObject.transform.position = nameplatePos;
		}
	}

	public void SetNameInfo(string paramName){
		ghostName = paramName;
		nameText.text = ghostName;
	}
}
