using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// Takes several license keys in one call and returns a flag paired with a string.
    /// </summary>
    public interface ILicenseMigrationClient: IBaseClient, IDisposable
    {
        /// <summary> Query a list of license keys  </summary>
        /// <remarks>
        /// </remarks>
        /// <param name="sessionId"> SessionToken from authentication </param>
        /// <param name="licenseKeys">A list of license keys</param>
        Task<Tuple<bool, string>> SurrenderAsync(SessionToken sessionId, IList<string> licenseKeys);
    }
}
