using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// Both calls take the same service name and string parameters, such as a file size.
    /// CanIssueTicketAsync only answers whether a ticket can be issued. Per the remarks, either
    /// call may throw WebException or other exceptions.
    /// </summary>
    public interface ITicketClient: IBaseClient, IDisposable
    {
        /// <summary> Can a ticket be issued for a specific service </summary>
        /// <remarks>
        /// EXCEPTIONS: WebException, Any
        /// </remarks>
        /// <param name="sessionId"> SessionToken </param>
        /// <param name="serviceName"> service name </param>
        /// <param name="listOfParameters"> list of verification parameters (e.g. filesize) </param>
        Task<bool> CanIssueTicketAsync(SessionToken sessionId, string serviceName, Dictionary<string, string> listOfParameters);

        /// <summary> Get a ticket </summary>
        /// <remarks>
        /// EXCEPTIONS: WebException, Any
        /// </remarks>
        /// <param name="sessionId"> SessionToken </param>
        /// <param name="serviceName"> service name </param>
        /// <param name="listOfParameters"> list of verification parameters (e.g. filesize) </param>
        Task<TicketMessage> GetTicketAsync(SessionToken sessionId, string serviceName, Dictionary<string, string> listOfParameters);
    }
}
