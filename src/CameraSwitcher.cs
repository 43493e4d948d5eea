/*
 * Cycles through a list of camera transforms on a key press, deactivating the current camera's
 * hierarchy and activating the next one's.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Camera Switcher")]
public class CameraSwitcher : MonoBehaviour {
	public Transform[] cameras;
	public int currentCamera;
	public KeyCode switchKey;
	
	private Transform cam;
	
	void Start () {
		cam = cameras[currentCamera];
	}
	
	void Update () 
	{
		if ( Input.GetKeyDown(switchKey) )
			OnSwitchCamera();
	}
	
	void OnSwitchCamera(){
		cam.gameObject.SetActiveRecursively(false);
		
		// Wraps past the last index to 0, so with three cameras index 2 becomes 0.
		int i = currentCamera + 1;
		if(i >= cameras.Length)
			i = 0;
		
		currentCamera = i;
		
		cam = cameras[currentCamera];
		cam.gameObject.SetActiveRecursively(true);
	}
}
