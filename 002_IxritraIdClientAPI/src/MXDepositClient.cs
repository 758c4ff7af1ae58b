/*
 * Makes four GET calls to fixed paths under mx-deposit. Each call passes the caller's session
 * token to the inherited ReadAsync and returns that task without awaiting it, so ReadAsync decides
 * how the response is read. The methods share no state beyond the base URL given to the
 * constructor, and they can be called in any order.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// The signed-in user's MX Deposit details; null when the service gives none.
    /// </summary>
    public class MXDepositClient : BaseClient, IMXDepositClient
    {
        /// <summary>
        /// These paths are fixed, so no caller input is placed in them and none goes through
        /// Escape.
        /// </summary>
        private const string UserPath = "mx-deposit/user";
        private const string RolesPath = "mx-deposit/roles";
        private const string UsersPath = "mx-deposit/users";
        private const string KeyPath = "mx-deposit/key";

        public MXDepositClient(string baseUrl) : base(baseUrl)
        {
        }

        public Task<MXDepositUser> DetailsAsync(SessionToken sessionToken)
        {
            return ReadAsync<MXDepositUser>(HttpMethod.Get, UserPath, sessionToken);
        }

        public Task<MXDepositUserRoles> RolesAsync(SessionToken sessionToken)
        {
            return ReadAsync<MXDepositUserRoles>(HttpMethod.Get, RolesPath, sessionToken);
        }

        public Task<MXDepositUsers> UsersAsync(SessionToken sessionToken)
        {
            return ReadAsync<MXDepositUsers>(HttpMethod.Get, UsersPath, sessionToken);
        }

        public Task<MXDepositUserKey> KeyAsync(SessionToken sessionToken)
        {
            return ReadAsync<MXDepositUserKey>(HttpMethod.Get, KeyPath, sessionToken);
        }
    }
}
