using System;
using System.Net.Http;
using System.Threading.Tasks;
using Ixritra.Id.Client.API.DataContracts;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// Asks the identity provider for a licence token of an entitlement. A refusal comes back in
    /// LicenseToken.Error, with Token null.
    /// </summary>
    public class LicensesClient : BaseClient
    {
        private const string LicenseTokenPath = "license-tokens";

        public LicensesClient(string baseUrl) : base(baseUrl)
        {
        }

        public async Task<LicenseToken> GetLicenseToken(SessionToken sessionToken, Guid entitlementId, string licenseName)
        {
            return await ReadAsync<LicenseToken>(HttpMethod.Post, LicenseTokenPath, sessionToken, new { entitlementId, licenseName }, true).ConfigureAwait(false)
                ?? new LicenseToken { Error = "No answer from the identity provider" };
        }
    }
}
