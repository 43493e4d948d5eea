/*
 * Keeps static string tables loaded from files named localization_ plus the language code plus
 * .json: Get looks keys up in the current language, then the fallback language, and the
 * TryTranslate and SetFont helpers write translated text and, for Russian, swap fonts on GUIText
 * or TextMesh objects. Tables load on SetLanguage or lazily on the first Get.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public static class Localization {
	
	private static Dictionary<string, string> data;
	private static Dictionary<string, string> fallbackData;
	public static string currentLanguage = "en";
	public static string fallbackLanguage = "en";
	
	public static void SetLanguage() {
		string language = currentLanguage;
		SetLanguage(language);
	}
	
	public static void SetLanguage(string code)
	{
		currentLanguage = code;
		
		string jsonText;
		
		// The fallback table loads only when the requested language differs from it; otherwise
		// fallbackData keeps whatever it held, null if never loaded.
		if (code != fallbackLanguage) {
			jsonText = Utils.LoadJsonFromFile("localization_" + fallbackLanguage + ".json");
			fallbackData = JsonMapper.ToObject<Dictionary<string, string>>(jsonText);
		}
		
		jsonText = Utils.LoadJsonFromFile("localization_" + code + ".json");
		data = JsonMapper.ToObject<Dictionary<string, string>>(jsonText);
		
		Debug.Log(string.Format("successfully loaded localization for {0} entries: {1}", code,	data.Count.ToString()));
	}
	
	public static string Get(string key)
	{
		
		// First use without SetLanguage loads currentLanguage, "en" by default.
		if (data == null) {
			SetLanguage();
		}
		
		try {
			return data[key];
		} catch (KeyNotFoundException){
			if (fallbackData == null) {
				return string.Format("ERROR: key '{0}' not found.", key);
			}
			try {
				return fallbackData[key];
			} catch (KeyNotFoundException) {
				return string.Format("ERROR: key '{0}' not found.", key);
			}
		}
	}
	
	public static void TranslateScene()
	{
		GameObject[] locObjs = GameObject.FindGameObjectsWithTag("Localized");
		foreach (GameObject gameObject in locObjs) 
		{
			TryTranslate(gameObject);
		}
	}
	
	public static void TryTranslate(GameObject gameObject)
	{
		
		if (gameObject.guiText != null) {
			TryTranslate(gameObject, gameObject.guiText.text);
		} else {
			TextMesh textMesh = gameObject.GetComponent(typeof (TextMesh)) as TextMesh;
			if (textMesh != null) {
				TryTranslate(gameObject, textMesh.text);
			}
		}
	}
	
	public static void TryTranslate(GameObject gameObject, string keyName)
	{
		TextMesh textMesh = gameObject.GetComponent(typeof (TextMesh)) as TextMesh;
		
		SetFont(gameObject);

		string replacementText = Localization.Get(keyName);

		if (gameObject.guiText != null) {
			gameObject.guiText.text = replacementText;
		} else if (textMesh != null) {
			textMesh.text = replacementText;
		}

	}
	
	public static void SetFont(GameObject gameObject)
	{
		TextMesh textMesh = gameObject.GetComponent(typeof (TextMesh)) as TextMesh;
		// Only Russian swaps fonts. A font name containing "32" picks size 32, else 18, and a
		// material name containing "teel" adds "_steel": a 32 steel label loads
		// "Fonts/RuslanDisplay32_ttf" and "Fonts/RuslanDisplay32_steel_mat".
		if (currentLanguage == "ru") 
		{
			string theme = string.Empty;
			string fontSize = "18";
			if (gameObject.guiText != null) {
				if (gameObject.guiText.font.name.Contains("32")) {
					fontSize = "32";
				}
				if (gameObject.guiText.material.name.Contains("teel")) {
					theme = "_steel";
				}
			} else if (textMesh != null) {
				if (textMesh.font.name.Contains("32")) {
					fontSize = "32";
				}
				if (textMesh.renderer.sharedMaterial.name.Contains("teel")) {
					theme = "_steel";
				}
			}
			
			string fontName = "RuslanDisplay";
			
			Font font = Resources.Load(string.Format("Fonts/{0}{1}_ttf", fontName, fontSize)) as Font;
			Material mat = Resources.Load(string.Format("Fonts/{0}{1}{2}_mat", fontName, fontSize, theme)) as Material;
			
			if (font == null) {
				Debug.LogError("can't load font!");
			} else {
				Debug.Log("Set font to " + font.name);
			}
			
			if (gameObject.guiText != null) {
				gameObject.guiText.font = font;
				gameObject.guiText.material = mat;
			} else if (textMesh != null) {
				textMesh.font = font;
				textMesh.renderer.sharedMaterial = mat;
			}
		} 
	}
	
}
