using System;
using System.Threading.Tasks;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// Gets an access token for another service (e.g. "map") on behalf of the signed-in user.
    /// </summary>
    public interface ITokenClient : IBaseClient, IDisposable
    {
        /// <summary> Get an access token for a service </summary>
        /// <param name="sessionToken"> SessionToken from authentication </param>
        /// <param name="service"> service name </param>
        /// <returns> The token, or null when none is issued </returns>
        Task<TokenData> GetAsync(SessionToken sessionToken, string service);
    }
}
