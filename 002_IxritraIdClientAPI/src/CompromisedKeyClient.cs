using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// Gets the list of compromised licence keys; null when the service gives none.
    /// </summary>
    public class CompromisedKeyClient : BaseClient, ICompromisedKeyClient
    {
        private const string KeysPath = "compromised-keys";

        public CompromisedKeyClient(string baseUrl) : base(baseUrl)
        {
        }

        public Task<List<string>> GetAsync(SessionToken sessionToken)
        {
            return ReadAsync<List<string>>(HttpMethod.Get, KeysPath, sessionToken);
        }
    }
}
