using System.Collections.Generic;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// The subscriptions checked in.
    /// </summary>
    public class SubscriptionCheckinResponse
    {
        public List<int> SubscriptionIds { get; set; }
    }
}
