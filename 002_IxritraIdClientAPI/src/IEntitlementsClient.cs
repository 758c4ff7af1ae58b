using System;
using Ixritra.Id.Client.API.DataContracts;
using System.Threading.Tasks;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// Lists central servers for the signed-in user. Per the remarks, failures may surface as
    /// exceptions or through CentralServers.Error.
    /// </summary>
    public interface IEntitlementsClient : IBaseClient, IDisposable
    {
        /// <summary> Get the central servers that host the requesting user </summary>
        /// <remarks>
        /// EXCEPTIONS: WebException, Any
        /// </remarks>
        /// <param name="sessionId"> sessionId </param>
        /// <returns> CentralServers </returns>
        Task<CentralServers> GetServers(SessionToken sessionId);
    }
}
