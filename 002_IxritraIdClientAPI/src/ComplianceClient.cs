/*
 * Posts compliance records for a machine to five paths under the base address, each with the
 * session token. Every call refreshes the session and retries once on a 401. CheckAsync returns a
 * ComplianceMessage, or null when the call fails or is not answered with success. The other calls
 * return the service's bool, or false on such failure. Each body is an anonymous object, with
 * ClearAsync sending only the machine id.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// Compliance records of the applications open on a machine. The machine id travels in the
    /// body, since it is base64 text.
    /// </summary>
    public class ComplianceClient : BaseClient, IComplianceClient
    {
        private const string OpenPath = "compliance/open";
        private const string ClosePath = "compliance/close";
        private const string CheckPath = "compliance/check";
        private const string DefaultPath = "compliance/default";
        private const string ClearPath = "compliance/clear";

        public ComplianceClient(string baseUrl) : base(baseUrl)
        {
        }

        public Task<bool> OpenAsync(SessionToken sessionToken, string machineId, string machineName, List<ComplianceApplicationOpen> applications, Dictionary<string, string> sessionParameters)
        {
            // Newtonsoft uses the anonymous object's property names, taken from the parameter
            // names, as the JSON keys, so renaming a parameter changes the payload the service
            // receives.
            return ReadAsync<bool>(HttpMethod.Post, OpenPath, sessionToken, new { machineId, machineName, applications, sessionParameters });
        }

        public Task<bool> CloseAsync(SessionToken sessionToken, string machineId, string machineName, List<ComplianceApplicationClose> applications)
        {
            return ReadAsync<bool>(HttpMethod.Post, ClosePath, sessionToken, new { machineId, machineName, applications });
        }

        public Task<ComplianceMessage> CheckAsync(SessionToken sessionToken, string machineId, string machineName, List<string> applicationNames)
        {
            // The applications go by name only here, unlike OpenAsync and CloseAsync, which send
            // full application records.
            return ReadAsync<ComplianceMessage>(HttpMethod.Post, CheckPath, sessionToken, new { machineId, machineName, applicationNames });
        }

        public Task<bool> SetAsDefaultAsync(SessionToken sessionToken, string machineId, string machineName, List<string> applicationNames)
        {
            return ReadAsync<bool>(HttpMethod.Post, DefaultPath, sessionToken, new { machineId, machineName, applicationNames });
        }

        public Task<bool> ClearAsync(SessionToken sessionToken, string machineId)
        {
            return ReadAsync<bool>(HttpMethod.Post, ClearPath, sessionToken, new { machineId });
        }
    }
}
