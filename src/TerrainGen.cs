/*
 * At Awake, builds a flat grid of block prefabs parented under this object, puts occasional trees
 * on top, and writes a running block count to a GUIText.
 */
using UnityEngine;

public class TerrainGen : MonoBehaviour
{
    public GameObject blockPrefab;
    public GameObject treePrefab;
    public GUIText progress;
    public Vector3 dimensions; 

    void Awake()
    {
        Generate();
    }

    private void Generate()
    {
        int count = 0;
        int max = (int)(dimensions.x * dimensions.y);

        // dimensions.y gives the depth along z and dimensions.x the width along x.
        for (int z = 0; z < dimensions.y; z++)
        {
            for (int x = 0; x < dimensions.x; x++)
            {
                Vector3 pos = transform.position + new Vector3(x, 0, z);
                GameObject clone = (GameObject)Instantiate(blockPrefab, pos, Quaternion.identity);
                clone.transform.parent = transform;

                // Each block has about a 2% chance of a tree two units above it, so a 50 by 50
                // grid averages 50 trees.
                if (Random.value < 0.02d)
                {
                    GameObject cloneTree = (GameObject)Instantiate(treePrefab, pos + new Vector3(0, 2, 0), Quaternion.identity);
                    cloneTree.transform.parent = transform;
                }

                count += 1;

                progress.text = "Generating Terrain\n" + count;
            }
        }
    }
}
