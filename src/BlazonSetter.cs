/*
 * After a brief coroutine delay, puts a Blazon's texture on this renderer's shared material,
 * falling back to the Director's Blazon.
 */
using UnityEngine;

public class BlazonSetter : MonoBehaviour {
    public Blazon blazon;

    void Start() {
        StartCoroutine("Set");
    }

    public System.Collections.IEnumerator Set() {
        yield return new WaitForSeconds(0.005f);
        if (blazon == null) {
            blazon = Director.GetSingleton().GetComponent(typeof(Blazon)) as Blazon;
        }
        renderer.sharedMaterial.mainTexture = blazon.GetBlazon();
    }
}
