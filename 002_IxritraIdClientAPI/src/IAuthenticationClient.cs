using System;
using System.Threading.Tasks;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// Both calls take the current SessionToken rather than reading one held by the client.
    /// </summary>
    public interface IAuthenticationClient: IBaseClient, IDisposable
    {
        Task<bool> IsSignedInAsync(SessionToken sessionToken);

        Task<Tuple<bool, SessionToken>> RefreshSessionTokenAsync(SessionToken sessionToken);
    }
}
