using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fenrirel.Language
{
    // The game's languages, in the order of LanguageIndex (English, Chinese).
    public enum LanguageType
    {
        EN = 0,
        CN = 1,
    }

    // The texts of the current language by key: the UI texts ("Language/<type>/ui") and the task
    // texts ("Language/<type>/task"), TextAssets under Resources with one "key=value" a line
    // (empty lines and lines starting with '#' are skipped, "\n" in a value is a line break,
    // "{name}" marks a parameter for ReplaceParam). A missing key logs a warning and reads as an empty string.
    public class LanguageUtil
    {
        public static readonly LanguageUtil instance = new LanguageUtil();

        public event Action onLanguageChange;

        /// <summary>
        /// Read from M_Functions.m_GameLanguage by int, so LanguageType and LanguageIndex must
        /// share values (EN 0, CN 1).
        /// </summary>
        private LanguageType _languageType = (LanguageType)(int)M_Functions.m_GameLanguage;
        private Dictionary<string, string> _ui;
        private Dictionary<string, string> _task;

        public LanguageType languageType
        {
            get { return _languageType; }
            set
            {
                // The same language reloads nothing and raises no event.
                if (value == _languageType)
                {
                    return;
                }
                _languageType = value;
                M_Functions.m_GameLanguage = (LanguageIndex)(int)value;
                // The caches are dropped and reloaded in the new language by the next GetUI or
                // GetTask.
                _ui = null;
                _task = null;
                // Raised after the caches are cleared, so listeners read the new texts.
                if (onLanguageChange != null)
                {
                    onLanguageChange();
                }
            }
        }

        public string GetUI(string key)
        {
            if (_ui == null)
            {
                _ui = Load("ui");
            }
            return Get(_ui, key);
        }

        public string GetTask(string key)
        {
            if (_task == null)
            {
                _task = Load("task");
            }
            return Get(_task, key);
        }

        public static string ReplaceParam(string text, string param, string value)
        {
            // A null text stays null; Get itself never returns null.
            if (text == null)
            {
                return null;
            }
            // Every occurrence is replaced. Example: ("Level {n}", "n", "5") gives "Level 5".
            return text.Replace("{" + param + "}", value);
        }

        private static string Get(Dictionary<string, string> texts, string key)
        {
            string text;
            // A null key would throw in TryGetValue, so it is checked first.
            if (key != null && texts.TryGetValue(key, out text))
            {
                return text;
            }
            Debug.LogWarning("Language text not found: " + key);
            return string.Empty;
        }

        private Dictionary<string, string> Load(string part)
        {
            Dictionary<string, string> texts = new Dictionary<string, string>();
            TextAsset asset = Resources.Load("Language/" + _languageType + "/" + part) as TextAsset;
            if (asset == null)
            {
                Debug.LogError("Language texts not found: Language/" + _languageType + "/" + part);
                // The empty table is cached by the caller, so a missing asset is not tried again
                // until the language changes.
                return texts;
            }
            foreach (string rawLine in asset.text.Split('\n'))
            {
                // Lets files with "\r\n" line ends load.
                string line = rawLine.TrimEnd('\r');
                int eq = line.IndexOf('=');
                // eq < 1 skips lines with no '=' or with an empty key. Only the first '=' splits,
                // so a value may hold '='.
                if (line.Length == 0 || line[0] == '#' || eq < 1)
                {
                    continue;
                }
                // The key is trimmed but the value is not. A later duplicate key overwrites the
                // earlier one.
                texts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Replace("\\n", "\n");
            }
            return texts;
        }
    }

    // The font of each language: the Font asset "Language/<type>/font" under Resources.
    public class LanguageConfig
    {
        public static readonly LanguageConfig instance = new LanguageConfig();

        private readonly Dictionary<LanguageType, Font> _fonts = new Dictionary<LanguageType, Font>();

        public Font GetFont(LanguageType type)
        {
            Font font;
            // A cached null, from a missing or destroyed font, is loaded again.
            if (!_fonts.TryGetValue(type, out font) || font == null)
            {
                font = Resources.Load<Font>("Language/" + type + "/font");
                _fonts[type] = font;
            }
            return font;
        }
    }
}
