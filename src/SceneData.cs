/*
 * Keeps a per-object dictionary whose object survives scene loads after OnLevelChange and is
 * destroyed on OnGameOver.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SceneData : MonoBehaviour {
	
	private IDictionary<string, object> data;
	
	void Awake () {
		
		if (data == null) {
			data = new Dictionary<string, object>();
		}
		
	}
	
	void OnLevelChange() {
		DontDestroyOnLoad(gameObject);
	}
	
	void OnGameOver() {
		Destroy(gameObject);
	}
	
	
}
