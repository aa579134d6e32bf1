using SmartLocalization;

/// <summary>
/// Texts of the player's language by key.
/// </summary>
public class LocalizationManager : Singleton<LocalizationManager>
{
	public string SetText(string key)
	{
		return LanguageManager.Instance.GetTextValue(key);
	}
}
