using UnityEngine;
using System.Collections.Generic;
using RaceCentral;

/// <summary>
/// Collects the blocks TrackManager builds and checks that they form a closed track from the
/// start block. A ready track hands its pieces in driving order to TrackManager as checkpoints.
/// </summary>
public class trackChecker : MonoBehaviour {

	public bool IsTrackReady;

	private Dictionary<int, TrackPiece> cells = new Dictionary<int, TrackPiece>();

	/// <summary>
	/// A cell is free until a track block (not an empty one) is registered in it, so the covered
	/// cells of a 2x2 block are not taken again.
	/// </summary>
	public bool TryFindPlace(int x, int y)
	{
		return !cells.ContainsKey(AiUtil.Get1DCoordinate(x, y, Enums.TRACK_WIDTH_CELLS_MAX));
	}

	public void AddPiece(GameObject piece, int x, int y, int blockNum, int rotation, int blockType, int[] blockSize)
	{
		AiUtil.AddPiece(cells, piece, x, y, blockNum, rotation, blockType, blockSize);
	}

	public void CalculateIsTrackReady()
	{
		List<TrackPiece> sorted = AiUtil.SortTrack(cells);
		IsTrackReady = sorted != null;
		if (!IsTrackReady)
		{
			Debug.LogError("Track is not a closed loop from the start block!");
			return;
		}

		// The spawned grid starts two cells before the first track column and row.
		int startX = Enums.TRACK_WIDTH_CELLS_MAX, startY = Enums.TRACK_WIDTH_CELLS_MAX;
		foreach (int cell in cells.Keys)
		{
			startX = Mathf.Min(startX, cell % Enums.TRACK_WIDTH_CELLS_MAX);
			startY = Mathf.Min(startY, cell / Enums.TRACK_WIDTH_CELLS_MAX);
		}
		Vector2 offset = new Vector2(Mathf.Max(startX - 2, 0), Mathf.Max(startY - 2, 0));

		GameObject[] pieces = new GameObject[sorted.Count];
		Vector2[] positions = new Vector2[sorted.Count];
		for (int i = 0; i < sorted.Count; i++)
		{
			pieces[i] = sorted[i].TrackPieceGO;
			positions[i] = AiUtil.PieceCentre(cells, sorted[i], offset);
		}
		GetComponent<TrackManager>().setCheckpointsSorted(pieces, positions);
	}
}
