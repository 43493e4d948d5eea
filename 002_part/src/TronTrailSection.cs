using System;
using UnityEngine;

[Serializable]
public class TronTrailSection
{
    /// <summary>
    /// One sampled point of a trail: its position, up direction and time.
    /// </summary>
    public Vector3 point;
    public Vector3 upDir;
    public float time;
}
