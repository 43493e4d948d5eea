/*
 * Scales the light's starting intensity by a curve sampled at elapsed time over cycleLength, so
 * the curve should cover 0 to 1; the cycle restarts once it passes cycleLength.
 */
using UnityEngine;

public class LightFlicker : MonoBehaviour {
	
	public AnimationCurve flicker;
	public float cycleLength = 1;
	
	float initialIntensity;
	float lastCycleStart;
	
	void Start () {
		Light light = GetComponent<Light>();
		initialIntensity = light.intensity;
	}
	
	// Update is called once per frame
	void Update () {
		light.intensity = initialIntensity * flicker.Evaluate((Time.time - lastCycleStart)/cycleLength);
		if (Time.time - lastCycleStart > cycleLength) { lastCycleStart = Time.time; }
	}
}
