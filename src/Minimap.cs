/*
 * Shows the overworld map texture and moves a dot to the player's place on it each frame.
 */
using UnityEngine;
using System.Collections;

public class Minimap : MonoBehaviour {

	public Overworld overworld;
	public GUITexture playerDot;
	public Transform player;
	public int worldSize = 512;
	public int mapSize = 256;
	Vector3 origin;
	float xsize;
	float ysize;
	
	// Use this for initialization
	void Start () {
	
		origin = transform.localPosition;
		xsize = 1.0f - origin.x;
		ysize = 1.0f - origin.y;
		
		StartCoroutine("StartUp");
	}
	
	IEnumerator StartUp()
	{
		// The texture is read after a short wait instead of in Start.
		yield return new WaitForSeconds(0.002f);
		guiTexture.texture = overworld.mapTexture;
	}
	
	// Update is called once per frame
	void Update () {
		
		// World x and z scale linearly to pixels: x 256 in a 512 world on a 256 map gives pixel
		// 128.
		int xpos = (int) ((player.position.x/worldSize) * mapSize);
		int ypos = (int) ((player.position.z/worldSize) * mapSize);
	
		playerDot.pixelInset = new Rect(xpos, ypos, 8, 8);
	}
}
