/*
 * Replaces itself with one prefab chosen by dungeon level, destroying the spawner in either
 * branch.
 */
using UnityEngine;

public class LevelSpawner : MonoBehaviour {
	
	public bool onlySelectedLevels = false;
	public GameObject[] prefabs;
	
	void Start () {
		int level = Director.GetSingleton().dungeonLevel;
		if (onlySelectedLevels && level > prefabs.Length) {
			Destroy(gameObject);
			return;
		}
		
		// Level 1 picks prefabs[0]; levels past the end reuse the last prefab unless
		// onlySelectedLevels dropped the spawner above.
		level = Mathf.Min(level, prefabs.Length);
		
		// instantiate, don't worry about parenting
		Instantiate(prefabs[level-1], transform.position, transform.rotation);

		Destroy(gameObject);
	}
	
}
