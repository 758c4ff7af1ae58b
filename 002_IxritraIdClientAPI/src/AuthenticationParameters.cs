namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// The OAuth settings of the identity provider, set once by the application through
    /// AuthenticationClient.SetOAuthParameters. Scope is already URL-encoded.
    /// </summary>
    public class AuthenticationParameters
    {
        public string BaseUri { get; set; }
        public string SigninUri { get; set; }
        public string SignoutUri { get; set; }
        public string TokenUri { get; set; }
        public string RefreshUri { get; set; }
        public string RedirectUri { get; set; }
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        public string Scope { get; set; }
    }
}
