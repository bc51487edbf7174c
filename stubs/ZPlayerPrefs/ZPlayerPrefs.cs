// Stand-in for ZPlayerPrefs (encrypted PlayerPrefs): no encryption here, values pass through to
// UnityEngine.PlayerPrefs.
using UnityEngine;

public static class ZPlayerPrefs
{
	public static bool initialized { get; private set; }

	// The password and salt only matter to the encryption, which this stand-in leaves out.
	public static void Initialize(string newPassword, string newSalt) { initialized = true; }

	public static int GetInt(string key) => PlayerPrefs.GetInt(key);
	public static int GetInt(string key, int defaultValue) => PlayerPrefs.GetInt(key, defaultValue);
	public static string GetString(string key) => PlayerPrefs.GetString(key);
	public static void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value);
	public static void SetString(string key, string value) => PlayerPrefs.SetString(key, value);
	public static void DeleteAll() => PlayerPrefs.DeleteAll();
	public static void Save() => PlayerPrefs.Save();
}
