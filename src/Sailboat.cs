/*
 * Simulates a sailboat on a flat water plane. Sail force depends on the angle between the bow and
 * the wind. AddThrottle, AddGib and Rudder are called from outside, usually by SailboatController.
 * FixedUpdate applies sail thrust, heels the hull, and then pins height, roll and pitch so the
 * boat only moves and yaws on the plane. Trigger callbacks on colliders tagged ShallowWater
 * control whether DropAnchor may toggle the anchor. They also record the island returned by
 * GetNearestIsland.
 */
using Boo.Lang.Runtime;
using System;
using UnityEngine;

[Serializable]
public class Sailboat : MonoBehaviour
{
	public Wind wind;

	public string rigging;

	public float yawForce;

	public float sailForce;

	public bool anchorDown;

	public Texture2D sailTexture;

	/// <summary>
	/// Sail trim from 0 to 1. It scales both thrust and the sail meshes.
	/// </summary>
	private float throttle;

	/// <summary>
	/// Written by GetForceFromWind and read by the heel logic in FixedUpdate.
	/// </summary>
	private float wind_angle;

	private Transform gibLine;

	private float gibAmount;

	private Transform mainSheet;

	private Transform mast;

	private Transform rudder;

	private Vector3 forward;

	private float originalY;

	private float anchorSpeedLimit;

	private float wind_dot;

	private float heel_angle;

	private bool canAnchor;

	/// <summary>
	/// Parent of the last ShallowWater trigger touched. It is kept after leaving the trigger.
	/// </summary>
	private Transform nearestIsland;

	public Sailboat()
	{
		yawForce = 300f;
		sailForce = 5000f;
		forward = Vector3.forward;
		anchorSpeedLimit = 0.3f;
	}

	public virtual void Start()
	{
		gibLine = transform.Find("gib_line");
		rudder = transform.Find("rudder line");
		mainSheet = transform.Find("mast/halyard");
		mast = transform.Find("mast");
		originalY = transform.position.y;
		if (sailTexture != null)
		{
			Transform mainSail = this.transform.Find("mast/halyard/main_sheet");
			Transform gibSail = this.transform.Find("gib_line/gib_sheet");
			if (mainSail != null) mainSail.renderer.material.mainTexture = sailTexture;
			if (gibSail != null) gibSail.renderer.material.mainTexture = sailTexture;
		}
	}

	public virtual void AddThrottle(float throttleChange)
	{
		// The value is clamped to 0 to 1. For example, 0.95 plus 0.1 gives 1.05, which is clamped
		// to 1.
		if (throttle < 1f && throttleChange > 0 || throttle > 0 && throttleChange < 0) throttle += throttleChange;
		if (throttle < 0)
			throttle = 0;
		else if (throttle > 1)
			throttle = 1f;
	}

	public virtual void AddGib(float gibChange)
	{
		// The range test happens before the addition, so gibAmount can pass ±1 by at most one
		// step.
		if (gibAmount < 1f && gibChange > 0 || gibAmount > -1f && gibChange < 0)
		{
			gibAmount += gibChange;
			if (gibLine != null)
			{
				Vector3 gibAngles = gibLine.localEulerAngles;
				gibAngles.z = gibAmount * 35f;
				gibLine.localEulerAngles = gibAngles;
			}
			Vector3 mastAngles = mast.localEulerAngles;
			mastAngles.y = -gibAmount * 10f;
			mast.localEulerAngles = mastAngles;
		}
	}

	public virtual void Update()
	{
		// The 0.05 floor keeps the sails visible at zero throttle.
		float sailScale = Mathf.Max(0.05f, throttle);
		if (gibLine != null)
			gibLine.localScale = new Vector3(1, sailScale, 1);
		mainSheet.localScale = new Vector3(1, sailScale, 1);
	}

