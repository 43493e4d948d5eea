/*
 * Picks the language from the inspector value, then the saved "currentLanguage" preference, then
 * "en", loads it, and only then translates every object tagged "Localized", so lookups use the
 * chosen tables.
 */
using UnityEngine;

[AddComponentMenu("Localization/Initializer")]
public class LocalizationInit : MonoBehaviour
{
	public string currentLanguage = string.Empty;
	
	// Use this for initialization
	void Start ()
	{
		if (string.IsNullOrEmpty(currentLanguage)) {
			currentLanguage = PlayerPrefs.GetString("currentLanguage");
		}
		
		if (string.IsNullOrEmpty(currentLanguage)) {
			currentLanguage = "en";
		}
		
        Localization.SetLanguage(currentLanguage);
		
		Localization.TranslateScene();
	}
	
}
