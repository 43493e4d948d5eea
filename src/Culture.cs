using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The names a culture gives its people and places, read from a Resources JSON file.
/// </summary>
public class Culture {

	public List<string> male;
	public List<string> surnameSuffixes;
	public List<string> villagePrefixes;
	public List<string> villageSuffixes;

	/// <summary>
	/// Resources names a text asset without its last extension, so "cultures_base.json" and
	/// "cultures_base.json.txt" both find the file cultures_base.json.txt.
	/// </summary>
	public static Culture fromFile(string name)
	{
		if (name.EndsWith(".txt")) {
			name = name.Substring(0, name.Length - ".txt".Length);
		}
		return JsonMapper.ToObject<Culture>(Utils.LoadJsonFromFile(name));
	}

	static string Pick(List<string> list)
	{
		return list[Random.Range(0, list.Count)];
	}

	/// <summary>
	/// A father's name and a suffix, e.g. "Eriksson".
	/// </summary>
	public string createSurname()
	{
		return Pick(male) + Pick(surnameSuffixes);
	}

	public string createVillageName()
	{
		return Pick(villagePrefixes) + Pick(villageSuffixes);
	}
}
