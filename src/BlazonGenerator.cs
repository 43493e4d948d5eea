/*
 * Picks a random neutral color, primary color, field texture and charge texture, hands them with a
 * white secondary to the sibling Blazon, and applies the texture it builds.
 */
using UnityEngine;

public class BlazonGenerator : MonoBehaviour {
    public Color[] possibleNeutrals;
    public Color[] possibleColors;
	
	public Texture2D[] possibleFields;
	public Texture2D[] possibleCharges;
	
    private Color neutral;
    private Color primary;

    public string blazonBasePath = "blazon/";

	void Start () {
        neutral = possibleNeutrals[Random.Range(0, possibleNeutrals.Length)];
        primary = possibleColors[Random.Range(0, possibleColors.Length)];
		Color secondary = new Color(1, 1, 1, 1);
		
        Blazon blazon = gameObject.GetComponent(typeof(Blazon)) as Blazon;
        // The color order is neutral, primary, then white, and teamTextures slots 1 and 2 receive
        // the field and the charge.
        blazon.teamColors = new Color[] { neutral, primary, secondary };
		blazon.teamTextures[1] = possibleFields[Random.Range(0, possibleFields.Length)];
		blazon.teamTextures[2] = possibleCharges[Random.Range(0, possibleCharges.Length)];
		
		blazon.SetBlazon(blazon.MakeTexture());
    }
}
