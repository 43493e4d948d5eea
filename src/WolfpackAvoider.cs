using System;
using UnityEngine;

/// <summary>
/// A trigger under a wolf: avoidEnemy is the other "EnemyMob" inside it, cleared when it leaves.
/// </summary>
[Serializable]
public class WolfpackAvoider : MonoBehaviour
{
	public GameObject avoidEnemy;

	public virtual void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.CompareTag("EnemyMob") && other.transform != transform.root) avoidEnemy = other.gameObject;
	}

	public virtual void OnTriggerExit(Collider other)
	{
		if (other.gameObject == avoidEnemy) avoidEnemy = null;
	}
}
