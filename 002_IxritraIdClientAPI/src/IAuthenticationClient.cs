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

        /// <summary>
        /// Item1 is true when a new token was issued, Item2 true when the refresh token was refused
        /// and the user must sign in again, Item3 the new token or null.
        /// </summary>
        Task<Tuple<bool, bool, SessionToken>> RefreshSessionTokenAsync(SessionToken sessionToken);

        /// <summary>
        /// Item1 is true when the access token is accepted, Item2 true when it should be renewed
        /// (refused, or close to expiry).
        /// </summary>
        Task<Tuple<bool, bool>> CheckTokenValidAsync(SessionToken sessionToken);
    }
}
