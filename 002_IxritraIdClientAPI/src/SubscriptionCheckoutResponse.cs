using System.Collections.Generic;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// The result of each requested checkout.
    /// </summary>
    public class SubscriptionCheckoutResponse
    {
        public List<SubscriptionCheckout> Checkouts { get; set; }
    }
}
