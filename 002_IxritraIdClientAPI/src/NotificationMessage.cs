/*
 * A plain data holder with no behaviour. content nests the title, message and optional link.
 */
using System;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// One notification. Lower-case names match the JSON keys directly.
    /// </summary>
    public class NotificationMessage
    {
        public string uuid { get; set; }
        /// <summary>
        /// read, priority and the two timestamps are value types, so unlike the string and object
        /// members they can never be null.
        /// </summary>
        public bool read { get; set; }
        public DateTime created_at { get; set; }
        public DateTime modified_at { get; set; }
        public string topic { get; set; }
        public string status { get; set; }
        public string resource { get; set; }
        public int priority { get; set; }
        public NotificationContent content { get; set; }
    }
}
