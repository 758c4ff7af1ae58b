/*
 * Every path takes the product name or code through Escape and sends the session token to
 * ReadAsync. The single-product GetRightsAsync reduces GetRightsAndExpiryAsync to the keys of its
 * dictionary. The list overload runs that for all products at once and flattens the results.
 * Entitlement, registration and the current-instance check are POSTs whose payloads are anonymous
 * objects built from the arguments.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// Rights, entitlements and instance registration per product. A refusal reads as no rights,
    /// a null entitlement, a null registration or false.
    /// </summary>
    public class RightsClient : BaseClient, IRightsClient
    {
        private const string RightsPath = "rights/{0}";
        private const string EntitlementPath = "rights/{0}/entitlement";
        private const string RegistrationPath = "rights/{0}/registration";
        private const string CurrentPath = "rights/{0}/registration/current";

        public RightsClient(string baseUrl) : base(baseUrl)
        {
        }

        public Task<RightsMessage> GetRightsAndExpiryAsync(SessionToken sessionId, string productName)
        {
            return ReadAsync<RightsMessage>(HttpMethod.Get, string.Format(RightsPath, Escape(productName)), sessionId);
        }

        public async Task<string[]> GetRightsAsync(SessionToken sessionId, string productName)
        {
            var rights = await GetRightsAndExpiryAsync(sessionId, productName).ConfigureAwait(false);
            // If either the message or its dictionary is null, the result is an empty array, never
            // null. The expiry dates are dropped, so only the right names remain.
            return rights?.RightsAndExpiryDate?.Keys.ToArray() ?? new string[0];
        }

        public async Task<string[]> GetRightsAsync(SessionToken sessionId, IList<string> productNames)
        {
            // Task.WhenAll starts one request per product at the same time and returns the results
            // in input order. A failure in any request faults the whole call, and a null
            // productNames throws in Select. Duplicates are kept: two products that both grant
            // view give two view entries.
            var rights = await Task.WhenAll(productNames.Select(x => GetRightsAsync(sessionId, x))).ConfigureAwait(false);
            return rights.SelectMany(x => x).ToArray();
        }

        public Task<EntitlementMessage> GetEntitlementAsync(SessionToken sessionId, string productName, string productVersion, string machineId)
        {
            return ReadAsync<EntitlementMessage>(HttpMethod.Post, string.Format(EntitlementPath, Escape(productName)), sessionId, new { productVersion, machineId });
        }

        public Task<string> RegisterAsCurrentInstanceAsync(SessionToken sessionId, string productCode, string computerId)
        {
            return ReadAsync<string>(HttpMethod.Post, string.Format(RegistrationPath, Escape(productCode)), sessionId, new { computerId });
        }

        public Task<bool> CheckIfStillCurrentAsync(SessionToken sessionId, string productCode, string computerId, string entitlementSession)
        {
            // Uses the registration path with /current appended. Its payload adds
            // entitlementSession to the computerId that registration sends.
            return ReadAsync<bool>(HttpMethod.Post, string.Format(CurrentPath, Escape(productCode)), sessionId, new { computerId, entitlementSession });
        }
    }
}
