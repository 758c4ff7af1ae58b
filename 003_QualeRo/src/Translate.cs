/*
 * Translates English UI text into Russian, Chinese or pig latin by exact-match lookup in
 * per-language dictionaries, and keeps the chosen language in the settings store. Init must run
 * first to create the dictionaries. TranslateString and TranslateFormattableString then pass a
 * language code through LookupTranslation to one of the per-language lookups, which return the
 * input unchanged when there is no entry. Language codes come from GetLanguageCode, and setting a
 * language persists it and updates the calling thread's UI culture so WPF resources follow.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

namespace QualeRo
{
    /// <summary>
    /// Allows translation of a string and keeps track of current Language
    /// </summary>
    static class Translate
    {
        /// <summary>
        /// Keyed by the exact English source text and valued by the translation. Every lookup and
        /// GetListOfLanguages dereferences these fields, so calling them before Init throws
        /// NullReferenceException.
        /// </summary>
        internal static Dictionary<string, string> RussianDictionary;
        internal static Dictionary<string, string> ChineseDictionary;
        internal static Dictionary<string, string> PiglatinDictionary;

        /// <summary>
        /// Initialize the Language settings
        /// </summary>
        public static void Init()
        {
            // Replaces all three fields with new empty dictionaries, so calling Init again
            // discards any entries added before.
            RussianDictionary = new Dictionary<string, string>();
            ChineseDictionary = new Dictionary<string, string>();
            PiglatinDictionary = new Dictionary<string, string>();
        }

        /// <summary>
        /// Translate the given string into Chinese
        /// </summary>
        /// <param name="stringToBeTranslated">String to be translated</param>
        /// <returns>Translated string</returns>
        private static string TranslateChineseString(string stringToBeTranslated)
        {
            // A missing key falls back to the source text, so an untranslated string appears in
            // English rather than failing. A null key makes ContainsKey throw
            // ArgumentNullException.
            if (ChineseDictionary.ContainsKey(stringToBeTranslated))
            {
                return ChineseDictionary[stringToBeTranslated];
            }
            else
            {
                return stringToBeTranslated;
            }
        }

        /// <summary>
        /// Translate the given string into Russian
        /// </summary>
        /// <param name="stringToBeTranslated">String to be translated</param>
        /// <returns>Translated string</returns>
        private static string TranslateRussianString(string stringToBeTranslated)
        {
            if (RussianDictionary.ContainsKey(stringToBeTranslated))
            {
                return RussianDictionary[stringToBeTranslated];
            }
            else
            {
                return stringToBeTranslated;
            }
        }

        /// <summary>
        /// Translate the given string into PigLatin
        /// </summary>
        /// <param name="stringToBeTranslated">String to be translated</param>
        /// <returns>Translated string</returns>
        private static string TranslatePiglatinString(string stringToBeTranslated)
        {
            if (PiglatinDictionary.ContainsKey(stringToBeTranslated))
            {
                return PiglatinDictionary[stringToBeTranslated];
            }
            else
            {
                return stringToBeTranslated;
            }
        }

        /// <summary>
        /// Pig latin counts as available only once its dictionary holds at least one entry.
        /// </summary>
        private static bool IsPiglatinAvailable => PiglatinDictionary.Count > 0;

        /// <summary>
        /// Get the list of all languages that are currently supported in the codebase
        /// </summary>
        /// <returns>Below the dictionary has Key = Label, Value = Display text</returns>
        public static Dictionary<string, string> GetListOfLanguages()
        {
            // Keys are enum names such as "Russian", not codes such as "ru";
            // GetLanguageCodeFromString turns a key into its code. Values are written in each
            // language's own script.
            var listOfLanguages = new Dictionary<string, string>();
            listOfLanguages.Add(Language.English.ToString(), "English");
            listOfLanguages.Add(Language.Russian.ToString(), @"Русский");
            listOfLanguages.Add(Language.Chinese.ToString(), @"中文");

            // With an empty pig latin dictionary, the list has exactly three entries.
            if (IsPiglatinAvailable)
            {
                listOfLanguages.Add(Language.Piglatin.ToString(), "Iglatinpay");
            }

            return listOfLanguages;
        }

        /// <summary>
        /// Translate a given string from English to another language
        /// </summary>
        /// <param name="textToTranslate">Text to translate</param>
        /// <param name="languageCode">Language code to translate the text to</param>
        /// <returns>Translated text</returns>
        public static string TranslateString(string textToTranslate, string languageCode)
        {
            // String comparison for match has issues for new lines, so handle these first if any externally given text has newlines handled with "\r\n".
            if (textToTranslate.Contains("\r\n"))
            {
                // Example: "Line one\r\nLine two" is looked up as "Line one\nLine two". If that
                // key exists, its value comes back with every \n turned into \r\n.
                var textOnlyWithNewline = textToTranslate.Replace("\r\n", "\n");
                var textTranslatedWithOnlyNewline = LookupTranslation(textOnlyWithNewline, languageCode);
                // A result equal to the normalised input means no entry was found, so control
                // falls through and the original \r\n text is tried as a key as well.
                if (textTranslatedWithOnlyNewline != textOnlyWithNewline)
                {
                    return textTranslatedWithOnlyNewline.Replace("\n", "\r\n");
                }
            }

            return LookupTranslation (textToTranslate, languageCode);
        }

        /// <summary>
        /// Translate a given string from English to another language
        /// </summary>
        /// <param name="text">FormattableString to translate</param>
        /// <param name="languageCode">Language code to translate the text to</param>
        /// <returns>Translated text</returns>
        public static string TranslateFormattableString(FormattableString text, string languageCode)
        {
            // If the given text is a format string, translate the format string itself and then apply the arguments
            // Example: Translate.TranslateFormattableString($"Today in {countryName} is {date} and {temperature}");
            // This will translate the format string to the given language successfully while handling the conventions.
            // Otherwise, will just do a regular string.format and return
            try
            {
                // FormattableString.Format holds the template with numbered holes. For $"Hello
                // {name}" the dictionary key must be "Hello {0}", and the translation must keep
                // the same holes.
                var formatText = TranslateString(text.Format, languageCode);
                // Arguments are formatted with the current culture. A translated template with a
                // hole that has no argument, such as "{1}" with one argument, throws
                // FormatException, and the catch then returns the untranslated result.
                return string.Format(formatText, text.GetArguments());
            }
            catch
            {
                // If we failed, return the non-translated text
                return string.Format(text.Format, text.GetArguments());
            }
        }

        private static string LookupTranslation(string textToTranslate, string languageCode)
        {
            // Codes match case-insensitively, so "ZH_cn" selects Chinese. "en" and any unknown
            // code fall through and return the text unchanged.
            if (languageCode.Equals(GetLanguageCode(Language.Russian), StringComparison.InvariantCultureIgnoreCase))
            {
                return TranslateRussianString(textToTranslate);
            }
            if (languageCode.Equals(GetLanguageCode(Language.Chinese), StringComparison.InvariantCultureIgnoreCase))
            {
                return TranslateChineseString(textToTranslate);
            }
            if (languageCode.Equals(GetLanguageCode(Language.Piglatin), StringComparison.InvariantCultureIgnoreCase))
            {
                return TranslatePiglatinString(textToTranslate);
            }
            return textToTranslate;
        }

        /// <summary>
        /// Gets the Language code for a given language
        /// </summary>
        /// <param name="language">Language to get the code for</param>
        /// <returns>String with the language code</returns>
        public static string GetLanguageCode(Language language)
        {
            // Also the result for values outside the enum, such as a cast integer, because the
            // default branch leaves it untouched.
            var languageCode = "en"; // English is the default
            switch (language)
            {
                case Language.English:
                    languageCode = "en";
                    break;
                case Language.Russian:
                    languageCode = "ru";
                    break;
                case Language.Chinese:
                    // Chinese uses an underscore form, which RefreshCurrentUIThreadCulture maps to
                    // the hyphenated culture name "zh-CN".
                    languageCode = "zh_CN";
                    break;
                case Language.Piglatin:
                    languageCode = "pl";
                    break;
                default:
                    break;
            }

            return languageCode;
        }

        /// <summary>
        /// Gets the Language code for a given string representation of language; This means that we don't have to convert a string to enum before calling this method.
        /// </summary>
        /// <param name="language">String representation of language</param>
        /// <returns>String with the language code</returns>
        public static string GetLanguageCodeFromString(string language)
        {
            // This TryParse overload is case-sensitive and also accepts numeric text. "Chinese"
            // gives "zh_CN", "chinese" gives "en", and "42" parses but fails IsDefined, so it also
            // gives "en"; null falls back to English too.
            var isValidLanguage = Enum.TryParse(language, out Language languageEnum);
            if(!isValidLanguage || !Enum.IsDefined(typeof(Language), languageEnum))
            {
                return GetLanguageCode(Language.English);
            }

            return GetLanguageCode(languageEnum);
        }

        /// <summary>
        /// Gets the current language
        /// </summary>
        /// <returns>String with the current language code</returns>
        public static string GetCurrentLanguage()
        {
            // Returns the stored value as is. Callers compare it with language codes, so it is
            // expected to hold a code such as "ru".
            return Settings.Store.Instance.Language;
        }

        /// <summary>
        /// Check if a particular language is currently being used
        /// </summary>
        /// <param name="language">Language code of the current language</param>
        /// <returns>True if the language is used, false otherwise</returns>
        public static bool IsLanguageCurrentlySet(string language)
        {
            // Compares case-insensitively; a null argument throws NullReferenceException.
            return language.Equals(GetCurrentLanguage(), StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Set the current language
        /// </summary>
        /// <param name="language">String with the language to be set</param>
        public static void SetCurrentLanguage(string language)
        {
            // Stored without checking that it is a known code; an unknown value later behaves as
            // English in both lookups and culture.
            Settings.Store.Instance.Language = language;

            // The culture refresh reads the language back from the settings store, so the store
            // must be updated before that refresh runs.
            Settings.Store.Save();

            // Whenever we change language, we need to refresh the current UI thread that we are running on
            RefreshCurrentUIThreadCulture();
        }

        /// <summary>
        /// Currently we are only updating the UI thread that the launch manager wpf app is on for language changes
        /// since we rely on the UI xaml to provide translations using wpf tags - which require the correct UI culture to be set
        ///
        /// For other parts, there might be places where we get UI thread and just language translate the same way
        /// An alternative thought would be to use the UI layer - which we don't depend - to implement language changes
        /// for instance by keeping a easy way to iterate through things to translate (at UI level that is) - which at
        /// the end might require re-setting all UI values; In which case, we are probably not saving too much.
        ///
        /// Alternatively, we could change all uses of just language translations to be aligned with what is done in wpf;
        /// But will have to be quite careful about which xaml to use WPF binding and where to use something that is slightly
        /// harder to deal with i.e. text binding. Later prefer.
        /// </summary>
        public static void RefreshCurrentUIThreadCulture()
        {
            // We handle Chinese calling into zh-CN Chinese (Simplified) where as other are aligned with our language codes
            if(GetCurrentLanguage().Equals(GetLanguageCode(Language.Russian), StringComparison.InvariantCultureIgnoreCase))
            {
                // Only the calling thread's CurrentUICulture changes. CurrentCulture, which drives
                // number and date formatting, and all other threads keep their settings, so this
                // must run on the UI thread whose XAML should change.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("ru");
            }
            else if (GetCurrentLanguage().Equals(GetLanguageCode(Language.Chinese), StringComparison.InvariantCultureIgnoreCase))
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("zh-CN");
            }
            else
            {
                // Pig latin "pl" and every unrecognised value end up here.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("en");
            }
        }
    }
}
