/*
 * Serialized record of one editor track: name, id, times, lock and ready flags, save slot, ghost
 * data, and four parallel per-cell arrays.
 */
using UnityEngine;

public class EditorMapData {

		public string MapName;
		public string MapId;
		public float TargetTime;
		public float TotalTime;
		public bool isLock;
		public bool isReadyToDrive;

		/// <summary>
		/// All four arrays are TRACK_SIZE_MAX long, and index i in each describes the same cell.
		/// SaveMapData replaces them with GameManager's arrays.
		/// </summary>
		public int[] TrackBlocks = new int[RaceCentral.Enums.TRACK_SIZE_MAX];
		public int[] TrackRotations = new int[RaceCentral.Enums.TRACK_SIZE_MAX];
		public int[] TrackTypes = new int[RaceCentral.Enums.TRACK_SIZE_MAX];
		public int[] TrackSpecials = new int[RaceCentral.Enums.TRACK_SIZE_MAX];

		public int Slot;
		public string ghostData;
}
