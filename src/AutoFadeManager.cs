using UnityEngine;

/// <summary>
/// Scene changes.
/// </summary>
public static class AutoFadeManager
{
	public static void LoadLevel(string levelName)
	{
		Application.LoadLevel(levelName);
	}
}
