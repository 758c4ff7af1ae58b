namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// An access token for another service. expires_in is in seconds, as text.
    /// </summary>
    public class TokenData
    {
        public string access_token { get; set; }
        public string expires_in { get; set; }
    }
}
