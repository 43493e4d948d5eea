using UnityEngine;

public static class Utils {

	/// <summary>
	/// The text of a Resources text asset; throws when there is none, so callers can fall back.
	/// </summary>
	public static string LoadJsonFromFile(string name)
	{
		TextAsset asset = Resources.Load(name) as TextAsset;
		if (asset == null) {
			throw new System.IO.FileNotFoundException("no Resources text asset " + name);
		}
		return asset.text;
	}

	/// <summary>
	/// Lays height points (x, height, z) onto a grid indexed [x, z] from the smallest x and z.
	/// </summary>
	public static float[,] Gridify(Vector3[] points)
	{
		float minx = Mathf.Infinity, minz = Mathf.Infinity, maxx = -Mathf.Infinity, maxz = -Mathf.Infinity;
		foreach (Vector3 p in points) {
			minx = Mathf.Min(minx, p.x); maxx = Mathf.Max(maxx, p.x);
			minz = Mathf.Min(minz, p.z); maxz = Mathf.Max(maxz, p.z);
		}
		float[,] grid = new float[(int)Mathf.Round(maxx - minx) + 1, (int)Mathf.Round(maxz - minz) + 1];
		foreach (Vector3 p in points) {
			grid[(int)Mathf.Round(p.x - minx), (int)Mathf.Round(p.z - minz)] = p.y;
		}
		return grid;
	}

	/// <summary>
	/// Draws a grid as grey pixels, pixel (x, y) from grid[x, y], values above 1 clamped.
	/// </summary>
	public static Texture2D DrawGridOnTexture(float[,] grid)
	{
		Texture2D texture = new Texture2D(grid.GetLength(0), grid.GetLength(1), TextureFormat.RGB24, false);
		texture.filterMode = FilterMode.Point;
		for (int x = 0; x < grid.GetLength(0); x++) {
			for (int y = 0; y < grid.GetLength(1); y++) {
				float c = Mathf.Min(grid[x, y], 1f);
				texture.SetPixel(x, y, new Color(c, c, c, c));
			}
		}
		texture.Apply();
		return texture;
	}
}
