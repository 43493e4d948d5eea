/*
 * Briefly slows game time: OnSlomo drops Time.timeScale to slomoSpeed, then Update eases it back
 * to originalSpeed over duration, and OnStop restores it.
 */
using UnityEngine;

public class Slomo : MonoBehaviour {

	public bool on;
	public float slomoSpeed = 0.5f;
	public float duration = 1f;
    private float originalSpeed = 1f;
    private float beginTime;

    private void OnSlomo()
    {
        on = true;
        Time.timeScale = slomoSpeed;
        beginTime = Time.time;
    }

    private void OnStop()
    {
        on = false;
        Time.timeScale = originalSpeed;
    }

	void Update () {
		if(on)
        {
            float timer = Time.time - beginTime;
            // With the defaults 0.5 and 1, halfway through the scale is Lerp(0.5, 1, 0.5) = 0.75.
            if (timer > duration)
                OnStop();
            else
                Time.timeScale = Mathf.Lerp(slomoSpeed, originalSpeed, timer / duration);
		}
	}
}
