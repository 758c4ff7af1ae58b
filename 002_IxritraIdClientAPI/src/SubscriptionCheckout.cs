namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// One checked-out subscription: an entitlement message for ProductName, or ErrorMessage
    /// when the checkout failed.
    /// </summary>
    public class SubscriptionCheckout : EntitlementMessage
    {
        public string ProductName { get; set; }
        public string ErrorMessage { get; set; }
    }
}
