using UnityEngine;
using System.Collections;

public class Chunk {

    // bottom left corner of the chunk in the world
    public Vector3 position;
    /// <summary>
    /// Elevation lives in position.z, so setting it changes the stored position as well.
    /// </summary>
    public float elevation {
        get { return position.z; }
        set { this.position.z = value; }
    }

    /**
     * Temperature for the whole chunk.
     */
    public float temperature;

    /**
     * Humidity for the whole chunk.
     */
    public float humidity;

    /**
     * All the materials found in this chunk are stored in this table.
     *
     * Fields: 
     *   Keys:   The type of material found
     *   Values: Instances of type Resource stored as object.
     */
    public Hashtable resources;

    public Hashtable generateResources() {
        return null;
    }
}
