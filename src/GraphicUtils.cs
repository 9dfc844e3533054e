using UnityEngine;

/// <summary>
/// Composes a track preview: square tiles cut from sprite textures, turned in quarters, drawn
/// into one texture.
/// </summary>
public class GraphicUtils : MonoBehaviour {

	public Texture2D _texture;
	public Texture2D _combinedTexture;
	/// <summary>
	/// The grid column and row of the first tile.
	/// </summary>
	public Vector2 _offsets;

	int tileSize;
	int rowCount;

	public Texture2D CombinedTexture {
		get {
			return _combinedTexture;
		}
	}

	/// <summary>
	/// A clear texture of rows by colls tiles of size pixels.
	/// </summary>
	public void CreateTexture(int paramSize, int paramRows, int paramColls){
		tileSize = paramSize;
		rowCount = paramRows;
		_combinedTexture = new Texture2D(paramSize * paramColls, paramSize * paramRows);
		_combinedTexture.SetPixels(new Color[_combinedTexture.width * _combinedTexture.height]);
	}

	/// <summary>
	/// Draws the source rectangle of _texture, scaled to a tile and turned counter-clockwise by
	/// rotation quarters, at grid column coll and row row (row 0 at the top). Nothing is drawn
	/// for a sprite without a texture.
	/// </summary>
	public void AddToTexture(Rect source, int coll, int row, int rotation){
		if (_texture == null) {
			return;
		}
		int left = (coll - (int)_offsets.x) * tileSize;
		int bottom = (rowCount - 1 - row + (int)_offsets.y) * tileSize;
		for (int x = 0; x < tileSize; x++) {
			for (int y = 0; y < tileSize; y++) {
				int sx = x;
				int sy = y;
				for (int r = 0; r < rotation % 4; r++) {
					int t = sx;
					sx = sy;
					sy = tileSize - 1 - t;
				}
				Color c = _texture.GetPixel((int)(source.x + sx * source.width / tileSize), (int)(source.y + sy * source.height / tileSize));
				_combinedTexture.SetPixel(left + x, bottom + y, c);
			}
		}
	}

	/// <summary>
	/// Scales the combined texture to width by height pixels.
	/// </summary>
	public void ResizeTexture(int paramWidth, int paramHeight){
		Texture2D resized = new Texture2D(paramWidth, paramHeight);
		for (int x = 0; x < paramWidth; x++) {
			for (int y = 0; y < paramHeight; y++) {
				resized.SetPixel(x, y, _combinedTexture.GetPixel(x * _combinedTexture.width / paramWidth, y * _combinedTexture.height / paramHeight));
			}
		}
		resized.Apply();
		DestroyTexture();
		_combinedTexture = resized;
	}

	public void DestroyTexture(){
		Destroy(_combinedTexture);
		_combinedTexture = null;
	}
}
