using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// Lists, checks out and checks in the subscriptions of the signed-in user. Each call returns
    /// null when the service gives no answer.
    /// </summary>
    public interface ISubscriptionClient : IBaseClient, IDisposable
    {
        /// <summary> List the subscriptions for the named products </summary>
        Task<SubscriptionGetResponse> GetLicensesAsync(SessionToken sessionToken, List<string> productNames);

        /// <summary> Check out subscriptions to a machine until expiry </summary>
        /// <param name="checkouts"> Each item: subscription id or name, product, version, and whether it is a licence </param>
        Task<SubscriptionCheckoutResponse> CheckoutAsync(SessionToken sessionToken, string machineId, DateTime expiry, string accountId, List<Tuple<string, string, string, bool>> checkouts);

        /// <summary> Check subscriptions in from a machine </summary>
        Task<SubscriptionCheckinResponse> CheckinAsync(SessionToken sessionToken, SubscriptionCheckinRequest request);
    }
}
