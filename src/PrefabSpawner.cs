/*
 * Instantiates the prefab at the spawner's position and rotation delay seconds after Start; the
 * spawner itself stays.
 */
using UnityEngine;
using System.Collections;

public class PrefabSpawner : MonoBehaviour {
	
	public GameObject prefab;
	public float delay;
	
	// Use this for initialization
	void Start () {
		StartCoroutine("Spawn");
	}
	
	IEnumerator Spawn () {
		yield return new WaitForSeconds(delay);
		Object.Instantiate(prefab, transform.position, transform.rotation);
	}
}
