/*
 * Sets each block image's sprite by looking up the object's name in the road or mud sprite sheet,
 * and passes a block-type number to the DragHandeler on the parent of every active block.
 */
using UnityEngine;
using UnityEngine.UI;
using static RaceCentral.Enums;
using RaceCentral;


public class BlockBarControl : MonoBehaviour {

	// ------- TRACK CONTAINERS/BLOCKS -------
	public void SetTrackBlockSprites(TrackBlockCategory paramCategory, GameObject[] BlockObjects)
	{
		// Categories other than Tarmac and Gravel leave the sprites unchanged, and each getSprite
		// call reloads the whole sheet.
		if (paramCategory == TrackBlockCategory.Tarmac) {
			for (int i = 0; i < BlockObjects.Length; i++) {
				BlockObjects [i].GetComponent<Image> ().sprite = TrackBlockSpriteHandler.getSprite (BlockObjects [i].name, 0); // Road
			}
		} else if (paramCategory == TrackBlockCategory.Gravel) {
			for (int i = 0; i < BlockObjects.Length; i++) {
				BlockObjects [i].GetComponent<Image> ().sprite = TrackBlockSpriteHandler.getSprite (BlockObjects [i].name, 1); // Mud
			}
		}
	}

	public void RefreshBlockBarBlockTypes(GameObject[] paramBlocks, int paramCategory)
	{
		for (int i = 0; i < paramBlocks.Length; i++) {
			if (paramBlocks [i].activeSelf) {
				// Inactive blocks are skipped; every active block's parent must carry a
				// DragHandeler.
				paramBlocks [i].transform.parent.GetComponent<DragHandeler> ().UpdateBlockType (paramCategory);
			}
		}
	}
}
