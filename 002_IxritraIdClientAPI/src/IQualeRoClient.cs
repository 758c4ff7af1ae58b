/*
 * Client contract that checks a version and OS version for an update and fetches blocks by key and
 * number.
 */
using System;
using System.Threading.Tasks;

namespace Ixritra.Id.Client.API
{
    public interface IQualeRoClient: IBaseClient, IDisposable
    {
        Task<QualeRoUpdateMessage> IsQualeRoUpdateAvailable(string version, string osVersion);

        Task<byte[]> DownloadQualeRoBlock(string downloadKey, int block);
    }
}
