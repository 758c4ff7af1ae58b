/*
 * Claims that SessionInfo deserializes from an ID token's middle segment; it treats exp as seconds
 * after 1970-01-01 UTC.
 */
namespace Ixritra.Id.Client.API.DataContracts
{
    public class OAuthUserToken
    {
        public string sub { get; set; }
        public string aud { get; set; }
        public string iss { get; set; }
        public long exp { get; set; }
        public string given_name { get; set; }
        public long iat { get; set; }
        public string family_name { get; set; }
        public string email { get; set; }
    }
}
