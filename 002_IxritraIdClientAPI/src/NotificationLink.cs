namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// A link shown with a notification.
    /// </summary>
    public class NotificationLink
    {
        public string url { get; set; }
        public string label { get; set; }
    }
}
