/*
 * Posts activity log entries and a machine's system information as JSON to paths under the
 * client's base address, sending the session token through BaseClient's read. That read refreshes
 * the session and retries once when the service answers 401. Each call yields the service's JSON
 * bool, or false when the call fails or is not answered with success.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// Sends activity log entries and system information; each call reports success as a bool.
    /// </summary>
    public class ActivityLogClient : BaseClient, IActivityLogClient
    {
        private const string ActivityPath = "activity-log";
        private const string SystemInformationPath = "activity-log/system-information";

        public ActivityLogClient(string baseUrl) : base(baseUrl)
        {
        }

        public Task<bool> LogSystemInformationAsync(SessionToken sessionToken, LogSystemInformationRequest logEntry)
        {
            return ReadAsync<bool>(HttpMethod.Post, SystemInformationPath, sessionToken, logEntry);
        }

        public Task<bool> LogActivityAsync(SessionToken sessionToken, ActivityLogMessage message)
        {
            // The entry is wrapped in a one-item list, so both overloads post the same JSON array
            // shape to the same path.
            return LogActivityAsync(sessionToken, new List<ActivityLogMessage> { message });
        }

        public Task<bool> LogActivityAsync(SessionToken sessionToken, List<ActivityLogMessage> messages)
        {
            return ReadAsync<bool>(HttpMethod.Post, ActivityPath, sessionToken, messages);
        }
    }
}
