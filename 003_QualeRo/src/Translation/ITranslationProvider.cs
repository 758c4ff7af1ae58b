using System.Resources;

namespace QualeRo.Translation
{
    /// <summary>
    /// Looks up a translated object for a phrase key, null when absent.
    /// </summary>
    internal interface ITranslationProvider
    {
        // Get the translated object. Return null if no translation is available.
        // key - the phrase to be translated.
        object Translate(string key);
    }
}
