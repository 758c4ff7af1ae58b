using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// Every call takes the notification JWT (not the session token) and the user's identifier.
    /// The mark-read and delete calls act on the notifications named by id.
    /// </summary>
    public interface INotificationsClient : IBaseClient, IDisposable
    {
        /// <summary> Get the count of new notifications  </summary>
        /// <remarks>
        /// Returns the number of notifications that are new (unread)
        /// </remarks>
        /// <param name="notificationJwt"> Notification token from authentication </param>
        /// <param name="userId"> Identifier of the signed-in user </param>
        Task<int> GetNewNotificationCountAsync(string notificationJwt, string userId);

        /// <summary> Return all notifications that are not deleted  </summary>
        /// <remarks>
        /// Get all notifications
        /// </remarks>
        /// <param name="notificationJwt"> Notification token from authentication </param>
        /// <param name="userId"> Identifier of the signed-in user </param>
        /// <param name="limit"> Most notifications to return </param>
        /// <param name="orderBy"> Sort order, or null for the service's own </param>
        Task<NotificationMessages> GetAllNotificationsAsync(string notificationJwt, string userId, int limit, string orderBy);

        /// <summary> Checks for new notifications  </summary>
        /// <remarks>
        /// Returns the notifications added since cursor, and the cursor for the next poll
        /// </remarks>
        /// <param name="notificationJwt"> Notification token from authentication </param>
        /// <param name="userId"> Identifier of the signed-in user </param>
        /// <param name="cursor"> Cursor from the last poll, or null for the first </param>
        Task<NotificationMessages> GetPollNotificationsAsync(string notificationJwt, string userId, string cursor);

        /// <summary> Set one notification as read or unread  </summary>
        Task<bool> SetNotificationAsReadAsync(string notificationJwt, string userId, string notificationId, bool read);

        /// <summary> Delete one notification  </summary>
        Task<bool> DeleteNotificationAsync(string notificationJwt, string userId, string notificationId);

        /// <summary> Set the listed notifications as read  </summary>
        Task<bool> BulkSetNotificationsAsReadAsync(string notificationJwt, string userId, List<string> notificationIds);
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
