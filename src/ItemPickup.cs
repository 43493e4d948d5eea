/*
 * Pickup marker: Start localizes the child label's font and turns the marker to the main camera's
 * yaw; a grab by a Dude with a SwordzDude component only logs the prefab name.
 */
using UnityEngine;

public class ItemPickup : MonoBehaviour {
	
	public GameObject itemPrefab;
	
	TextMesh label;
	
	void Start () {
		label = transform.GetComponentInChildren(typeof (TextMesh)) as TextMesh;
		
		// for now, just hard code the translation
		Localization.SetFont(label.gameObject);

		transform.eulerAngles = new Vector3(0, Camera.main.transform.eulerAngles.y, 0);
	}
	
	void OnGrabbed(Dude dude)
	{
		SwordzDude player = dude.GetComponent(typeof (SwordzDude)) as SwordzDude;
		if (player == null) { return; }
		
		Debug.Log("Picking up a " + itemPrefab.name);
		
	}
	
}
