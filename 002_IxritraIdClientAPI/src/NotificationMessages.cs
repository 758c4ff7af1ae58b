using System.Collections.Generic;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// A page of notifications. cursor is handed back to the next poll.
    /// </summary>
    public class NotificationMessages
    {
        public List<NotificationMessage> notifications { get; set; }
        public string cursor { get; set; }
    }
}
