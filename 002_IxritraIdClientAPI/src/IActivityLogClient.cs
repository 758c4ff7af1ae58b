using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// Sends entries to the activity log service. Every call takes the signed-in SessionToken and
    /// reports the outcome only as a bool. The list overload accepts several messages in one call.
    /// </summary>
    public interface IActivityLogClient : IBaseClient, IDisposable
    {
        /// <summary> Log event to Ixritra Activity Log web service  </summary>
        /// <param name="sessionToken"> SessionToken from authentication </param>
        /// <param name="logEntry">LogSystemInformation object with information</param>
        Task<bool> LogSystemInformationAsync(SessionToken sessionToken, LogSystemInformationRequest logEntry);

        /// <summary> Log event to Ixritra Activity Log web service  </summary>
        /// <param name="sessionToken"> SessionToken from authentication </param>
        /// <param name="message">Activity log information message</param>
        Task<bool> LogActivityAsync(SessionToken sessionToken, ActivityLogMessage message);

        /// <summary> Log event to Ixritra Activity Log web service  </summary>
        /// <param name="sessionToken"> SessionToken from authentication </param>
        /// <param name="messages"> Activity log information messages</param>
        Task<bool> LogActivityAsync(SessionToken sessionToken, List<ActivityLogMessage> messages);
    }
}
