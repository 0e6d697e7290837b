// Stand-in for the native device bridge's keychain (DeviceInfoUtility): a key-value store that outlives the
// app. It is kept in PlayerPrefs under a "KeyChain." prefix and saved at once, so a second start finds it.
using UnityEngine;

public static class DeviceInfoUtility
{
	const string Prefix = "KeyChain.";

	// An absent or deleted key reads as an empty string.
	public static string GetKeyChain(string key)
	{
		return PlayerPrefs.GetString(Prefix + key);
	}

	public static void SetKeyChain(string key, string value)
	{
		PlayerPrefs.SetString(Prefix + key, value);
		PlayerPrefs.Save();
	}

	public static void DeleteKeyChain(string key)
	{
		PlayerPrefs.SetString(Prefix + key, "");
		PlayerPrefs.Save();
	}
}
