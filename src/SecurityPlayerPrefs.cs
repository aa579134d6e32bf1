using UnityEngine;

/// <summary>
/// The player's saved values (user_no, user_nick), read through PlayerPrefs.
/// </summary>
public static class SecurityPlayerPrefs
{
	public static string GetString(string key, string defaultValue)
	{
		return PlayerPrefs.GetString(key, defaultValue);
	}

	public static int GetInt(string key, int defaultValue)
	{
		return PlayerPrefs.GetInt(key, defaultValue);
	}
}
