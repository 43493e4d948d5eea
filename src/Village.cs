using UnityEngine;
using System.Collections;

public class Village {

    // the name of this village
    public string name;

    // where this village is
    public Vector3 position;

    // this village's population hashed by IDs
    public Hashtable population;

    // this village's mythology
    public Mythos mythos;

    /// <summary>
    /// Counts population entries. It throws if population was never assigned.
    /// </summary>
    public int totalPopulation { get { return population.Count; } }
}
