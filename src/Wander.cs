/*
 * Makes a Dude wander in short bursts. Each burst picks a random point within tetherRadius of its
 * current position, snaps the direction to one of eight grid directions, walks for a random time,
 * and then picks again. Start may idle the wanderer for good, and OnEnable and OnDisable switch a
 * flag that Update checks.
 */
using System;
using UnityEngine;

[Serializable]
[AddComponentMenu("DudeWorld/AI/Wander")]
public class Wander : MonoBehaviour
{
	public float pauseMin;

	public float pauseMax;

	public float tetherRadius;

	public float idleChance;

	private Vector2 tetherPos;

	private Dude dude;

	private Vector3 destination;

	private Vector3 moveVec;

	private float pauseDiff;

	private float cooldown;

	private bool disabled;

	public Wander()
	{
		pauseMin = 0.5f;
		pauseMax = 1f;
		tetherRadius = 5f;
		idleChance = 0.3f;
		tetherPos = Vector2.zero;
		// Computed from the defaults at construction, giving 0.5.
		pauseDiff = pauseMax - pauseMin;
	}

	public virtual void Start()
	{
		dude = (Dude)GetComponent(typeof(Dude));
		tetherPos = transform.position;
		// With the default idleChance of 0.3, about three in ten wanderers stay idle. OnDisable is
		// called directly, so only the flag changes and the component stays enabled.
		if (UnityEngine.Random.value <= idleChance) OnDisable();
	}

	public virtual void Update()
	{
		if (disabled) return;
		if (cooldown <= 0)
		{
			Vector2 insideUnitCircle = UnityEngine.Random.insideUnitCircle * tetherRadius;
			destination = transform.position + new Vector3(insideUnitCircle.x, 0, insideUnitCircle.y);
			Vector3 offset = transform.position - destination;
			moveVec = offset.normalized;
			// Rounding the normalized components snaps to eight directions. For example, (0.6, 0,
			// 0.8) becomes (1, 0, 1) and (0.3, 0, 0.95) becomes (0, 0, 1).
			moveVec.x = Mathf.Round(moveVec.x);
			moveVec.y = 0;
			moveVec.z = Mathf.Round(moveVec.z);
			// Adding to the cooldown rather than assigning it carries any overshoot below zero
			// into the next burst. Bursts last between pauseMin and pauseMin+pauseDiff seconds.
			cooldown += pauseMin + pauseDiff * UnityEngine.Random.value;
		}
		else
		{
			dude.RawMovement(moveVec, true);
			cooldown -= Time.deltaTime;
		}
	}

	public virtual void OnEnable()
	{
		disabled = false;
	}

	public virtual void OnDisable()
	{
		disabled = true;
	}

	public virtual void Main()
	{
	}
}
