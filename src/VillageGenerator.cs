using UnityEngine;

/// <summary>
/// Start and Update are empty, so attaching this component has no effect.
/// </summary>
public class VillageGenerator : MonoBehaviour {

    // Use this for initialization
    void Start() {
	
    }

    void Update() {

    }
}
