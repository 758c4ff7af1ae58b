using System.Net.Http;
using System.Threading.Tasks;
using Ixritra.Id.Client.API.DataContracts;
using Newtonsoft.Json.Linq;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// Lists the Central servers of the signed-in user from the entitlements service. A refusal
    /// comes back in CentralServers.Error, with Servers null.
    /// </summary>
    public class EntitlementsClient : BaseClient, IEntitlementsClient
    {
        private const string ServersPath = "central-servers";

        public EntitlementsClient(string baseUrl) : base(baseUrl)
        {
        }

        public async Task<CentralServers> GetServers(SessionToken sessionId)
        {
            var json = await ReadAsync<JObject>(HttpMethod.Get, ServersPath, sessionId, null, true).ConfigureAwait(false);
            var servers = json?.ToObject<CentralServersResponse>().servers;
            if (servers != null)
            {
                return new CentralServers { Servers = servers };
            }
            return new CentralServers { Error = json?.ToObject<EntitlementsErrorResponse>().error ?? "No answer from the entitlements service" };
        }
    }
}
