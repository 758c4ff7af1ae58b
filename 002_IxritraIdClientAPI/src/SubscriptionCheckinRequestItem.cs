namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// One subscription to check in.
    /// </summary>
    public class SubscriptionCheckinRequestItem
    {
        public int SubscriptionId { get; set; }
    }
}
