using System.Collections.Generic;

namespace Ixritra.Id.Client.API.DataContracts
{
    /// <summary>
    /// Result handed to callers of IEntitlementsClient.GetServers. Error carries a failure message
    /// instead of throwing.
    /// </summary>
    public class CentralServers
    {
        /// <summary>
        /// The list of central server summaries
        /// </summary>
        public List<CentralServer> Servers { get; set; }
        public string Error { get; set; }
    }
}
