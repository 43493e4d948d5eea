/*
 * Pressing the Coin button swaps which of the two cameras is active, deciding only by the
 * perspective camera's current state.
 */
using UnityEngine;

public class DebugStuff : MonoBehaviour
{
	public Camera perspectiveCam;
	public Camera orthoCam;

	void Update()
	{
		if(Input.GetButtonDown ("Coin"))
		{
			Debug.Log ("togglin' camera");
			if(perspectiveCam.gameObject.active)
			{
				perspectiveCam.gameObject.active = false;
				orthoCam.gameObject.active = true;
			}
			else
			{
				perspectiveCam.gameObject.active = true;
				orthoCam.gameObject.active = false;
			}
		}
	}
}
