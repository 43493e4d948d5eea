/*
 * Routes trigger entry, trigger stay and collision contact into one handler that treats players,
 * Damageable objects and anything else differently, so the zone keeps hurting whatever remains
 * inside it.
 */
using UnityEngine;

/** A trigger-zone that damages or removes whatever enters it */
public class DeathZone : MonoBehaviour
{
	void OnTriggerEnter(Collider other)
	{
		OnTriggerStay(other);
	}

	void OnTriggerStay(Collider other)
	{
		if(other.gameObject.CompareTag ("Player"))
		{
			other.gameObject.SendMessage ("OnShot", new DamageEvent { damage = 10, team = 10 });
			other.gameObject.SendMessage ("OnFall");
		}
		else if(other.gameObject.GetComponent<Damageable>() != null)
		{
			other.gameObject.SendMessage ("OnShot", new DamageEvent { damage = 999999999, team = 10 });
		}
		else
		{
			// This is the only send here that tolerates a target without a matching handler.
			other.gameObject.SendMessage ("OnKill", SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnCollisionEnter(Collision collision)
	{
		OnTriggerEnter(collision.collider);
	}
}
