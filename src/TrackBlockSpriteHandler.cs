/*
 * Loads the road, mud or decoration sprite sheets from Resources and picks sprites by name,
 * reorders a block's sprites for a rotation, and works out where a rotated 2x2 corner block
 * starts. Each lookup reloads its sheet, and getSprite keeps the last loaded sheet in a static
 * field.
 */
using UnityEngine;
using UnityEngine.UI;

public static class TrackBlockSpriteHandler
{

	static Sprite[] sprites;

	#region Blocks

	public static Sprite[] SearchSprites(int paramBlockNum, int blockSize, int paramBlockType = 0)
	{

		// Part sprites are named as the block number followed by the part index, e.g. block 12
		// with size 4 matches "120" to "123"; missing parts stay null, and an unknown type gives
		// an array of nulls.
		string target = paramBlockNum.ToString();

		Sprite[] tempSprites = new Sprite[0];

		if (paramBlockType == 0) {
			tempSprites = Resources.LoadAll<Sprite> (string.Format("editor/" + "blocks-game-track-road")); // Road
		} else if (paramBlockType == 1) {
			tempSprites = Resources.LoadAll<Sprite> (string.Format("editor/" + "blocks-game-track-mud")); // Mud
		}

		Sprite[] blockSprites = new Sprite[blockSize];
		for (int i = 0; i < tempSprites.Length; i++) {
			for (int j = 0; j < blockSize; j++) {
				if (tempSprites[i].name == target + j.ToString()) {
					blockSprites [j] = tempSprites [i];
				}
			}
		}
		return blockSprites;
	}

	// To check which sprite to rotate to each block
	public static Sprite[] SortBlocksToRotation(int paramRotate, Sprite[] paramSprites)
	{
		Sprite[] tempSprites = new Sprite[paramSprites.Length];


		for (int i = 0; i < paramSprites.Length; i++) { // All sprites
			int targetIndex = i;
			// Each sprite shifts back by paramRotate with wraparound; e.g. with 4 sprites and
			// rotate 1, sprite 0 goes to index 3 and sprite 1 to index 0.
			targetIndex -= paramRotate;

			if (targetIndex < 0) {

				targetIndex = paramSprites.Length + targetIndex;
			}

			tempSprites [targetIndex] = paramSprites [i];


		}

		return tempSprites;
	}
	#endregion

	#region CornerBlocks
	// To check which sprite to rotate to each block
	public static int GetBlockStart2x2(int paramRotation, string paramBlockname, int paramBlocknum)
	{
		// The block's rotation is read from its name after the first two characters and parsed as
		// an int.
		string blockToRotate = paramBlockname.Substring(2);


		int blockStart = 0;
		int blockRot = int.Parse(blockToRotate);

		// Example with paramBlocknum 30: a rotation difference of 2 gives 15, equal rotations give
		// 30, paramRotation one ahead of blockRot (3 wrapping to 0) gives 16, one behind gives 29,
		// and anything else logs an error and returns -1.
		if (paramRotation - blockRot == 2 || blockRot - paramRotation == 2) {
			blockStart = paramBlocknum - 14;
			blockStart -= 1;
		} 



		// using overflow for check.
  
		else if (paramRotation == blockRot) {
			blockStart = paramBlocknum;
		} else if (paramRotation - 1 == blockRot || (paramRotation == 0 && blockRot == 3)) {
			blockStart = paramBlocknum - 14;

		}
        else if (paramRotation + 1 == blockRot || (paramRotation == 3 && blockRot == 0)) {
			blockStart = paramBlocknum - 1;

		} else {
			Debug.LogError ("Can't find grid place!");
			blockStart = -1;
		}

		return blockStart;
	}
	#endregion





	// Return single assets sprites and scales
	public static Sprite getSprite(string paramBlockNum, int paramType = 0)
	{
		string target = paramBlockNum.ToString();

		if (paramType == 0) {
			sprites = Resources.LoadAll<Sprite> (string.Format("editor/" +"blocks-game-track-road")); // Road
		} else if (paramType == 1) {
			sprites = Resources.LoadAll<Sprite> (string.Format("editor/" +"blocks-game-track-mud")); // Mud
		} else if (paramType == 2) {
			sprites = Resources.LoadAll<Sprite> (string.Format("editor/" + "DECORATION-ICON-ATLAS")); // Decoration
		} 


		// An unknown type searches whichever sheet the previous call loaded.
		for (int i = 0; i < sprites.Length; i++) {
			
			if (sprites[i].name.Equals(paramBlockNum)) {
				return sprites[i];
			}
		}


		// No match returns a new empty Sprite rather than null.
		return new Sprite ();
	}
}
