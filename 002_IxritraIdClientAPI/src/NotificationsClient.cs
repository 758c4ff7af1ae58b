/*
 * Builds each notification URL from a format string. The user id, and where present the
 * notification id, order or cursor, go through Escape, while limit is an int inserted as is. Every
 * call hands the HTTP method, the path and the caller's notification JWT to ReadAsync and returns
 * its task unawaited. Reads use GET, marking as read uses PUT with a payload, and removal uses
 * DELETE.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// The signed-in user's notifications. Every call is made with the notification JWT (not the
    /// session), so no call refreshes the session.
    /// </summary>
    public class NotificationsClient : BaseClient, INotificationsClient
    {
        private const string NotificationsPath = "notifications/{0}";
        private const string CountPath = "notifications/{0}/count";
        /// <summary>
        /// {0} is the user id, {1} the limit and {2} the order. For example, user u1, limit 20 and
        /// order created_at give notifications/u1?limit=20&amp;order_by=created_at if Escape
        /// returns u1 and created_at unchanged.
        /// </summary>
        private const string ListPath = "notifications/{0}?limit={1}&order_by={2}";
        private const string PollPath = "notifications/{0}/poll?cursor={1}";
        private const string NotificationPath = "notifications/{0}/{1}";
        private const string ReadPath = "notifications/{0}/{1}/read";
        private const string BulkReadPath = "notifications/{0}/read";

        public NotificationsClient(string baseUrl) : base(baseUrl)
        {
        }

        public Task<int> GetNewNotificationCountAsync(string notificationJwt, string userId)
        {
            // Uses the /count suffix with no query string, and the answer is read as a bare int.
            return ReadAsync<int>(HttpMethod.Get, string.Format(CountPath, Escape(userId)), notificationJwt);
        }

        public Task<NotificationMessages> GetAllNotificationsAsync(string notificationJwt, string userId, int limit, string orderBy)
        {
            return ReadAsync<NotificationMessages>(HttpMethod.Get, string.Format(ListPath, Escape(userId), limit, Escape(orderBy)), notificationJwt);
        }

        public Task<NotificationMessages> GetPollNotificationsAsync(string notificationJwt, string userId, string cursor)
        {
            return ReadAsync<NotificationMessages>(HttpMethod.Get, string.Format(PollPath, Escape(userId), Escape(cursor)), notificationJwt);
        }

        public Task<bool> SetNotificationAsReadAsync(string notificationJwt, string userId, string notificationId, bool read)
        {
            // The read flag goes to ReadAsync as the payload, so the same PUT can mark a
            // notification read or unread.
            return ReadAsync<bool>(HttpMethod.Put, string.Format(ReadPath, Escape(userId), Escape(notificationId)), notificationJwt, read);
        }

        public Task<bool> DeleteNotificationAsync(string notificationJwt, string userId, string notificationId)
        {
            return ReadAsync<bool>(HttpMethod.Delete, string.Format(NotificationPath, Escape(userId), Escape(notificationId)), notificationJwt);
        }

        public Task<bool> BulkSetNotificationsAsReadAsync(string notificationJwt, string userId, List<string> notificationIds)
        {
            // Unlike ReadPath, this path has no notification id. The ids travel as the payload
            // list instead, so one PUT covers all of them.
            return ReadAsync<bool>(HttpMethod.Put, string.Format(BulkReadPath, Escape(userId)), notificationJwt, notificationIds);
        }
    }
}
