using UnityEngine;
using UnityEngine.UI;
using RaceCentral;

/// <summary>
/// Sits on the player's "Car" and on every "AiCar{n}": places the car on the starting grid with
/// its body, passes the checkpoint and finish-line triggers to GameManager and tells listeners
/// about cone and fence hits.
/// </summary>
public class CarManager : MonoBehaviour {

	private static CarManager _instance;

	/// <summary>
	/// The player's car; the AI cars carry the same component.
	/// </summary>
	public static CarManager instance {
		get {
			if (_instance == null) {
				_instance = GameObject.Find(Enums.CAR).GetComponent<CarManager>();
			}
			return _instance;
		}
	}

	public delegate void HitAction(float force);
	public event HitAction OnConeHit;
	public event HitAction OnFenceHit;

	private bool isAi;

	void Awake() {
		isAi = name.StartsWith(Enums.AICAR);
	}

	/// <summary>
	/// Puts the car on the starting grid of the start block: trackPos is the block's index in the
	/// spawned grid of gridWidth columns and firstTrackPiece its direction. Cars stand in pairs,
	/// spawnIndex 0 and 1 in the front row. The body is named as PlayerControl and AiController
	/// look it up.
	/// </summary>
	public void setCarsPosition(int trackPos, string firstTrackPiece, GameObject carBody, int spawnIndex, int gridWidth, GameObject hat) {
		Transform track = GameObject.Find(Enums.TRACK).transform;
		Vector2 cell = track.GetComponent<GridLayoutGroup>().cellSize;
		Vector3 startCell = track.TransformPoint(new Vector3((trackPos % gridWidth) * cell.x + cell.x / 2, -((trackPos / gridWidth) * cell.y + cell.y / 2), 0));

		float angle = 0;
		if (firstTrackPiece == Enums.UP) {
			angle = 90;
		} else if (firstTrackPiece == Enums.LEFT) {
			angle = 180;
		} else if (firstTrackPiece == Enums.DOWN) {
			angle = 270;
		}
		transform.rotation = Quaternion.Euler(0, 0, angle);
		float side = (spawnIndex % 2 == 0 ? 0.5f : -0.5f) * Enums.STARTINGGRIDWIDTH;
		transform.position = startCell - transform.right * (spawnIndex / 2) * Enums.STARTINGGRIDHEIGHT + transform.up * side;

		GameObject body = Instantiate(carBody);
		body.name = carBody.name + (isAi ? Enums.AI + name.Substring(Enums.AICAR.Length) : "");
		body.transform.SetParent(transform);
		body.transform.localPosition = Vector3.zero;
		body.transform.localRotation = Quaternion.identity;

		if (hat != null) {
			GameObject hatObj = Instantiate(hat);
			hatObj.transform.SetParent(body.transform.Find(Enums.CARBODY));
			hatObj.transform.localPosition = Vector3.zero;
		}
	}

	void OnTriggerEnter2D(Collider2D coll) {
		if (isAi) {
			if (coll.tag.Equals(Enums.AICHECKPOINT)) {
				GameManager.instance.getAiCheckPoint(name, coll.gameObject);
			} else if (coll.tag.Equals(Enums.AIFINISHLINE)) {
				GameManager.instance.aiFinishLap(name);
				GameManager.instance.aiStartLap(name);
			}
		} else if (coll.tag.Equals(Enums.CHECKPOINT)) {
			GameManager.instance.getCheckPoint(coll.gameObject);
		} else if (coll.tag.Equals(Enums.FINISHLINE)) {
			GameManager.instance.finishLap();
			GameManager.instance.startLap();
		}
	}

	/// <summary>
	/// The force is this car's speed at the moment of the hit.
	/// </summary>
	void OnCollisionEnter2D(Collision2D coll) {
		float force = GetComponent<Rigidbody2D>().velocity.magnitude;
		if (coll.gameObject.tag.Equals(Enums.WHEELPILE) && OnConeHit != null) {
			OnConeHit(force);
		} else if (coll.gameObject.tag.Equals(Enums.WALL) && OnFenceHit != null) {
			OnFenceHit(force);
		}
	}
}
