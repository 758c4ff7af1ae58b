using System;
using System.Threading.Tasks;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// Maps a legacy license key to a product string and a LicenseKeyClient.LicenseStatus.
    /// buildDate is the build date of this client.
    /// </summary>
    public interface ILicenseKeyClient: IBaseClient, IDisposable
    {
        /// <summary> Get the product and license key status from a legacy license key  </summary>
        /// <remarks>
        /// </remarks>
        /// <param name="sessionId"> SessionToken from authentication </param>
        /// <param name="key"> license key </param>
        /// <param name="buildDate"> build date associated with this client </param>
        /// <returns> Product and license status </returns>
        Task<Tuple<string, LicenseKeyClient.LicenseStatus>> GetProductAndStatusAsync(SessionToken sessionId, string key, DateTime buildDate);
    }
}
