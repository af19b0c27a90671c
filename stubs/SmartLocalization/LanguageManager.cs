// Stand-in for SmartLocalization's LanguageManager, written from this project's callers.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace SmartLocalization
{
    /// <summary>
    /// Texts of the game by key, read from the project's language file Resources/Language/en.txt
    /// (next to the program), UTF-8: one "key=text" a line, "#" comment lines and blank lines skipped;
    /// the key ends at the first '=' and the text is the rest of the line as written (spaces kept);
    /// "\n" in a text stands for a line break.
    /// </summary>
    public class LanguageManager
    {
        static LanguageManager instance;

        readonly Dictionary<string, string> texts = new Dictionary<string, string>();

        public static LanguageManager Instance
        {
            get
            {
                if (instance == null) instance = new LanguageManager();
                return instance;
            }
        }

        LanguageManager()
        {
            string path = Path.Combine(AppContext.BaseDirectory, "Resources/Language/en.txt");
            if (!File.Exists(path))
            {
                Debug.LogError("[lang] language file not found: " + path);
                return;
            }
            foreach (string line in File.ReadAllLines(path))
            {
                if (line.Length == 0 || line[0] == '#') continue;
                int eq = line.IndexOf('=');
                if (eq <= 0) continue;
                texts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Replace("\\n", "\n");
            }
        }

        /// <summary>The text of the key; a missing key logs a warning and returns the key itself.</summary>
        public string GetTextValue(string key)
        {
            string text;
            if (key != null && texts.TryGetValue(key, out text)) return text;
            Debug.LogWarning("[lang] missing key " + key);
            return key;
        }
    }
}
