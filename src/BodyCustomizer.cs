/*
 * Builds a male CharacterData, loads a torso mesh and a ponytail hair mesh from Resources into the
 * mesh fields, then runs the same skin and color passes as BodyColorizer and destroys itself.
 */
using UnityEngine;
using Urverden.Data;

public class BodyCustomizer : MonoBehaviour {
    public Transform animated;
    public Material skin;

    public Mesh hairMesh;
    public Mesh headMesh;
    public Mesh torsoMesh;
    public Mesh lLegMesh;
    public Mesh rLegMesh;
    public Mesh lArmMesh;
    public Mesh rArmMesh;
    public Mesh lHandMesh;
    public Mesh rHandMesh;

    public Color[] colors;

    private string[] parts = {
        "torso/head/hair",
        "torso/head",
        "torso",
        "l_leg",
        "r_leg",
        "torso/l_forearm",
        "torso/r_forearm",
       "torso/l_forearm/l_hand",
       "torso/r_forearm/r_hand"
    };

    void Start() {
		CharacterData data = new CharacterData();
		data.gender = Gender.Man;
		
        // Only the Man branch loads anything, and gender is set to Man just above, so that branch
        // always runs.
        SkinCharacter(data);

        if (skin != null) {
            foreach (string part in parts) {
                animated.Find(part).renderer.sharedMaterial = skin;
            }
        }
        // Fewer than four colors skips recoloring entirely; mesh rather than sharedMesh is read,
        // so each renderer gets its own mesh instance to recolor.
        if (colors.Length >= 4) {
            foreach (string part in parts) {
                Mesh m = animated.Find(part).GetComponent<MeshFilter>().mesh;
                MeshUtils.WeaponColor(m, colors);
            }
        }
        Destroy(this);
    }

    void SkinCharacter(CharacterData data) {
        if (data.gender == Gender.Man) {
            GameObject prefab = Resources.Load("Meshes/character_brynhildr") as GameObject;
			
            torsoMesh = prefab.transform.Find("torso").GetComponent<MeshFilter>().sharedMesh;
			
            GameObject hair = Resources.Load("Meshes/hair_ponytail") as GameObject;
            hairMesh = hair.GetComponent<MeshFilter>().sharedMesh;
        }
    }
}
