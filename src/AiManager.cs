using UnityEngine;
using System.Collections.Generic;
using RaceCentral;

/// <summary>
/// Knows the track for the AI cars: it collects the built blocks and, once sorted, sends every AI
/// car towards the first block after the start.
/// </summary>
public class AiManager : MonoBehaviour {

	private Dictionary<int, TrackPiece> cells = new Dictionary<int, TrackPiece>();

	public void AddPiece(GameObject piece, int x, int y, int blockNum, int rotation, int blockType, int[] blockSize)
	{
		AiUtil.AddPiece(cells, piece, x, y, blockNum, rotation, blockType, blockSize);
	}

	public void SortTrack()
	{
		List<TrackPiece> sorted = AiUtil.SortTrack(cells);
		if (sorted == null)
		{
			return;
		}
		for (int i = 0; i < AiCars.instance.getNumOfAIs(); i++)
		{
			GameObject aiCar = GameObject.Find(Enums.AICAR + i);
			if (aiCar != null)
			{
				aiCar.GetComponent<AiControl>().setCurrentAiPoint(sorted[1].TrackPieceGO);
			}
		}
	}
}
