/*
 * Fills a size-by-size grid of chunk prefab instances at integer X/Z positions, naming each "i,j"
 * and parenting it here; the default 64 gives 4096 instances.
 */
using UnityEngine;

public class ChunkMaker : MonoBehaviour {
    public GameObject chunkPrefab;
    public int size = 64;
	
	void Start () {
        for (int i = 0; i < size; i++) {
            for (int j = 0; j < size; j++) {
                var g = Instantiate(chunkPrefab, new Vector3(i, 0, j), Quaternion.identity) as GameObject;
                g.name = string.Format("{0},{1}", i, j);
                g.transform.parent = transform;
            }
        }
	}
}
