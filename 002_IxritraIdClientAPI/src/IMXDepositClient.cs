/*
 * Client contract with four calls, each taking a session token and returning its own result type:
 * user details, roles, users and key.
 */
using System;
using System.Threading.Tasks;

namespace Ixritra.Id.Client.API
{
    public interface IMXDepositClient : IBaseClient, IDisposable
    {
        Task<MXDepositUser> DetailsAsync(SessionToken sessionToken);
        Task<MXDepositUserRoles> RolesAsync(SessionToken sessionToken);
        Task<MXDepositUsers> UsersAsync(SessionToken sessionToken);
        Task<MXDepositUserKey> KeyAsync(SessionToken sessionToken);
    }
}
