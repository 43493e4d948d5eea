using UnityEngine;

public static class LibProcgen {

	/// <summary>
	/// The 8 corners and side middles of a square region, in loop order from (-r, +r): side k runs
	/// over corners 2k, 2k+1 and 2k+2 (mod 8) and faces +z, +x, -z and -x for k = 0..3. The border is
	/// left free inside the radius for PerturbPoints.
	/// </summary>
	public static Vector3[] MakeCorners(Vector3 center, int radius, int border)
	{
		float r = radius - border;
		return new Vector3[] {
			center + new Vector3(-r, 0, r), center + new Vector3(0, 0, r),
			center + new Vector3(r, 0, r), center + new Vector3(r, 0, 0),
			center + new Vector3(r, 0, -r), center + new Vector3(0, 0, -r),
			center + new Vector3(-r, 0, -r), center + new Vector3(-r, 0, 0)
		};
	}

	/// <summary>
	/// A copy with each point moved randomly by up to amount on x and on z.
	/// </summary>
	public static Vector3[] PerturbPoints(Vector3[] points, int amount)
	{
		Vector3[] moved = new Vector3[points.Length];
		for (int i = 0; i < points.Length; i++) {
			moved[i] = points[i] + new Vector3(Random.Range(-(float)amount, amount), 0, Random.Range(-(float)amount, amount));
		}
		return moved;
	}

	/// <summary>
	/// The midpoint of p1 and p2, moved sideways (across the line, on the ground plane) by up to
	/// variation.
	/// </summary>
	public static Vector3 Bisect(Vector3 p1, Vector3 p2, int variation)
	{
		Vector3 dir = p2 - p1;
		Vector3 side = new Vector3(-dir.z, 0, dir.x).normalized;
		return (p1 + p2) * 0.5f + side * Random.Range(-(float)variation, variation);
	}
}
