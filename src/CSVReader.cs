using System;

public static class CSVReader {

	/// <summary>
	/// The entries of a Resources text file, split at commas and line breaks. Throws when the file
	/// is missing.
	/// </summary>
	public static string[] read(string path)
	{
		string[] entries = Utils.LoadJsonFromFile(path).Split(new char[] { ',', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < entries.Length; i++) {
			entries[i] = entries[i].Trim();
		}
		return Array.FindAll(entries, e => e.Length > 0);
	}
}
