namespace Garsavia.Central.Client.API.DataContracts
{
    /// <summary>
    /// The result of negotiating a hosted server's authorization: the URL that answered, its features, the token and the last client error.
    /// </summary>
    public class CentralAuthorization
    {
        public string url { get; set; }
        public CentralFeatures features { get; set; }
        public string token { get; set; }
        public CentralClientError client_error { get; set; }
    }
}
