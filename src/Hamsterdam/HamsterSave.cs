using UnityEngine;

/// <summary>
/// The game's save store. Every value is kept in PlayerPrefs under the same key, so a value set
/// here is read back by the next Get until Save writes the store to disk.
/// </summary>
public static class HamsterSave
{
	public static int GetInt(string key, int defaultValue = 0)
	{
		return PlayerPrefs.GetInt(key, defaultValue);
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
	}

	public static float GetFloat(string key, float defaultValue = 0f)
	{
		return PlayerPrefs.GetFloat(key, defaultValue);
	}

	public static void SetFloat(string key, float value)
	{
		PlayerPrefs.SetFloat(key, value);
	}

	public static string GetString(string key, string defaultValue = "")
	{
		return PlayerPrefs.GetString(key, defaultValue);
	}

	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
	}

	public static bool HasKey(string key)
	{
		return PlayerPrefs.HasKey(key);
	}

	/// <summary>
	/// Writes every pending value. The callers pass false for an ordinary save during play; the
	/// flag does not change what is written.
	/// </summary>
	public static void Save(bool immediate = true)
	{
		PlayerPrefs.Save();
	}
}
