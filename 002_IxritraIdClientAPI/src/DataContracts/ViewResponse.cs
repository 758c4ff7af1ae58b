namespace Ixritra.Id.Client.API.DataContracts
{
    /// <summary>
    /// Result of IViewClient.GenerateAPITokenAsync. Check Error before using APIKey.
    /// </summary>
    public class ViewResponse
    {
        /// <summary>
        /// Error returned from Server
        /// </summary>
        public ViewErrorResponse Error { get; set; }

        /// <summary>
        /// The future APIKey
        /// </summary>
        public string APIKey { get; set; }
    }
}
