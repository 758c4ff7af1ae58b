/*
 * Posts an ExternalAuthorizationRequest as JSON with the session token, retrying once after a
 * session refresh on a 401. A failed or unsuccessful call yields null, not a response with
 * IsAllowed false, so callers must check for null.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// Asks whether an external application may connect for the signed-in user.
    /// </summary>
    public class AuthorizationClient : BaseClient, IAuthorizationClient
    {
        private const string ExternalApplicationsPath = "authorization/external-applications";

        public AuthorizationClient(string baseUrl) : base(baseUrl)
        {
        }

        public Task<AuthorizationResponse> IsExternalApplicationAllowedAsync(SessionToken sessionToken, ExternalAuthorizationRequest requestParameters)
        {
            return ReadAsync<AuthorizationResponse>(HttpMethod.Post, ExternalApplicationsPath, sessionToken, requestParameters);
        }
    }
}
