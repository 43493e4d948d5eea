using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One hit: who dealt it, who took it, how hard, and the effects (messages such as "OnStun" with
/// their value) it carries.
/// </summary>
public class DamageEvent {
	public GameObject owner;
	public GameObject victim;
	public int damage;
	public float knockback;
	public int team;
	public bool ranged;
	public Dictionary<string, object> effects = new Dictionary<string, object>();

	public DamageEvent() { }

	/// <param name="ranged">1 for a shot, 0 for a melee hit</param>
	public DamageEvent(GameObject owner, int damage, float knockback, int ranged, int team)
	{
		this.owner = owner;
		this.damage = damage;
		this.knockback = knockback;
		this.ranged = ranged != 0;
		this.team = team;
	}
}
