using System.Collections.Generic;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// The subscriptions listed for the requested products.
    /// </summary>
    public class SubscriptionGetResponse
    {
        public List<SubscriptionGet> Subscriptions { get; set; }
    }
}
