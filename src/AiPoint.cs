/*
 * Holds a waypoint's ID and distance, and passes its transform to AiUtil.DrawSphere when gizmos
 * draw.
 */
using UnityEngine;

public class AiPoint : MonoBehaviour {

	public int ID;
	public float DistanceToPrevTile;
	
	void OnDrawGizmos() {
		AiUtil.DrawSphere(transform);
	}
}
