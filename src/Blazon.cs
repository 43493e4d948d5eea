using UnityEngine;

/// <summary>
/// A coat of arms: the neutral, primary and secondary colours painted through the mask, field and
/// charge textures.
/// </summary>
public class Blazon : MonoBehaviour {
	public Color[] teamColors = new Color[3];
	public Texture2D[] teamTextures = new Texture2D[3];
	public int size = 64;

	private Texture2D blazon;

	static bool Covers(Texture2D layer, int x, int y, int size)
	{
		if (layer == null) return false;
		Color c = layer.GetPixel(x * layer.width / size, y * layer.height / size);
		return (c.r + c.g + c.b) / 3f * c.a > 0.5f;
	}

	/// <summary>
	/// Neutral where nothing covers, primary on the field, secondary on the charge; clear outside
	/// the mask, where there is one.
	/// </summary>
	public Texture2D MakeTexture()
	{
		Texture2D texture = new Texture2D(size, size, TextureFormat.ARGB32, false);
		for (int y = 0; y < size; y++) {
			for (int x = 0; x < size; x++) {
				Color c = teamColors[0];
				if (Covers(teamTextures[1], x, y, size)) c = teamColors[1];
				if (Covers(teamTextures[2], x, y, size)) c = teamColors[2];
				if (teamTextures[0] != null && !Covers(teamTextures[0], x, y, size)) c = Color.clear;
				texture.SetPixel(x, y, c);
			}
		}
		texture.Apply();
		return texture;
	}

	public void SetBlazon(Texture2D texture)
	{
		blazon = texture;
	}

	public Texture GetBlazon()
	{
		return blazon;
	}
}
