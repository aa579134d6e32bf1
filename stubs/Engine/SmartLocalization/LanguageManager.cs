// Stand-in for SmartLocalization's LanguageManager: the texts of Resources/Localization/<language>.json
// for Application.systemLanguage, English when there is no file for it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace SmartLocalization
{
    public class LanguageManager
    {
        public delegate void ChangeLanguageEventHandler(LanguageManager languageManager);

        static LanguageManager instance;
        readonly Dictionary<string, string> texts;

        /// <summary>
        /// Never raised in this stub, which has no way to change the language; SmartLocalization
        /// raises it when the language is changed.
        /// </summary>
        public event ChangeLanguageEventHandler OnChangeLanguage;

        public static LanguageManager Instance => instance ??= new LanguageManager();
        public static bool HasInstance => instance != null;

        LanguageManager()
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", "Localization");
            string file = Path.Combine(dir, Application.systemLanguage + ".json");
            if (!File.Exists(file)) file = Path.Combine(dir, "English.json");
            texts = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file));
        }

        public string GetTextValue(string key) => texts.TryGetValue(key, out var text) ? text : null;
    }
}
