namespace QualeRo
{
    /// <summary>
    /// The languages Translate offers; Translate.GetLanguageCode gives each one's code.
    /// </summary>
    internal enum Language
    {
        English,
        Russian,
        Chinese,
        Piglatin,
    }
}
