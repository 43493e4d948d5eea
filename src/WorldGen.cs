/*
 * Scatters island prefabs at random positions on a tile grid when the scene starts, and spawns a
 * town on some of them. Generate places each island, and overlap checks candidate positions
 * against the islands already placed, using the X/Z plane.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class WorldGen : MonoBehaviour
{
    /// <summary>
    /// A seed of 0 leaves Unity's random state unseeded, so each run differs.
    /// </summary>
    public int seed;
    public int mapsize = 500;
    public int totalIslands = 25;
    public float townChance = 0.2f;
    public int minimumSeparation = 60;
    public int tileSize = 5;
    public GameObject[] islandPrefabs;
    public GameObject townPrefab;
    float islandElevation = -0.3f;

    /// <summary>
    /// Reads each island's transform.position x and z through dynamic lookups. Returns true as soon
    /// as any island lies closer than the separation in the X/Z plane.
    /// </summary>
    public virtual bool overlap(object point, object islands, float separation)
    {
        IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(islands);
        while (enumerator.MoveNext())
        {
            object island = enumerator.Current;
            var islandPosition = new Vector2(
                RuntimeServices.UnboxSingle(
                    RuntimeServices.GetSlice(
                        UnityRuntimeServices.GetProperty(island, "transform"),
                        "position",
                        new object[] {0}
                    )
                ),
                RuntimeServices.UnboxSingle(
                    RuntimeServices.GetSlice(
                        UnityRuntimeServices.GetProperty(island, "transform"),
                        "position",
                        new object[] {2}
                    )
                )
            );
            UnityRuntimeServices.Update(enumerator, island);
            var dist = Vector2.Distance((Vector2) point, islandPosition);
            if (dist < separation)
                return true;
        }
        return false;
    }

    public virtual UnityScript.Lang.Array Generate(int genSeed)
    {
        var islands = new UnityScript.Lang.Array();
        if (genSeed != 0)
            UnityEngine.Random.seed = genSeed;
        int x = 0;
        int z = 0;
        bool found = true;
        // Every iteration adds exactly one island, so the array ends with totalIslands entries.
        for (int i = 0; i < totalIslands; i++)
        {
            found = true;
            int count = 0;
            while (found)
            {
                // The integer Range result, integer-divided, snaps to the tile grid, truncating
                // toward zero. For example, 123/5 = 24 gives 120, and -123/5 = -24 gives -120.
                x = (int)
                    (Mathf.Floor(
                        UnityEngine.Random.Range(-mapsize, mapsize)/tileSize
                    )*tileSize);
                z = (int)
                    (Mathf.Floor(
                        UnityEngine.Random.Range(-mapsize, mapsize)/tileSize
                    )*tileSize);
                found = overlap(new Vector2(x, z), islands, minimumSeparation);
                // The number of retries is capped by the number of islands already placed. The
                // first island takes its first position, and a crowded map can still end up with
                // an overlap.
                if (count >= islands.length)
                    found = false;
                count++;
            }
            // The integer overload of Range excludes its maximum, so the index is always within
            // islandPrefabs.
            float selectedIsland = Mathf.Floor(
                UnityEngine.Random.Range(0, islandPrefabs.Length)
            );
            // Range(0, 270) yields 0 to 269. Integer division by 90 gives 0, 1 or 2, so the yaw is
            // 0, 90 or 180 degrees.
            float rot = Mathf.Floor(UnityEngine.Random.Range(0, 270)/90);
            Quaternion r = Quaternion.identity;
            Vector3 eulerAngles = r.eulerAngles;
            eulerAngles.y = rot*90;
            r.eulerAngles = eulerAngles;
            var island = (GameObject) Instantiate(
                islandPrefabs[(int) selectedIsland], new Vector3(x, islandElevation, z), r
            );
            // The town_spawn child marks where a town may go. It is removed whether or not a town
            // is spawned.
            Transform spawn = island.transform.Find("town_spawn");
            if (spawn != null)
            {
                if (UnityEngine.Random.value < townChance)
                {
                    var town = (GameObject) Instantiate(townPrefab, spawn.position, island.transform.rotation);
                    // Parenting the town makes it move and be destroyed along with its island.
                    town.transform.parent = island.transform;
                }
                Destroy(spawn.gameObject);
            }
            islands.Add(island);
        }
        return islands;
    }

    public virtual void Start()
    {
        Generate(seed);
    }
}
