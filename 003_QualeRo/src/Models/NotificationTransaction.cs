using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixritra.Id.Client.API;



namespace QualeRo.Models
{
	/// <summary>
	/// The signed-in user's notifications. CurrentNotifications holds what the last load or poll
	/// returned; CurrentError is empty unless the last call failed.
	/// </summary>
	internal abstract class NotificationTransaction
	{
		public virtual List<NotificationMessage> CurrentNotifications { get; protected set; } = new List<NotificationMessage>();
		public virtual string CurrentError { get; protected set; } = string.Empty;

		public abstract Task GetAllNotificationsAsync();

		/// <summary>
		/// Asks for the notifications after cursor. Returns whether any came, whether any of them
		/// is unread, and the cursor to pass next time.
		/// </summary>
		public abstract Task<Tuple<bool, bool, string>> GetPollNotificationsAsync(string cursor);

		public abstract Task MarkNotificationAsRead(string messageId);
		public abstract Task MarkNotificationAsUnread(string messageId);
		public abstract Task DeleteNotificationAsync(string messageId);
		public abstract Task MarkAllNotificationsRead(IEnumerable<string> messageIds);
	}
}
