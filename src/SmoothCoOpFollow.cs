using UnityEngine;

/// <summary>
/// The camera's script: follows the middle of the players, one target per player slot, from
/// offset, smoothly, and shakes on DoEffect.
/// </summary>
public class SmoothCoOpFollow : MonoBehaviour {
	public Transform[] targets = new Transform[4];
	public Vector3 offset = new Vector3(0f, 10f, -7f);
	public float smoothing = 5f;

	private Vector3 lastCenter;
	private float shake;

	/// <summary>
	/// The middle of the live targets on the ground. Empty slots are filled from the Director's
	/// players.
	/// </summary>
	public Vector3 center {
		get {
			Director director = Director.GetSingleton();
			Vector3 sum = Vector3.zero;
			int count = 0;
			for (int i = 0; i < targets.Length; i++) {
				if (targets[i] == null && director != null && i < director.playerDudes.Length && director.playerDudes[i] != null) {
					targets[i] = director.playerDudes[i].transform;
				}
				if (targets[i] != null && targets[i].gameObject.active) {
					sum += targets[i].position;
					count++;
				}
			}
			if (count > 0) {
				lastCenter = sum / count;
				lastCenter.y = 0;
			}
			return lastCenter;
		}
	}

	void LateUpdate()
	{
		Vector3 goal = center + offset;
		transform.position = Vector3.Lerp(transform.position, goal, smoothing * Time.deltaTime) + Random.insideUnitSphere * shake;
		shake = Mathf.Max(0f, shake - Time.deltaTime);
	}

	public void DoEffect(float amount)
	{
		shake = amount;
	}
}
