/*
 * Assigns one material chosen uniformly from possibleMaterials to the renderer's shared material
 * on Start.
 */
using UnityEngine;

public class RandomMaterial : MonoBehaviour {
	
	public Material[] possibleMaterials;
	
	// Use this for initialization
	void Start () {
	
		int matNum = Random.Range(0, possibleMaterials.Length);
		renderer.sharedMaterial = possibleMaterials[matNum];
	}
	
	
}
