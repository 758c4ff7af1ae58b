using System.Net.Http;
using System.Threading.Tasks;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// Gets access tokens for other services; null when none is issued.
    /// </summary>
    public class TokenClient : BaseClient, ITokenClient
    {
        private const string TokenPath = "tokens/{0}";

        public TokenClient(string baseUrl) : base(baseUrl)
        {
        }

        public Task<TokenData> GetAsync(SessionToken sessionToken, string service)
        {
            return ReadAsync<TokenData>(HttpMethod.Get, string.Format(TokenPath, Escape(service)), sessionToken);
        }
    }
}
