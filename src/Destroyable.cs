/*
 * Tracks hit points for an object that bullets can hit, and destroys it with an explosion once
 * they run out. A trigger hit reads the bullet's damage and passes it to OnDamage. Update then
 * checks the total every frame and calls Kill at zero or below.
 */
using Boo.Lang.Runtime;
using System;
using UnityEngine;

[Serializable]
[AddComponentMenu("Oolong/Destroyable")]
public class Destroyable : MonoBehaviour
{
	public string team;

	public int hitPoints;

	public GameObject explosionType;

	public Destroyable()
	{
		hitPoints = 100;
	}

	public virtual void OnDamage(object amount)
	{
		// The subtraction goes through the Boo runtime, so amount can be any boxed numeric type,
		// and the result is unboxed back to int.
		hitPoints = RuntimeServices.UnboxInt32(RuntimeServices.InvokeBinaryOperator("op_Subtraction", hitPoints, amount));
	}

	public virtual void OnTriggerEnter(Collider collider)
	{
		// Assumes anything entering the trigger carries a Bullet component.
		Bullet bullet = (Bullet)collider.gameObject.GetComponent(typeof(Bullet));
		int damage = bullet.damage;
		OnDamage(damage);
		Debug.Log(RuntimeServices.op_Addition("HP is now ", hitPoints));
	}

	public virtual void Update()
	{
		if (hitPoints <= 0) Kill();
	}

	public virtual void Kill()
	{
		Component[] trails = transform.GetComponentsInChildren(typeof(TrailRenderer));
		for (int i = 0; i < trails.Length; i++)
		{
			TrailRenderer trailRenderer = (TrailRenderer)trails[i];
			// Unparenting the trails and setting autodestruct lets them fade out on their own
			// after this object is destroyed, instead of vanishing with it.
			trailRenderer.transform.parent = null;
			trailRenderer.autodestruct = true;
		}
		Instantiate(explosionType, transform.position, transform.rotation);
		Destroy(gameObject);
	}

	public virtual void Main()
	{
	}
}
