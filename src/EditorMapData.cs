using UnityEngine;

public class EditorMapData {

		public string MapName;
		public string MapId;
		public float TargetTime;
		public float TotalTime;
		public bool isLock;
		public bool isReadyToDrive;

		/// <summary>
		/// 196 cells per layer, presumably a 14 by 14 grid. The four arrays are indexed in parallel
		/// by cell.
		/// </summary>
		public int[] TrackBlocks = new int[196];
		public int[] TrackRotations = new int[196];
		public int[] TrackTypes = new int[196];
		public int[] TrackSpecials = new int[196];

		public int Slot;
		public string ghostData;
}
