using UnityEngine;

namespace Bellaria.GhostSystem{
	/// <summary>
	/// One sample of a recorded car: race time stamp, position and rotation (Euler angles).
	/// </summary>
	public class DataPoint {
		public float Time;
		public Vector3 Position;
		public Vector3 Rotation;

		public DataPoint(float time, Vector3 position, Vector3 rotation){
			Time = time;
			Position = position;
			Rotation = rotation;
		}
	}
}
