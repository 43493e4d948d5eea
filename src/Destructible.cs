/*
 * Handles OnShot messages: each hit spawns an effect, pushes the rigidbody away from the damage
 * owner and subtracts damage, and at zero hit points the object explodes and is destroyed.
 */
using UnityEngine;

[AddComponentMenu("DudeWorld/Destructible")]
public class Destructible : MonoBehaviour
{
	public int hitPoints = 10;
	public bool doesntDegrade;
	public GameObject hitPrefab;
	public GameObject explosionPrefab;

	void OnShot(DamageEvent d)
	{
		OnHit();

		if(rigidbody != null)
		{
			rigidbody.AddForce(100*d.knockback*(this.transform.position-d.owner.transform.position).normalized);
		}

		hitPoints -= d.damage;
		if(hitPoints <= 0)
		{
			OnKill();
		}
		// A surviving object with doesntDegrade gets the damage back, so only one hit as large as
		// its hit points destroys it.
		if(hitPoints > 0 && doesntDegrade)
		{
			hitPoints += d.damage;
		}
	}

	protected void OnHit()
	{
		if(hitPrefab != null)
		{
			GameObject go = Instantiate(hitPrefab, transform.position, transform.rotation) as GameObject;
		}
	}

	protected void OnKill()
	{
		if(transform.childCount > 0)
		{
			foreach(Transform child in transform)
			{
				Instantiate(explosionPrefab, child.position, child.rotation);
			}
		}
		else
		{
			Instantiate(explosionPrefab, transform.position, transform.rotation);
		}
		Destroy(this.gameObject);
	}
}
