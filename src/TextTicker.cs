/*
 * Types text into the attached GUIText one more character every tickRate seconds. The text is the
 * array joined with newlines, or the GUIText's existing text if the array is empty.
 */
using UnityEngine;

public class TextTicker : MonoBehaviour {
    public string[] text;
    public float tickRate = 0.1f;

    public float TotalTime {
        get {
            int size = 0;
            foreach (string i in text)
                size += i.Length;
            // The joined newlines are not counted, so "ab" and "cde" at 0.1 give 0.5 seconds.
            return tickRate * size;
        }
    }

    private string fullText;
    private float lastTick;
    private int ticks;

    void Start() {
        if (text.Length <= 0) {
            fullText = guiText.text;
        } else {
            fullText = string.Empty;
            foreach (string i in text) fullText += i + "\n";
        }
    }
	
	void Update () {
        if (Time.time - lastTick > tickRate) {
            lastTick = Time.time;
            ticks += 1;

            if (ticks <= fullText.Length)
                guiText.text = fullText.Substring(0, ticks);
        }
    }
}
