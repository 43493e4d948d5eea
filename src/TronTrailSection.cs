using System;
using UnityEngine;

/// <summary>
/// One trail sample holds a point, its up direction and the time it was taken. Neither constructor
/// sets upDir.
/// </summary>
[Serializable]
public class TronTrailSection
{
	public TronTrailSection () { }
	public TronTrailSection (Vector3 p, float t) { point = p; time = t; }
	public Vector3 point, upDir;
	public float time;
}
