/*
 * Plays one animation clip forward to open and backward at speed -1 to close; isOpen makes repeat
 * calls no-ops, and only opening plays the attached sound.
 */
using UnityEngine;

[AddComponentMenu("DudeWorld/Gate")]
public class Gate : MonoBehaviour {
	
	bool isOpen = false;
	string animName = "gate_open";
	
	public void OnOpen()
	{
		if (isOpen) {
			return;	
		}
		
		animation[animName].speed = 1.0f;
		animation.Play(animName);
		isOpen = true;
		
		if (audio != null) {
			audio.Play();
		}
	}
	
	public void OnClose()
	{
		if (!isOpen) {
			return;	
		}
		
		animation[animName].speed = -1.0f;
		animation.Play(animName);
		isOpen = false;
	}

}
