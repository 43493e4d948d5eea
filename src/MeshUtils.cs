using UnityEngine;

public static class MeshUtils {

	/// <summary>
	/// Recolours a mesh from a palette: each vertex's own colour marks its part, its strongest
	/// channel (red, green, blue) picking colors[0], [1] or [2]. A vertex with no strongest channel
	/// (grey, white or black) takes colors[3] where given, else keeps its colour.
	/// </summary>
	public static void WeaponColor(Mesh mesh, Color[] colors)
	{
		int count = mesh.vertexCount;
		Color[] marks = mesh.colors;
		Color[] painted = new Color[count];
		for (int i = 0; i < count; i++) {
			Color c = i < marks.Length ? marks[i] : Color.white;
			float max = Mathf.Max(c.r, Mathf.Max(c.g, c.b));
			float min = Mathf.Min(c.r, Mathf.Min(c.g, c.b));
			if (max - min < 0.01f) {
				painted[i] = colors.Length > 3 ? colors[3] : c;
			} else if (max == c.r) {
				painted[i] = colors[0];
			} else if (max == c.g) {
				painted[i] = colors[1];
			} else {
				painted[i] = colors[2];
			}
		}
		mesh.colors = painted;
	}
}