	public virtual void FixedUpdate()
	{
		forward = transform.TransformDirection(Vector3.forward);
		// GetForceFromWind runs only when the anchor is up, so wind_angle keeps its last value
		// while anchored.
		if (!anchorDown) rigidbody.AddForce(GetForceFromWind() * forward * sailForce * throttle * Time.fixedDeltaTime);
		if (wind_angle < 110)
		{
			Vector3 right = transform.TransformDirection(Vector3.right);
			wind_dot = Vector3.Dot(right, wind.wind.normalized);
			// Heel grows with throttle and with closeness to the wind. Throttle 1 at 50 degrees
			// gives (110-50)*0.25 = 15 degrees, negated when the wind comes from the starboard
			// side.
			heel_angle = throttle * (110 - wind_angle) * 0.25f;
			if (wind_dot > 0) heel_angle *= -1;
			Vector3 localEulerAngles = this.transform.localEulerAngles;
			localEulerAngles.z = heel_angle;
			this.transform.localEulerAngles = localEulerAngles;
		}
		Vector3 velocity = rigidbody.velocity;
		// Vertical velocity, roll and pitch spin, and height are reset every physics step, which
		// leaves only planar motion and yaw.
		velocity.y = 0;
		rigidbody.velocity = velocity;
		Vector3 angularVelocity = rigidbody.angularVelocity;
		angularVelocity.x = 0;
		rigidbody.angularVelocity = angularVelocity;
		Vector3 angularVelocity2 = rigidbody.angularVelocity;
		angularVelocity2.z = 0;
		rigidbody.angularVelocity = angularVelocity2;
		Vector3 position = this.transform.position;
		position.y = originalY;
		this.transform.position = position;
	}

	public virtual float GetForceFromWind()
	{
		wind_angle = Vector3.Angle(transform.TransformDirection(Vector3.forward), wind.wind);
		float factor = 1f;
		// An angle of exactly 40, 80, 110 or 170 matches no branch and keeps the factor of 1. At
		// 60 degrees with a wind magnitude of 10, the force is 0.8*10 = 8.
		if (wind_angle < 40f) factor = 0.2f;
		else if (wind_angle > 40f && wind_angle < 80f) factor = 0.8f;
		else if (wind_angle > 80f && wind_angle < 110) factor = 1f;
		else if (wind_angle > 110f && wind_angle < 170) factor = 0.7f;
		else if (wind_angle > 170) factor = 0.6f;
		return factor * wind.wind.magnitude;
	}

	public virtual void Rudder(float direction)
	{
		// The rudder mesh turns 25 degrees per unit of input, opposite to the torque.
		float torque = direction * yawForce * Time.fixedDeltaTime;
		rigidbody.AddTorque(0, torque, 0);
		Vector3 localEulerAngles = rudder.localEulerAngles;
		localEulerAngles.y = -direction * 25f;
		rudder.localEulerAngles = localEulerAngles;
	}

	public virtual void DropAnchor()
	{
		// Toggling needs both linear and angular speed at or below 0.3 and shallow water. The
		// speed check comes first.
		if (rigidbody.velocity.magnitude > anchorSpeedLimit || rigidbody.angularVelocity.magnitude > anchorSpeedLimit)
		{
			Debug.Log(RuntimeServices.op_Addition("You're moving too fast! ", rigidbody.velocity.magnitude));
		}
		else if (!canAnchor)
			Debug.Log("not in shallow water!");
		else if (anchorDown) anchorDown = false;
		else anchorDown = true;
	}

	public virtual void OnTriggerStay(Collider other)
	{
		if (other.gameObject.CompareTag("ShallowWater"))
		{
			canAnchor = true;
			nearestIsland = other.transform.parent;
		}
	}

	public virtual void OnTriggerExit(Collider other)
	{
		if (other.gameObject.CompareTag("ShallowWater")) canAnchor = false;
	}

	public virtual Transform GetNearestIsland()
	{
		return nearestIsland;
	}

	public virtual void Main()
	{
	}
}
