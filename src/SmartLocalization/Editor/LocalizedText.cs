/*
 * Keeps a UI Text showing the current language's value for localizedKey. Start subscribes to
 * language changes and applies the text once. OnDestroy unsubscribes only while a LanguageManager
 * instance exists.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SmartLocalization.Editor {
	[RequireComponent(typeof(Text))]
	public class LocalizedText : MonoBehaviour {
		private Text textObject;
		public string localizedKey = "INSERT_KEY_HERE";

		void Start() {
			textObject = GetComponent<Text>();
			LanguageManager languageManager = LanguageManager.Instance;
			languageManager.OnChangeLanguage += OnChangeLanguage;
			OnChangeLanguage(languageManager);
		}

		void OnDestroy() {
			if (LanguageManager.HasInstance) {
				LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
			}
		}

		void OnChangeLanguage(LanguageManager languageManager) {
			textObject.text = LanguageManager.Instance.GetTextValue(localizedKey);
		}
	}
}
