namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// A named pool of an entitlement message.
    /// </summary>
    public class EntitlementPool
    {
        public string Name { get; set; }
        public Entitlement Entitlement { get; set; }
    }
}
