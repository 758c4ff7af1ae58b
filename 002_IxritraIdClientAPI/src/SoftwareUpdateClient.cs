using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// Update checks and downloads for a product, made with the session.
    /// </summary>
    public class SoftwareUpdateClient : BaseClient, ISoftwareUpdateClient
    {
        private const string UpdatePath = "software-updates/{0}?version={1}&os={2}";
        private const string BlockPath = "software-updates/{0}/{1}/blocks/{2}";

        public SoftwareUpdateClient(string baseUrl) : base(baseUrl)
        {
        }

        /// <summary> The newer version, or null when there is none </summary>
        public Task<SoftwareUpdateMessage> IsUpdateAvailableAsync(SessionToken sessionId, string product, string version, string osVersion)
        {
            return ReadAsync<SoftwareUpdateMessage>(HttpMethod.Get, string.Format(UpdatePath, Escape(product), Escape(version), Escape(osVersion)), sessionId);
        }

        /// <summary> Block number block (from 0) of the given version of product </summary>
        public Task<byte[]> DownloadBlockAsync(SessionToken sessionId, string product, string version, int block)
        {
            return ReadAsync<byte[]>(HttpMethod.Get, string.Format(BlockPath, Escape(product), Escape(version), block), sessionId);
        }

        /// <summary> The whole update newer than version, block by block; null when there is none </summary>
        public async Task<byte[]> DownloadAsync(SessionToken sessionId, string product, string version, string osVersion)
        {
            var update = await IsUpdateAvailableAsync(sessionId, product, version, osVersion).ConfigureAwait(false);
            if (update == null)
            {
                return null;
            }
            var blocks = new List<byte>();
            for (int block = 0; block < update.NumberOfBlocks; block++)
            {
                var data = await DownloadBlockAsync(sessionId, product, update.Version, block).ConfigureAwait(false);
                if (data == null)
                {
                    return null;
                }
                blocks.AddRange(data);
            }
            return blocks.ToArray();
        }
    }
}
