/*
 * Replaces itself with one weighted random prefab, or with a weaponContainer pickup told to use
 * that prefab.
 */
using UnityEngine;

public class RandomSpawner : MonoBehaviour {
	
	public bool spawnOnAwake = true;
	public GameObject[] possiblePrefabs;
	public float[] weights;
	public GameObject weaponContainer;
	
	float[] realWeights;
	
	// Use this for initialization
	void Start () {
		
		realWeights = new float[weights.Length];
		float totalWeights = 0;
		
		foreach (float val in weights)
		{
			totalWeights += val;
		}
		
		// Weights are normalized to sum to 1: [1, 3] becomes [0.25, 0.75].
		for (int i=0; i<realWeights.Length; i++) {
			realWeights[i] = weights[i]/totalWeights;
		}
		
		if (spawnOnAwake) {
			OnSpawn();
		}
	}
	
	void OnSpawn() {
		// implement something like weighted selection algorithm
		float maxRND = -1;
		GameObject prefab = possiblePrefabs[0];
		// Each entry scores its weight minus a fresh random value and the highest wins: with draws
		// 0.1 and 0.9 the scores are 0.15 and -0.15, so entry 0 wins. All-zero weights give NaN
		// scores that never compare greater, keeping possiblePrefabs[0].
		for (int i=0; i<realWeights.Length; i++) {
			float candidateRND = realWeights[i] - Random.value;
			if (candidateRND > maxRND) {
				maxRND = candidateRND;
				prefab = possiblePrefabs[i];
			}
		}
		
		if (weaponContainer == null) {
			// for now this means melee weaps only
			GameObject newObject = Instantiate(prefab, transform.position, transform.rotation) as GameObject;
			newObject.transform.position -= new Vector3(0,0.2f,0);
		} else {
			// Melee weapons only
			GameObject newWeaponContainer = Instantiate(weaponContainer, transform.position, transform.rotation) as GameObject;
			MeleeWeaponPickup container = newWeaponContainer.GetComponent(typeof (MeleeWeaponPickup)) as MeleeWeaponPickup;
			container.weaponPrefab = prefab;
		}

		Destroy(gameObject);
	}
	
}
