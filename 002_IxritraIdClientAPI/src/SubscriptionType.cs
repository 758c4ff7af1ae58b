namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// Kinds of subscription. Values run from Named = 0 in declaration order.
    /// </summary>
    public enum SubscriptionType
    {
        Named,
        License,
        Consumable,
        Floating,
        Leased
    }
}
