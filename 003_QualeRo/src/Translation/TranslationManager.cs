/*
 * Process-wide owner of the LanguageChanged event and of the lookup that turns a resource key into
 * displayed text.
 */
using System;
using System.Globalization;
using QualeRo.Properties;

namespace QualeRo.Translation
{
    class TranslationManager
    {
        static TranslationManager _translationManager;

        public event EventHandler LanguageChanged;

        public static TranslationManager Instance
        {
            get
            {
                // If the instance is null then create one
                if (_translationManager == null)
                    _translationManager = new TranslationManager();

                return _translationManager;
            }
        }

        private void OnLanguageChanged()
        {
            LanguageChanged?.Invoke(this, EventArgs.Empty);
        }

        // Translate a embedded string
        public object Translate(string key)
        {
            // Looks up the key in the invariant-culture resources, and a missing or blank entry
            // falls back to the key itself, so an unknown key "Save" goes on as "Save". Either
            // text is then translated into the current language.
            var localizedString = Resources.ResourceManager.GetString(key, CultureInfo.InvariantCulture);

            if (string.IsNullOrWhiteSpace(localizedString))
                localizedString = key;

            return QualeRo.Translate.TranslateString(localizedString, QualeRo.Translate.GetCurrentLanguage());
        }
    }
}
