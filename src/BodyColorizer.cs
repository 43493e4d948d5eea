/*
 * Applies an optional skin material and, given at least four colors, recolors each listed body
 * part's mesh through MeshUtils.WeaponColor, then removes itself so this runs once.
 */
using UnityEngine;

public class BodyColorizer : MonoBehaviour {
    public Transform animated;
    public Material skin;
    public Color[] colors;

    /// <summary>
    /// Paths resolve under animated, and each must exist, since Find's result is used without a
    /// null check.
    /// </summary>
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
        if (skin != null) {
            foreach (string part in parts) {
                animated.Find(part).renderer.sharedMaterial = skin;
            }
        }
        if (colors.Length >= 4) {
            foreach (string part in parts) {
                Mesh m = animated.Find(part).GetComponent<MeshFilter>().mesh;
                MeshUtils.WeaponColor(m, colors);
            }
        }
        Destroy(this);
    }
}
