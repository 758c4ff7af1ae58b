namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// The text of a notification and its optional link.
    /// </summary>
    public class NotificationContent
    {
        public string title { get; set; }
        public string message { get; set; }
        public NotificationLink link { get; set; }
    }
}
