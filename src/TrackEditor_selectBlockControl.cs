using UnityEngine;
using UnityEngine.UI;
using RaceCentral.UI;

/// <summary>
/// A tap on a grid slot: places the selected block, turns the slot's block a quarter when it is
/// the selected one, or erases in eraser mode. An empty stock offers to buy the block.
/// </summary>
public class TrackEditor_selectBlockControl : MonoBehaviour {

	public void SelectBlock(){
		TrackEditorManager TEM = TrackEditorManager.instance;
		int slot = int.Parse(name);
		if (TrackEditorManager.EraserMode) {
			TEM.placeBlockInGrid(slot, Quaternion.identity);
		} else if (TEM.track[slot] == TEM.selectedBlock && TEM.track_block_type[slot] == TEM.selectedBlock_type) {
			// A 2x2 block turns about its top left cell, found from the tapped quarter's sprite.
			if (TEM.getSelectedBlockSize() == 2) {
				slot = TrackBlockSpriteHandler.GetBlockStart2x2(TEM.track_rotate[slot], transform.GetChild(0).GetComponent<Image>().sprite.name, slot);
			}
			TEM.placeBlockInGrid(slot, getRotate() * Quaternion.Euler(0, 0, 90));
		} else if (TEM.getSelectedBlock() != -1) {
			if (TEM.BlockUsingHandler.GetRemainingBlocks(TEM.selectedBlock, TEM.selectedBlock_type) > 0) {
				TEM.placeBlockInGrid(slot, TEM.selectedBlock_rotate);
			} else {
				TrackEditorUIManager.instance.BuySelectedBlockPopUp(TEM.selectedBlock);
			}
		}
	}

	/// <summary>
	/// The rotation of the block on this slot.
	/// </summary>
	public Quaternion getRotate(){
		return Quaternion.Euler(0, 0, 90 * TrackEditorManager.instance.track_rotate[int.Parse(name)]);
	}
}
