/*
 * Reads player-one input into a sibling Sailboat and keeps the camera's compass needle and wind
 * vane in line with the boat's heading. Once the anchor is down, it asks the nearest island's
 * IslandData to land a party and then disables itself, so neither Update nor FixedUpdate runs
 * again.
 */
using System;
using UnityEngine;

[Serializable]
public class SailboatController : MonoBehaviour
{
	public Wind wind;

	public GameObject dudePrefab;

	public float rudderGravity;

	public float mainGravity;

	private float wind_angle;

	private Transform compass_needle;

	private Transform windex;

	private Vector3 forward;

	private Sailboat boat;

	private float throttle;

	public SailboatController()
	{
		rudderGravity = 0.25f;
		mainGravity = 0.5f;
		forward = Vector3.forward;
	}

	public virtual void Start()
	{
		boat = (Sailboat)GetComponent(typeof(Sailboat));
		compass_needle = Camera.main.transform.Find("compass/needle");
		windex = Camera.main.transform.Find("windex");
	}

	public virtual void Update()
	{
		Vector3 needleAngles = compass_needle.localEulerAngles;
		// The needle counter-rotates by the boat's yaw so it keeps pointing the same world
		// direction.
		needleAngles.y = -transform.eulerAngles.y;
		compass_needle.localEulerAngles = needleAngles;
		if (windex != null)
		{
			// Vector3.Angle is unsigned, from 0 to 180, so wind from the left or right of world
			// forward gives the same value.
			float angle = Vector3.Angle(Vector3.forward, wind.wind);
			Vector3 windexAngles = windex.localEulerAngles;
			windexAngles.z = transform.eulerAngles.y - angle;
			windex.localEulerAngles = windexAngles;
		}
		if (Input.GetButtonDown("Anchor_1")) boat.DropAnchor();
		if (boat.anchorDown)
		{
			Debug.Log("dropping anchor!");
			Transform nearestIsland = boat.GetNearestIsland();
			IslandData islandData = (IslandData)nearestIsland.GetComponent(typeof(IslandData));
			if (islandData != null) islandData.LandParty();
			// Disabling here stops this block from repeating every frame.
			this.enabled = false;
		}
	}

	public virtual void FixedUpdate()
	{
		boat.Rudder(Input.GetAxis("Horizontal_1"));
		// Full stick changes throttle by 1*0.5*0.02 = 0.01 per step when the fixed step is 0.02,
		// so a full sweep takes about 100 steps.
		boat.AddThrottle(Input.GetAxis("Vertical_1") * mainGravity * Time.fixedDeltaTime);
		boat.AddGib(Input.GetAxis("Gib"));
	}

	public virtual void Main()
	{
	}
}
