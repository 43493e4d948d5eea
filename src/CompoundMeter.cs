using UnityEngine;

/// <summary>
/// Several values drawn as bars over one scale: bar i is scaled along x to its value's fraction
/// of maxValue.
/// </summary>
public class CompoundMeter : MonoBehaviour {
	public float maxValue = 100f;
	public float[] currentValues = new float[2];
	public Transform[] bars = new Transform[0];

	public float Fraction(int i)
	{
		return maxValue > 0f ? Mathf.Clamp01(currentValues[i] / maxValue) : 0f;
	}

	void Update()
	{
		for (int i = 0; i < bars.Length && i < currentValues.Length; i++) {
			if (bars[i] != null) {
				Vector3 scale = bars[i].localScale;
				scale.x = Fraction(i);
				bars[i].localScale = scale;
			}
		}
	}
}
