// Stand-in for the PlayerPrefsX (ArrayPrefs2) script, plain: a string array kept in PlayerPrefs as a JSON array string.
using Newtonsoft.Json;
using UnityEngine;

public static class PlayerPrefsX {
	public static bool SetStringArray(string key, string[] stringArray) {
		PlayerPrefs.SetString(key, JsonConvert.SerializeObject(stringArray ?? new string[0]));
		return true;
	}

	// An empty array when the key is missing or holds no array.
	public static string[] GetStringArray(string key) {
		if (!PlayerPrefs.HasKey(key)) return new string[0];
		try { return JsonConvert.DeserializeObject<string[]>(PlayerPrefs.GetString(key)) ?? new string[0]; }
		catch (JsonException) { return new string[0]; }
	}
}
