/*
 * On Start, renders its text once through the manager, reading the object's x and y position as
 * fractions of the screen size.
 */
using UnityEngine;

public class BitmapFontText : MonoBehaviour {
	public BitmapFontManager mgr; // drag-and-drop in inspector
	public string text; // type here
	
	private void Start() {
		// For example, x 0.5 on an 800-pixel-wide screen gives 400.
		int x = ( int )( Screen.width * transform.position.x );
		int y = ( int )( Screen.height * transform.position.y );
	    mgr.AddTextToTransform( transform, text, x, y );
	}
}
