/*
 * Enemy AI that hunts the nearest object tagged Player with a sibling Dude. At most once per
 * thinkPeriod, or whenever prey is null, FixedUpdate picks a new target. It then blocks or dodges
 * if the prey is attacking nearby, steers away from any enemy the child WolfpackAvoider reports or
 * else towards the prey, and attacks once within attackDistance. Seek stores the prey's position
 * as destination, and the next step's distance checks measure against that stored point. Evaluate
 * refreshes the list of other mobs and schedules itself again every 30 seconds through
 * StartEvaluate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
[AddComponentMenu("DudeWorld/AI/Wolfpack")]
public class Wolfpack : MonoBehaviour
{
	public int enemyLevel;

	public float attackDistance;

	public float dangerDistance;

	public float minPreyDistance;

	public float maxWolfDistance;

	public bool canBlock;

	public bool canDodge;

	public Dude prey;

	public SwordzDude preySwordz;

	private Dude dude;

	/// <summary>
	/// Prey position saved by the last Seek. Until the first Seek it is the origin.
	/// </summary>
	private Vector3 destination;

	private Vector3 moveVec;

	private float cooldown;

	private bool disabled;

	private GameObject[] others;

	private GameObject closestOther;

	private float lastThought;

	private Transform animated;

	private GameObject[] pack;

	private float thinkPeriod;

	private GameObject combattant;

	private WolfpackAvoider avoider;

	public Wolfpack()
	{
		enemyLevel = 1;
		attackDistance = 1f;
		dangerDistance = 2f;
		minPreyDistance = 2f;
		maxWolfDistance = 10f;
		thinkPeriod = 1f;
	}

	public virtual void Start()
	{
		dude = (Dude)GetComponent(typeof(Dude));
		animated = transform.Find("graphics/bjorn");
		pack = GameObject.FindGameObjectsWithTag("EnemyMob");
		avoider = this.gameObject.GetComponentInChildren(typeof(WolfpackAvoider)) as WolfpackAvoider;
		// Stops the wolf's own body from colliding with its avoidance trigger.
		if (avoider != null) Physics.IgnoreCollision(collider, avoider.collider);
	}

	public virtual void FixedUpdate()
	{
		if (disabled) return;
		if (prey == null || Time.fixedTime - lastThought > thinkPeriod)
		{
			lastThought = Time.fixedTime;
			GameObject closest = null;
			GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
			// Distances are stored truncated to whole units. For example, 3.7 becomes 3 for later
			// comparisons.
			int closestDistance = 9999;
			for (int i = 0; i < players.Length; i++)
			{
				GameObject player = players[i];
				float distance = Vector3.Distance(player.transform.position, transform.position);
				if (distance < closestDistance)
				{
					closest = player;
					closestDistance = (int)distance;
				}
			}
			// With no Player-tagged objects in the scene, the whole step is skipped.
			if (closest == null) return;
			prey = (Dude)closest.GetComponent(typeof(Dude));
			preySwordz = (SwordzDude)closest.GetComponent(typeof(SwordzDude));
		}
		Vector3 to = destination - transform.position;
		float magnitude = to.magnitude;
		if ((canBlock || canDodge) && preySwordz.status.attacking)
		{
			if (magnitude <= dangerDistance)
			{
				if (canBlock)
					dude.SendMessage("OnBlock");
				else if (canDodge)
				{
					Avoid(to);
					dude.SendMessage("OnDodge");
				}
			}
		}
		else dude.SendMessage("OnBlockEnd");
		if (avoider != null && avoider.avoidEnemy != null)
		{
			Vector3 distVec = avoider.avoidEnemy.transform.position - transform.position;
			// Slerp halfway between the prey and enemy directions, then flee from the blend.
			Vector3 distVec2 = Vector3.Slerp(to, distVec, 0.5f);
			Avoid(distVec2);
		}
		else Seek(to);
		if (magnitude <= attackDistance) Attack(prey.transform.position);
	}

	public virtual void Seek(Vector3 distVec)
	{
		Seek(distVec, true);
	}

	public virtual void Seek(Vector3 distVec, bool align)
	{
		// No steering happens while the Dude has an external force on it.
		if (dude.GetForce() != Vector3.zero) return;
		destination = prey.transform.position;
		moveVec = distVec.normalized;
		moveVec.x = Mathf.Round(moveVec.x);
		moveVec.y = 0;
		moveVec.z = Mathf.Round(moveVec.z);
		if (moveVec != Vector3.zero)
			animated.animation.Play("bjorn_walk");
		else animated.animation.Stop("bjorn_walk");
		dude.RawMovement(moveVec, align);
	}

	public virtual void Avoid(Vector3 distVec)
	{
		// Runs away without turning to face the movement direction.
		Seek(distVec * -1, false);
	}

	public virtual void Attack(Vector3 target)
	{
		Vector3 direction = target - transform.position;
		direction = direction.normalized;
		// Snaps the facing to one of eight grid directions, the same way Seek snaps movement.
		direction.x = Mathf.Round(direction.x);
		direction.y = 0;
		direction.z = Mathf.Round(direction.z);
		dude.Look(direction);
		dude.gameObject.SendMessage("OnAttack");
	}

	public virtual IEnumerator StartEvaluate()
	{
		yield return new WaitForSeconds(30f);
		Evaluate();
	}

	public virtual void Evaluate()
	{
		others = GameObject.FindGameObjectsWithTag("EnemyMob");
		// Each call starts a new 30-second loop, so every extra call adds another repeating loop.
		StartCoroutine(StartEvaluate());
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
