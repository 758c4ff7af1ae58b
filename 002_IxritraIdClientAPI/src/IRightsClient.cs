using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// Rights and registration calls keyed by product. Product names are short codes such as "ODB".
    /// The two GetRightsAsync overloads take a single name or a list, and both return a flat string
    /// array. Per the remarks, the rights calls may throw WebException. CheckIfStillCurrentAsync
    /// needs the productCode, computerId and entitlementSession key for the instance being checked.
    /// </summary>
    public interface IRightsClient : IBaseClient, IDisposable
    {
        /// <summary> Gets the right info  </summary>
        /// <remarks>
        /// EXCEPTIONS: WebException
        /// </remarks>
        /// <param name="sessionId"> SessionToken from authentication </param>
        /// <param name="productName"> Product being requested </param>
        Task<RightsMessage> GetRightsAndExpiryAsync(SessionToken sessionId, string productName);

        /// <summary> Gets the rights associated with a product (e.g. "ODB", "ODBSTD")  </summary>
        /// <remarks>
        /// EXCEPTIONS: WebException
        /// </remarks>
        /// <param name="sessionId"> SessionToken from authentication </param>
        /// <param name="productName"> Product being requested </param>
        Task<string[]> GetRightsAsync(SessionToken sessionId, string productName);

        /// <summary> Gets the rights for a list of products (e.g. { "ODB", "ODBSTD"})  </summary>
        /// <remarks>
        /// EXCEPTIONS: WebException
        /// </remarks>
        /// <param name="sessionId"> sessionId </param>
        /// <param name="productNames"> List of products </param>
        Task<string[]> GetRightsAsync(SessionToken sessionId, IList<string> productNames);

        /// <summary> Gets the entitlement for the specified product, version and machine identifier </summary>
        /// <remarks>
        /// </remarks>
        /// <param name="sessionId"> SessionToken from authentication </param>
        /// <param name="productName"> product name</param>
        /// <param name="productVersion"> product version </param>
        /// <param name="machineId"> machine identifier </param>
        Task<EntitlementMessage> GetEntitlementAsync(SessionToken sessionId, string productName, string productVersion, string machineId);

        /// <summary> Try to register this instance with the license key with the license key server  </summary>
        /// <remarks>
        /// </remarks>
        /// <param name="sessionId"> SessionToken from authentication </param>
        /// <param name="productCode"> registration product </param>
        /// <param name="computerId"> computer id</param>
        Task<string> RegisterAsCurrentInstanceAsync(SessionToken sessionId, string productCode, string computerId);

        /// <summary> Check to see if this instance is still current  </summary>
        /// <remarks>
        /// </remarks>
        /// <param name="sessionId"> SessionToken from authentication </param>
        /// <param name="productCode"> registration product </param>
        /// <param name="computerId"> computer id</param>
        /// <param name="entitlementSession"> registration session key</param>
        Task<bool> CheckIfStillCurrentAsync(SessionToken sessionId, string productCode, string computerId, string entitlementSession);
    }
}
