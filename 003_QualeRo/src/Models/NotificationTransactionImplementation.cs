/*
 * Each call opens a fresh identity-service client with the stored session token and disposes it
 * when done, and no call lets an exception escape. Loading and polling replace
 * CurrentNotifications, while the four change calls go through Send and touch only CurrentError.
 * Every call clears CurrentError first, so it describes only the latest call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QualeRo.Services;
using QualeRo.Settings;
using log4net;



namespace QualeRo.Models
{
	/// <summary>
	/// Reads and changes notifications through the identity service with the stored session.
	/// </summary>
	internal class NotificationTransactionImplementation : NotificationTransaction
	{
		private static readonly ILog log = LogManager.GetLogger(typeof(NotificationTransactionImplementation));

		/// <summary>
		/// How many notifications the notification window lists.
		/// </summary>
		private const int NotificationListLimit = 50;

		public override async Task GetAllNotificationsAsync()
		{
			CurrentError = string.Empty;
			try
			{
				using (var client = XIDClientFactory.MakeClient())
				{
					var messages = await client.GetAllNotificationsAsync(Store.Instance.Token, NotificationListLimit);
					// A null reply, or a reply without a list, leaves an empty list rather than
					// null, so callers can enumerate it without checks.
					CurrentNotifications = messages?.notifications ?? new List<Ixritra.Id.Client.API.NotificationMessage>();
				}
			}
			catch (Exception exception)
			{
				log.Error(_n("Failed to get the notifications."), exception);
				CurrentError = string.Format(_("Notifications could not be loaded because {0}."), exception.Message);
			}
		}

		public override async Task<Tuple<bool, bool, string>> GetPollNotificationsAsync(string cursor)
		{
			CurrentError = string.Empty;
			try
			{
				using (var client = XIDClientFactory.MakeClient())
				{
					var messages = await client.GetPollNotificationsAsync(Store.Instance.Token, cursor);
					CurrentNotifications = messages?.notifications ?? new List<Ixritra.Id.Client.API.NotificationMessage>();
					// With three messages, one of them unread, this gives (true, true, the new
					// cursor). An empty reply gives (false, false, its cursor), and a null reply
					// gives a null cursor.
					return Tuple.Create(CurrentNotifications.Any(), CurrentNotifications.Any(x => !x.read), messages?.cursor);
				}
			}
			catch (Exception exception)
			{
				log.Error(_n("Failed to poll the notifications."), exception);
				CurrentError = string.Format(_("Notifications could not be loaded because {0}."), exception.Message);
				// On failure, the caller's cursor is handed back unchanged, so the next poll asks
				// again from the same point.
				return Tuple.Create(false, false, cursor);
			}
		}

		public override Task MarkNotificationAsRead(string messageId)
		{
			// Both read states use one service call, and the flag picks read (true) or unread
			// (false).
			return Send(client => client.SetNotificationsAsReadAsync(Store.Instance.Token, messageId, true));
		}

		public override Task MarkNotificationAsUnread(string messageId)
		{
			return Send(client => client.SetNotificationsAsReadAsync(Store.Instance.Token, messageId, false));
		}

		public override Task DeleteNotificationAsync(string messageId)
		{
			return Send(client => client.DeleteNotificationAsync(Store.Instance.Token, messageId));
		}

		public override Task MarkAllNotificationsRead(IEnumerable<string> messageIds)
		{
			// The ids are copied here, so the sequence is enumerated once before the request is
			// built, not inside the lambda.
			var ids = messageIds.ToList();
			return Send(client => client.SetAllNotificationsAsReadAsync(Store.Instance.Token, ids));
		}

		/// <summary>
		/// Callers do not wait for these changes, so a failure is logged and kept in CurrentError.
		/// </summary>
		private async Task Send(Func<IXIDClient, Task> change)
		{
			CurrentError = string.Empty;
			try
			{
				using (var client = XIDClientFactory.MakeClient())
				{
					// The await sits inside the using, so the client is disposed only after the
					// change finishes.
					await change(client);
				}
			}
			catch (Exception exception)
			{
				log.Error(_n("Failed to change a notification."), exception);
				CurrentError = string.Format(_("The notification could not be changed because {0}."), exception.Message);
			}
		}

		private static string _(string text)
		{
			// This translates into the current language, for text shown to the user.
			return Translate.TranslateString(text, Translate.GetCurrentLanguage());
		}

		private static string _n(string text)
		{
			// This returns the text unchanged, so log messages stay untranslated.
			return text;
		}
	}
}
