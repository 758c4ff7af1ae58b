using System;
using System.Threading.Tasks;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// Block 0 from DownloadBlockAsync is metadata holding the total number of blocks, so it must
    /// be fetched first to know how many follow. DownloadAsync returns the whole update in one
    /// array and takes osVersion, while DownloadBlockAsync does not.
    /// </summary>
    public interface ISoftwareUpdateClient : IBaseClient, IDisposable
    {
        /// <summary> Checks if there is an update to the software available under the post authentication account  </summary>
        /// <param name="sessionId"> SessionToken from authentication </param>
        /// <param name="product"> Product requesting update </param>
        /// <param name="version"> Current version being checked </param>
        /// <param name="osVersion"> Current operating system </param>
        Task<SoftwareUpdateMessage> IsUpdateAvailableAsync(SessionToken sessionId, string product, string version, string osVersion);

        /// <summary> Download a product update  </summary>
        /// <param name="product"> Product requesting update </param>
        /// <param name="version"> Version being downloaded </param>
        /// <param name="block">  Block where block = 0 is meta data containing the total number of blocks to download </param>
        Task<byte[]> DownloadBlockAsync(SessionToken sessionId, string product, string version, int block);

        /// <summary> Download a product update  </summary>
        /// <param name="product"> Product requesting update </param>
        /// <param name="version"> Version being downloaded </param>
        /// <param name="osVersion"> Current operating system </param>
        Task<byte[]> DownloadAsync(SessionToken sessionId, string product, string version, string osVersion);
    }
}
