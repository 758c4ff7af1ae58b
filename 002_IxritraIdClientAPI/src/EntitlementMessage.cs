using System.Collections.Generic;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// A signed entitlement as the service issues it. MachineData is base64 of the JSON of the
    /// MachineIdentification it was issued for; Type names the pool type.
    /// </summary>
    public class EntitlementMessage
    {
        public List<EntitlementPool> Pools { get; set; }
        public string Type { get; set; }
        public string MachineData { get; set; }
        public string XIDIdentifier { get; set; }
    }
}
