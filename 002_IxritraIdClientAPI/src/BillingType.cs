namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// How a subscription is billed. Values run from PrePaid = 0 in declaration order.
    /// </summary>
    public enum BillingType
    {
        PrePaid,
        PostPaid
    }
}
