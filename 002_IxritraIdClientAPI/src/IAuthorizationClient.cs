using System;
using System.Threading.Tasks;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// Asks whether an external application may connect for the signed-in user. The answer comes
    /// back as an AuthorizationResponse rather than a bool.
    /// </summary>
    public interface IAuthorizationClient : IBaseClient, IDisposable
    {
            /// <summary> Is an external application allowed to connect with the server  </summary>
            /// <remarks>
            /// </remarks>
            /// <param name="sessionToken"> SessionToken from authentication </param>
            /// <param name="requestParameters"> Request parameters for new authorization</param>
            Task<AuthorizationResponse> IsExternalApplicationAllowedAsync(SessionToken sessionToken, ExternalAuthorizationRequest requestParameters);

    }
}
