using UnityEngine;

/// <summary>
/// A height map by random midpoint displacement (diamond-square) on a square of size points.
/// </summary>
public class RMDMap {

	int size;
	float roughness;
	bool normalize;

	/// <param name="size">points along each side</param>
	/// <param name="roughness">the largest random offset, halved at each finer step</param>
	/// <param name="normalize">scale the heights into 0..1</param>
	public RMDMap(float size, float roughness, bool normalize)
	{
		this.size = (int)size;
		this.roughness = roughness;
		this.normalize = normalize;
	}

	/// <summary>
	/// Points (x, height, z) for x and z from 0 to size - 1.
	/// </summary>
	public Vector3[] generateMap()
	{
		int n = 1;
		while (n + 1 < size) n *= 2;
		n += 1;
		float[,] h = new float[n, n];
		float amp = roughness;
		h[0, 0] = Random.Range(-amp, amp); h[0, n-1] = Random.Range(-amp, amp);
		h[n-1, 0] = Random.Range(-amp, amp); h[n-1, n-1] = Random.Range(-amp, amp);

		for (int step = n - 1; step > 1; step /= 2) {
			int half = step / 2;
			// diamond step: the centre of each square
			for (int z = half; z < n; z += step) {
				for (int x = half; x < n; x += step) {
					h[x, z] = (h[x-half, z-half] + h[x+half, z-half] + h[x-half, z+half] + h[x+half, z+half]) / 4f + Random.Range(-amp, amp);
				}
			}
			// square step: the middle of each edge, from the neighbours that exist
			for (int z = 0; z < n; z += half) {
				for (int x = (z + half) % step; x < n; x += step) {
					float sum = 0; int count = 0;
					if (x - half >= 0) { sum += h[x-half, z]; count++; }
					if (x + half < n) { sum += h[x+half, z]; count++; }
					if (z - half >= 0) { sum += h[x, z-half]; count++; }
					if (z + half < n) { sum += h[x, z+half]; count++; }
					h[x, z] = sum / count + Random.Range(-amp, amp);
				}
			}
			amp *= 0.5f;
		}

		float min = Mathf.Infinity, max = -Mathf.Infinity;
		for (int z = 0; z < size; z++) {
			for (int x = 0; x < size; x++) {
				min = Mathf.Min(min, h[x, z]); max = Mathf.Max(max, h[x, z]);
			}
		}
		Vector3[] points = new Vector3[size * size];
		for (int z = 0; z < size; z++) {
			for (int x = 0; x < size; x++) {
				float y = h[x, z];
				if (normalize) y = max > min ? (y - min) / (max - min) : 0f;
				points[z * size + x] = new Vector3(x, y, z);
			}
		}
		return points;
	}
}
