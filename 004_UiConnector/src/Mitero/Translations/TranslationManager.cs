/*
 * Translation of the plug-in's English texts into the current language. A text is looked up first
 * in the product's translation file for that language (a TranslationModel stored as JSON in the
 * language folder given by SetProduct), then in the shared text tables of Mitero.Shared, whose
 * English table is matched by value and read from the table of the same key in the current
 * language. A text found nowhere stays English.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Mitero.Shared.Langs;
using Newtonsoft.Json;

namespace Mitero.Translations
{
    /// <summary>
    /// Languages the plug-in can be switched to; each has a text table in Mitero.Shared.
    /// </summary>
    public enum SupportedLanguages
    {
        English,
        German,
        French,
    }

    /// <summary>
    /// The language settings file: the language chosen for the user interface.
    /// </summary>
    public class LanguageModel
    {
        public SupportedLanguages CurrentLanguage { get; set; } = SupportedLanguages.English;
    }

    public class TranslationManager
    {
        private static TranslationManager _instance;

        public static TranslationManager Instance => _instance ??= new TranslationManager();

        private string Product { get; set; } = string.Empty;

        private string LanguageDirectory { get; set; } = string.Empty;

        public SupportedLanguages CurrentLanguage { get; private set; } = SupportedLanguages.English;

        /// <summary>
        /// The product's translation of the current language, keyed by the English text; empty
        /// when the language is English or the product has no file for it.
        /// </summary>
        private Dictionary<string, string> _messages = new Dictionary<string, string>();

        /// <summary>
        /// The English text of every table key of Mitero.Shared, so a text can be found by value.
        /// </summary>
        private Dictionary<string, string> _sharedKeys;

        private TranslationManager()
        {
        }

        public void SetProduct(string product, string languageDirectory)
        {
            Product = product ?? string.Empty;
            LanguageDirectory = languageDirectory ?? string.Empty;
            LoadTranslation();
        }

        public void SetCurrentLanguage(SupportedLanguages language)
        {
            CurrentLanguage = language;
            LanguageService.SetLanguage((LanguageService.Language)Enum.Parse(typeof(LanguageService.Language), language.ToString()));
            LoadTranslation();
        }

        /// <summary>
        /// Path of the product's translation file for a language, e.g. ZenvaNex.German.json.
        /// </summary>
        private string TranslationFilePath(SupportedLanguages language) =>
            Path.Combine(LanguageDirectory, Product + "." + language + ".json");

        public string Translate(string key, params object[] args)
        {
            if (string.IsNullOrEmpty(key))
            {
                return key;
            }

            string text = key;
            if (CurrentLanguage != SupportedLanguages.English)
            {
                if (!_messages.TryGetValue(key, out text) && !TryTranslateShared(key, out text))
                {
                    text = key;
                }
            }

            return args == null || args.Length == 0 ? text : string.Format(text, args);
        }

        private void LoadTranslation()
        {
            _messages = new Dictionary<string, string>();
            if (CurrentLanguage == SupportedLanguages.English)
            {
                return;
            }

            string path = TranslationFilePath(CurrentLanguage);
            if (!File.Exists(path))
            {
                return;
            }

            TranslationModel model = JsonConvert.DeserializeObject<TranslationModel>(File.ReadAllText(path));
            if (model == null)
            {
                return;
            }

            foreach (MessageModel message in model.Messages.Where(x => !string.IsNullOrEmpty(x.Key)))
            {
                _messages[message.Key] = message.Value;
            }
        }

        private bool TryTranslateShared(string english, out string text)
        {
            text = null;
            if (_sharedKeys == null)
            {
                _sharedKeys = new Dictionary<string, string>();
                foreach (FieldInfo field in typeof(StaticsEnglish).GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    if (field.GetValue(null) is string value && !_sharedKeys.ContainsKey(value))
                    {
                        _sharedKeys.Add(value, field.Name);
                    }
                }
            }

            if (!_sharedKeys.TryGetValue(english, out string name))
            {
                return false;
            }

            Type table = CurrentLanguage == SupportedLanguages.German ? typeof(StaticsDeutch) : typeof(StaticsFrench);
            text = table.GetField(name, BindingFlags.Public | BindingFlags.Static)?.GetValue(null) as string;
            return !string.IsNullOrEmpty(text);
        }
    }

    public static class TranslationExtensions
    {
        /// <summary>
        /// The text in the current language.
        /// </summary>
        public static string Translate(this string text)
        {
            return TranslationManager.Instance.Translate(text, null);
        }
    }
}
