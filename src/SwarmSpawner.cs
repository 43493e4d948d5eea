/*
 * Spawns prefab copies at random whole-unit points inside this object's box. Start hides the
 * marker renderer and, if spawnOnAwake is set, runs the doSpawn coroutine. That coroutine spawns
 * one batch, then either destroys the spawner or waits frequency seconds and starts itself again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SwarmSpawner : MonoBehaviour {

    // modt rats and such spawns with this
	public GameObject prefab;
	public bool spawnOnAwake = true;
    public bool destroyOnSpawn; 
	public int spawnCount = 5;
	public float frequency = 30;
	
	void Start () {
        // for debugging
        if (renderer != null)
		    renderer.enabled = false;
        
        // if it triggers on awake make it spawn quick
        if (spawnOnAwake)
			StartCoroutine("doSpawn");
	}

    void OnDrawGizmos() {
        Gizmos.color = new Color(0.8f, 0.2f, 0.2f);
        Gizmos.DrawIcon(transform.position, "gizmo_rat.png");
        Gizmos.DrawWireCube(transform.position, transform.localScale);
    }

    IEnumerator doSpawn() {
        Spawn();
        if (destroyOnSpawn)
            Destroy(this.gameObject);
        else {
            if (frequency > 0) {
			    yield return new WaitForSeconds(frequency);
			    // Each wave starts a fresh coroutine instead of looping, so a frequency of zero or
			    // less gives a single wave.
			    StartCoroutine("doSpawn");
            }
        }
	}

	void Spawn() {
		Vector3 pos = Vector3.up;
		int tries = 0;
		
		List<Vector3> spawnPosistions = new List<Vector3>(spawnCount);
		for(int i = 0; i < spawnCount; i++) {
	        // The tries == 0 check forces one pick per enemy. A clash with an earlier point
	        // repicks up to 11 times, after which the last point is kept even if it is taken.
	        while(spawnPosistions.Contains(pos) || tries == 0) {
	            Vector2 temp = Random.insideUnitCircle * (transform.localScale.x / 2);
	            pos = temp;
	            pos.x = Random.value -.5f;
	            pos.z = Random.value -.5f;
	            pos.y = 1;
	            // The point starts in the unit square around the local center at height 1, so the
	            // spawn area follows the transform's scale. Rounding x and z afterwards lets
	            // duplicate points compare exactly.
	            pos = transform.TransformPoint(pos);
	            pos.x = Mathf.Round(pos.x);
	            pos.z = Mathf.Round(pos.z);
	            tries += 1;
	            if (tries > 10)
	                break;
	        }
			tries = 0;
        	Object.Instantiate(prefab, pos, Quaternion.identity);
			spawnPosistions.Add(pos);
		}
	}
	
}
