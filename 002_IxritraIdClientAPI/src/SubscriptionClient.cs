/*
 * All three calls POST to fixed paths with the session token. They send the caller's product list,
 * the built checkout object or the check-in request as the payload. CheckoutAsync is the only call
 * that reshapes its input before sending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// Lists, checks out and checks in subscriptions; null when the service gives no answer.
    /// </summary>
    public class SubscriptionClient : BaseClient, ISubscriptionClient
    {
        private const string ListPath = "subscriptions/list";
        private const string CheckoutPath = "subscriptions/checkout";
        private const string CheckinPath = "subscriptions/checkin";

        public SubscriptionClient(string baseUrl) : base(baseUrl)
        {
        }

        public Task<SubscriptionGetResponse> GetLicensesAsync(SessionToken sessionToken, List<string> productNames)
        {
            return ReadAsync<SubscriptionGetResponse>(HttpMethod.Post, ListPath, sessionToken, productNames);
        }

        public Task<SubscriptionCheckoutResponse> CheckoutAsync(SessionToken sessionToken, string machineId, DateTime expiry, string accountId, List<Tuple<string, string, string, bool>> checkouts)
        {
            // Item1 to Item4 become Subscription, ProductName, Version and IsLicense. For example,
            // ("s1","App","2.0",true) becomes {Subscription=s1, ProductName=App, Version=2.0,
            // IsLicense=true}. Select is lazy, so the tuples are read when the payload is
            // enumerated, but a null checkouts throws here.
            var items = checkouts.Select(x => new { Subscription = x.Item1, ProductName = x.Item2, Version = x.Item3, IsLicense = x.Item4 });
            return ReadAsync<SubscriptionCheckoutResponse>(HttpMethod.Post, CheckoutPath, sessionToken, new { machineId, expiry, accountId, items });
        }

        public Task<SubscriptionCheckinResponse> CheckinAsync(SessionToken sessionToken, SubscriptionCheckinRequest request)
        {
            return ReadAsync<SubscriptionCheckinResponse>(HttpMethod.Post, CheckinPath, sessionToken, request);
        }
    }
}
