using System.Net.Http;
using System.Threading.Tasks;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// Update checks and downloads for this program; they need no session.
    /// </summary>
    public class QualeRoClient : BaseClient, IQualeRoClient
    {
        private const string UpdatePath = "qualero-updates?version={0}&os={1}";
        private const string BlockPath = "qualero-updates/{0}/blocks/{1}";

        public QualeRoClient(string baseUrl) : base(baseUrl)
        {
        }

        /// <summary> The newer version, or null when there is none </summary>
        public Task<QualeRoUpdateMessage> IsQualeRoUpdateAvailable(string version, string osVersion)
        {
            return ReadAsync<QualeRoUpdateMessage>(HttpMethod.Get, string.Format(UpdatePath, Escape(version), Escape(osVersion)), (string)null);
        }

        public Task<byte[]> DownloadQualeRoBlock(string downloadKey, int block)
        {
            return ReadAsync<byte[]>(HttpMethod.Get, string.Format(BlockPath, Escape(downloadKey), block), (string)null);
        }
    }
}
