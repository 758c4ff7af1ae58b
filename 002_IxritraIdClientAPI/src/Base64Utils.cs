namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// Helpers for the base64url text of JWT parts.
    /// </summary>
    public static class Base64Utils
    {
        /// <summary>
        /// Turns base64url text into standard base64 that Convert.FromBase64String reads: maps
        /// '-' and '_' to '+' and '/', and restores the '=' padding.
        /// </summary>
        public static string AddPadding(string base64Url)
        {
            var base64 = base64Url.Replace('-', '+').Replace('_', '/');
            return base64.PadRight(base64.Length + (4 - base64.Length % 4) % 4, '=');
        }
    }
}
