using UnityEngine;

/// <summary>
/// helper class to make an orthographic camera that maps 1:1 to the screen 
/// based on the screen width and height. Written for the BitmapFontTest demo. 
/// Attach to any camera and it'll handle the rest.
/// </summary>
public class Orthographic : MonoBehaviour {
	
	/// <summary>
	/// Subtracted from the camera position so that pixel centres line up under Direct3D 9.
	/// </summary>
	private float offset = 0.0f; // older Direct3D seems to have a half-pixel offset

	/// <summary>
	/// sets up ortho with bottom left corner at (0, 0) so let's compensate for that here
	/// </summary>
	private void Start() {
		if ( SystemInfo.graphicsDeviceVersion.ToLower().StartsWith( "direct3d 9" ) )
			// 1/2 pixel offset for DX9 for now
			offset = 0.5f;

		camera.orthographic = true;
	}
	
	/// <summary>
	/// the ortho camera should always map 1:1 to screen resolution, so match that 
	/// </summary>
	private void Update() {
		// Half the screen height makes one world unit one pixel. Integer division drops half a
		// unit on odd heights, e.g. 601 gives 300.
		camera.orthographicSize = Screen.height / 2;
		// Centring the camera on half the screen puts world (0, 0) at the bottom-left corner.
		camera.transform.position = new Vector3( ( Screen.width / 2 ) - offset, ( Screen.height / 2 ) - offset, -1 );
	}
}
