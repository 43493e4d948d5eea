using UnityEngine;

public class RandomizeColor : MonoBehaviour {
    GUITexture me;

    float count;

    // Use this for initialization
    void Start () {
        // Without a GUITexture, Update does nothing.
        me = gameObject.GetComponent<GUITexture>();
    }
	
    // Update is called once per frame
    void Update () {
        if (me != null) {
            count += Time.deltaTime;
            // Recolours about ten times a second. Channels stay within 0.1–0.9.
            if (count > 0.1f) {
                count = 0f;
                me.color = new Color(Random.Range(0.1f, 0.9f), Random.Range(0.1f, 0.9f), Random.Range(0.1f, 0.9f));
            }
        }
    }
}
