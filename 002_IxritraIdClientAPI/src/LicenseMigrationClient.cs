using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// Surrenders legacy licence keys.
    /// </summary>
    public class LicenseMigrationClient : BaseClient, ILicenseMigrationClient
    {
        private const string SurrenderPath = "license-keys/surrender";

        public LicenseMigrationClient(string baseUrl) : base(baseUrl)
        {
        }

        /// <summary> (true, message) when the keys were surrendered, else (false, the service's reason) </summary>
        public async Task<Tuple<bool, string>> SurrenderAsync(SessionToken sessionId, IList<string> licenseKeys)
        {
            return await ReadAsync<Tuple<bool, string>>(HttpMethod.Post, SurrenderPath, sessionId, licenseKeys, true).ConfigureAwait(false)
                ?? Tuple.Create(false, (string)null);
        }
    }
}
