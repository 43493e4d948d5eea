using System;
using UnityEngine;

/// <summary>
/// A shot: flies forward until it has gone range, and hits the first Damageable of another team.
/// </summary>
[Serializable]
public class Bullet : MonoBehaviour
{
	public int damage;
	public int range = 9999;
	public int team;
	public GameObject owner;
	public float speed = 20f;
	private float travelled;

	public virtual void Update()
	{
		float step = speed * Time.deltaTime;
		transform.position += transform.forward * step;
		travelled += step;
		if (travelled >= range) Destroy(gameObject);
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		if (other.gameObject == owner || other.GetComponent(typeof(Damageable)) == null) return;
		Dude dude = (Dude)other.GetComponent(typeof(Dude));
		if (dude != null && dude.team == team) return;
		other.gameObject.SendMessage("OnShot", new DamageEvent(owner, damage, 0f, 1, team));
		Destroy(gameObject);
	}
}
