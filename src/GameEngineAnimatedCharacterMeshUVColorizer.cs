using UnityEngine;

/// <summary>
/// Colours the parts of a figure through a colour texture shared by all figures: a column per part, a row
/// per side. Each part of this figure reads the texel its uv points at.
/// </summary>
public class GameEngineAnimatedCharacterMeshUVColorizer : MonoBehaviour {
	// the columns of colorTexture
	public string[] parts = new string[] { "Pants", "Socks", "Shirt", "Headband" };
	public Texture2D colorTexture;
	// the row each part's uvs point at
	[System.NonSerialized] public int[] partSides = new int[4];

	public int GetPartIndex(string partName) {
		return System.Array.IndexOf(parts, partName);
	}

	/// <summary>
	/// Writes the colour of part for side 0 or 1; applyNow uploads the texture at once.
	/// </summary>
	public void ModifyColor(int part, int side, Color color, bool applyNow) {
		colorTexture.SetPixel(part, side, color);
		if (applyNow) {
			ApplyTexture();
		}
	}

	public void ApplyTexture() {
		colorTexture.Apply();
	}

	/// <summary>
	/// Makes this figure's part show the colour of side: its mesh's uvs point at that row.
	/// </summary>
	public void Colorize(int part, int side) {
		partSides[part] = side;
	}
}
