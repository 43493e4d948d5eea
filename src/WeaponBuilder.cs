using UnityEngine;

public class WeaponBuilder : MonoBehaviour {

    public Material weaponMaterial;

    public Mesh[] handleMeshes;
    public Mesh[] hiltMeshes;
    public Mesh[] bladeMeshes;
    public Color[] handleColors;
    public Color[] hiltColors;
    public Color[] bladeColors;

    // Use this for initialization
    void Start() {
        // Every part array must be non-empty. The integer Random.Range excludes its upper bound.
        int handleRand = Random.Range(0, handleMeshes.Length);
        int hiltRand = Random.Range(0, hiltMeshes.Length);
        int bladeRand = Random.Range(0, bladeMeshes.Length);

        // Order matters: BuildWeapon stacks parts along z in array order, starting from the first
        // mesh's depth.
        Mesh[] meshes = { handleMeshes[handleRand], hiltMeshes[hiltRand], bladeMeshes[bladeRand] };

        this.BuildWeapon(gameObject, meshes);
	
    }

    /**
     * Builds the various weapon parts and adds them as child objects of the given root object.
     * If only a blade is desired, it is the caller's responsibility to provide it appropriately.
     * The blade will be centered on the root object with the handle facing down 
     * along the path direction (-z).
     *
     * Parameters:
     *   root - The GameObject to attach the parts to as children.
     *   meshes - An array of mesh proto-objects.
     */
    public GameObject BuildWeapon(GameObject root, Mesh[] meshes) {
        // Each colour array must hold at least one entry.
        Color bladeColor = bladeColors[Random.Range(0, bladeColors.Length)];
        Color hiltColor = hiltColors[Random.Range(0, hiltColors.Length)];
        Color handleColor = handleColors[Random.Range(0, handleColors.Length)];

        int i = 1;

        // The stack starts behind the root by 3.75 times the first mesh's half depth, e.g.
        // extents.z 0.2 gives -0.75.
        float length = meshes[0].bounds.extents.z * -3.75f;

        float spikeLength = 0f;
        float tipLength = 0f;

        // build each part and attach them
        foreach (Mesh part in meshes) {
            // Every part gets all three colours. MeshUtils.WeaponColor decides which one applies
            // where.
            GameObject subroot = MakePart(part, weaponMaterial,
                new Color[] { bladeColor, hiltColor, handleColor });

            subroot.transform.parent = root.transform;
            subroot.transform.localRotation = Quaternion.identity;

            // Each part's centre sits half its depth past the running length, so parts meet end to
            // end.
            subroot.transform.localPosition = new Vector3(0f, 0f, length + part.bounds.extents.z);

            if (i == 1) {
                spikeLength = part.bounds.size.z;
                tipLength = spikeLength * 3f;
            }


            // A hilt advances by its span along the x≈0 centreline rather than by its bounds size.
            if (part.name.StartsWith("hilt")) {
                // get the where the most extended point on the model is.
                // this will calculate the offset needed to center the model
                // after it has been colored.
                    
                float minZ = float.PositiveInfinity;
                float maxZ = float.NegativeInfinity;

                foreach (Vector3 v in part.vertices) {
                    // Only vertices within 0.001 of x=0 count.
                    if (v.x < 0.001f && v.x > -0.001f) {
                        if (v.z > maxZ) {
                            Debug.Log("found greatest: " + v.z );
                            maxZ = v.z;
                        }
                        if (v.z < minZ) {
                            Debug.Log("found least: " + v.z);
                            minZ = v.z ;
                        }
                    }
                }

                // With no centreline vertex, extents.z stands in for both ends.
                if (minZ == float.PositiveInfinity) {
                    minZ = part.bounds.extents.z;
                }

                if (maxZ == float.NegativeInfinity) {
                    maxZ = part.bounds.extents.z;
                }


                // Span is maxZ + |minZ|, e.g. maxZ 0.3 and minZ -0.1 give 0.4.
                length += maxZ + Mathf.Abs(minZ);
            }
            else {
                length += part.bounds.size.z;
            }

            i++;
        }

        // Scaling after placement shrinks parts and their offsets together.
        root.transform.localScale = Vector3.one * 0.75f;

        return root;
    }

    public GameObject MakePart(Mesh mymesh, Material material, Color[] colors) {
        GameObject go = new GameObject();

        // create the rendering components
        go.name = mymesh.name;
        MeshFilter meshFilter = go.AddComponent(typeof(MeshFilter)) as MeshFilter;
        MeshRenderer renderer = go.AddComponent(typeof(MeshRenderer)) as MeshRenderer;

        meshFilter.mesh = mymesh;

        // Passes a fresh three-entry array. colors needs at least three entries.
        MeshUtils.WeaponColor(meshFilter.mesh, new Color[]{colors[0], colors[1], colors[2]});

        // assign our materials
        renderer.sharedMaterial = material;

        return go;
    }
}
