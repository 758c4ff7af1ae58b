using System.Collections.Generic;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// Result of a compliance check. ProductInUseMachineNames maps each product to the machines
    /// that hold it.
    /// </summary>
    public class ComplianceMessage
    {
        public ComplianceStatus Status { get; set; }
        public Dictionary<string, List<string>> ProductInUseMachineNames { get; set; }
    }
}
