/*
 * Translates its object's text by key on Start, or later through SetText, using Localization's
 * lookup and font rules.
 */
using UnityEngine;

[AddComponentMenu("Localization/Translator")]
public class Translator : MonoBehaviour {
	
	public string key;
	
	// Use this for initialization
	void Start ()
	{
		if (!string.IsNullOrEmpty(key)) {
			SetText(key);
		}
	}
	
	public void SetText(string keyName) {
		if (Localization.currentLanguage == "ru") 
		{
			Localization.SetFont(gameObject);
		} 
		
		Localization.TryTranslate(gameObject, keyName);
	}

}
