using System;
using System.Threading.Tasks;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// The mark-read and delete calls act on every notification up to upToDate, which is UTC.
    /// Passing local time shifts the cutoff. For SetNotificationsAsDeleteOKAsync, a null
    /// notificationId means all notifications up to that date rather than one.
    /// GetNotificationsAsync and GetAllNotificationsAsync both return a NotificationMessage.
    /// </summary>
    public interface INotificationsClient : IBaseClient, IDisposable
    {
        /// <summary> Set the new notifications as read up to this date  </summary>
        /// <remarks>
        /// Set notifications
        /// </remarks>
        /// <param name="sessionId"> SessionToken from authentication </param>
        /// <param name="upToDate"> Date UTC to set the read up to</param>
        Task<bool> SetNotificationsAsReadAsync(SessionToken sessionId, DateTime upToDate);

        /// <summary> Get the count of new notifications  </summary>
        /// <remarks>
        /// Returns the number of notifications that are new (unread)
        /// </remarks>
        /// <param name="sessionId"> SessionToken from authentication </param>
        Task<int> GetNewNotificationCountAsync(SessionToken sessionId);

        /// <summary> Return all notifications that are not deleted  </summary>
        /// <remarks>
        /// Get notifications
        /// </remarks>
        /// <param name="sessionId"> SessionToken from authentication </param>
        Task<NotificationMessage> GetNotificationsAsync(SessionToken sessionId);

        /// <summary> Return all notifications that are not deleted  </summary>
        /// <remarks>
        /// Get all notifications
        /// </remarks>
        /// <param name="sessionId"> SessionToken from authentication </param>
        Task<NotificationMessage> GetAllNotificationsAsync(SessionToken sessionId);

        /// <summary> Checks for new notifications  </summary>
        /// <remarks>
        /// Checks for new notifications
        /// </remarks>
        /// <param name="sessionId"> SessionToken from authentication </param>
        Task<int> CheckForNotificationsAsync(SessionToken sessionId);

        /// <summary> Delete the notification up to the the date specified  </summary>
        /// <remarks>
        /// Delete notifications
        /// </remarks>
        /// <param name="sessionId"> SessionToken from authentication </param>
        /// <param name="upToDate"> Date (UTC) to delete the notifications up to</param>
        /// <param name="notificationId"> Notification id of notification to delete (null if all)</param>
        Task<bool> SetNotificationsAsDeleteOKAsync(SessionToken sessionId, DateTime upToDate, string notificationId);
    }

    #region Types

    /// <summary>
    /// Enum for the notification class
    /// </summary>
    public enum NotificationClassType
    {
        /// <summary>
        /// None is the default value 0, and the others follow in order. Reordering changes their
        /// numeric values.
        /// </summary>
        None,
        My,
        Corporate,
        Support
    }
    #endregion


}
