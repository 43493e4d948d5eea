/*
 * Removes whichever instruction object does not fit single- or multiplayer mode, then after a
 * short delay takes 10 health from every Damageable in the scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialSetup : MonoBehaviour {

	public Transform InstructionsButton;
	public Transform InstructionsMouse;
	
	void Start() {
		
		if (Director.GetSingleton().isSinglePlayer) {
			Destroy(InstructionsButton.gameObject);
		} else {
			Destroy(InstructionsMouse.gameObject);
		}
		
		StartCoroutine(DelayedSetup());
		
	}
	
	IEnumerator DelayedSetup() {
		yield return new WaitForSeconds(0.01f);
		
		Object[] dmgs = FindObjectsOfType(typeof(Damageable));
		foreach (Damageable d in dmgs) {
			d.AddHealth(-10);
		}
		
	}
}
