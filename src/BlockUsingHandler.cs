using UnityEngine;
using RaceCentral;

/// <summary>
/// Counts the track editor's blocks: the player's stock of a block (PlayerProgression) less the
/// pieces on the grid.
/// </summary>
public class BlockUsingHandler {

	TrackEditorManager TEM;

	public BlockUsingHandler(TrackEditorManager paramTEM){
		TEM = paramTEM;
	}

	/// <summary>
	/// The track's theme: the type of its first cell that is not a decoration (2); 0 if none.
	/// </summary>
	public int FindTrackIntCategory(int[] paramTypes){
		for (int i = 0; i < paramTypes.Length; i++) {
			if (paramTypes[i] != 2) {
				return paramTypes[i];
			}
		}
		return 0;
	}

	/// <summary>
	/// A 2x2 block fills four cells and counts as one piece.
	/// </summary>
	public int GetRemainingBlocks(int paramBlock, int paramType){
		int own = 0;
		for (int i = 0; i < PlayerProgression.TrackeditorBlocks.Count; i++) {
			if (PlayerProgression.TrackeditorBlocks[i].Code == paramBlock && PlayerProgression.TrackeditorBlocks[i].Type == paramType) {
				own = PlayerProgression.TrackeditorBlocks[i].Own;
			}
		}
		int used = 0;
		for (int i = 0; i < TEM.track.Length; i++) {
			if (TEM.track[i] == paramBlock && TEM.track_block_type[i] == paramType) {
				used++;
			}
		}
		if (paramType != 2 && System.Array.IndexOf(Enums.Blocks2x2, paramBlock) >= 0) {
			used /= 4;
		}
		return own - used;
	}
}
