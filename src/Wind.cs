/*
 * Points this object toward the wind vector and shows the wind's magnitude, in knots, on a GUI
 * text.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class Wind : MonoBehaviour
{
    public Vector3 wind = Vector3.zero;
    public GUIText indicator;

    public virtual void Update()
    {
        // LookAt treats the wind vector as a world position to face.
        transform.LookAt(wind);
        indicator.text = RuntimeServices.op_Addition(
            RuntimeServices.op_Addition("Wind:", wind.magnitude), " knots"
        );
    }
}
