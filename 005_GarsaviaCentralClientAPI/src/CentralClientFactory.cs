namespace Garsavia.Central.Client.API
{
    /// <summary>
    /// Makes the clients of Central servers.
    /// </summary>
    public static class CentralClientFactory
    {
        /// <summary>
        /// A client for the server at uri with no base path.
        /// </summary>
        public static ICentralClient CreateClient(string uri, string token, bool logExceptions, string userAgent)
        {
            return new CentralClient(uri, "", token, userAgent) { LogExceptions = logExceptions };
        }

        public static ICentralClient CreateClient(string uri, string base_path, string token, string userAgent)
        {
            return new CentralClient(uri, base_path, token, userAgent);
        }
    }
}
