using System.Collections.Generic;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// Subscriptions to check in from one machine.
    /// </summary>
    public class SubscriptionCheckinRequest
    {
        public string MachineId { get; set; }
        public List<SubscriptionCheckinRequestItem> Items { get; set; }
    }
}
