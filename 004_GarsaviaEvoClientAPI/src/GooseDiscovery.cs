/*
 * The body of a discovery reply.
 */
using System.Collections.Generic;
namespace Garsavia.Evo.Client.API
{
    public class GooseDiscovery
    {
        public List<GooseHub> hubs { get; set; }
        public List<GooseOrganization> organizations { get; set; }
        /// <summary>
        /// Each service_access entry links an org_id from organizations to a hub_code from hubs.
        /// </summary>
        public List<GooseServiceAccess> service_access { get; set; }
    }
}
