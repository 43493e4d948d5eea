/*
 * Copies text into the TextMesh on Start and fixes the object at a 45 degree yaw.
 */
using UnityEngine;

public class Label3D : MonoBehaviour {
	
	public string text;
	
	TextMesh textMesh;
	
	void Start()
	{
		textMesh = GetComponent(typeof (TextMesh)) as TextMesh;
		textMesh.text = text;
		transform.eulerAngles = new Vector3(0, 45, 0);
	}
	
}
