/*
 * Both calls POST the same parameter dictionary with the session token to a path built from the
 * service name after Escape. They differ only in the /can-issue suffix and in the result type.
 * CanIssueTicketAsync yields just a bool, while GetTicketAsync yields a full TicketMessage.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// Asks for tickets of a named service; the parameters travel as the JSON body.
    /// </summary>
    public class TicketClient : BaseClient, ITicketClient
    {
        private const string TicketPath = "tickets/{0}";
        private const string CanIssuePath = "tickets/{0}/can-issue";

        public TicketClient(string baseUrl) : base(baseUrl)
        {
        }

        public Task<bool> CanIssueTicketAsync(SessionToken sessionId, string serviceName, Dictionary<string, string> listOfParameters)
        {
            return ReadAsync<bool>(HttpMethod.Post, string.Format(CanIssuePath, Escape(serviceName)), sessionId, listOfParameters);
        }

        public Task<TicketMessage> GetTicketAsync(SessionToken sessionId, string serviceName, Dictionary<string, string> listOfParameters)
        {
            return ReadAsync<TicketMessage>(HttpMethod.Post, string.Format(TicketPath, Escape(serviceName)), sessionId, listOfParameters);
        }
    }
}
