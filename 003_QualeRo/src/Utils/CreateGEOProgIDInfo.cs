namespace QualeRo.Utils
{
    /// <summary>
    /// The parts of the program id an external application passes when it asks to run: company
    /// id, company key, application and version, in that order, separated by semicolons, e.g.
    /// "1234;ABCD;Ixritra Target for ArcGIS;10.1". Parts the id lacks stay null, and a null or
    /// blank id leaves them all null.
    /// </summary>
    internal class CreateGEOProgIDInfo
    {
        internal CreateGEOProgIDInfo(string progID)
        {
            var parts = (progID ?? string.Empty).Split(';');
            CompanyID = Part(parts, 0);
            CompanyKey = Part(parts, 1);
            Application = Part(parts, 2);
            Version = Part(parts, 3);
        }

        internal string CompanyID { get; }

        internal string CompanyKey { get; }

        internal string Application { get; }

        internal string Version { get; }

        private static string Part(string[] parts, int index)
        {
            return index < parts.Length && !string.IsNullOrWhiteSpace(parts[index]) ? parts[index].Trim() : null;
        }
    }
}
