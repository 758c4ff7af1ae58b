/*
 * Loads the user's notifications on a thread-pool thread when the window opens, provided online
 * services respond. The unread count, its display text and the mark-all-read button are kept in
 * step through the NotificationUnreadCount setter. Read, unread and delete actions go through the
 * NotificationTransaction that the load creates. Local notifications, recognised by topic, skip
 * that transaction and are handled through the view. Each action sits between ShowDefaultState and
 * ShowNotifications. NotificationTransaction is assigned only by a successful online load here, so
 * the remote actions depend on it.
 */
using Ixritra.Id.Client.API;
using QualeRo.Models;
using QualeRo.Services;
using QualeRo.Utils.Central;
using QualeRo.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using static QualeRo.Translate;

namespace QualeRo.Presenters
{
    class NotificationPresenter : PresenterBase<NotificationWindow>
    {
        #region Fields
        private int _notificationUnreadCount;
        private string _notificationUnreadCountDisplay;
        private bool _markAllReadBtnEnabled;
        private List<NotificationMessage> _currentNotifications = new List<NotificationMessage>(); 
        #endregion

        #region Constructors
        internal NotificationPresenter(NotificationWindow view) : base(view)
        {            
            // Queued so the constructor does not wait for the network. Pool threads have no
            // synchronisation context, so the view calls after each await also run off the UI
            // thread.
            ThreadPool.QueueUserWorkItem(this.GetNotificationsAsync);
        }
        #endregion

        #region Properties

        /// <summary>
        /// New notification count
        /// </summary>
        public int NotificationUnreadCount
        {
            get { return _notificationUnreadCount; }
            // Setting the count also refreshes its display text and enables the mark-all button
            // only while the count is above zero.
            set
            {
                _notificationUnreadCount = value;
                OnPropertyChanged("NotificationUnreadCount");
                UpdateNotificationUnreadCountDisplay();
                MarkAllReadBtnEnabled = NotificationUnreadCount > 0;
            }
        }

        /// <summary>
        /// Current notification list
        /// </summary>
        public List<NotificationMessage> CurrentNotifications
        {
            get { return _currentNotifications; }
            set
            {
                _currentNotifications = value;
                OnPropertyChanged("CurrentNotifications");
            }
        }

        /// <summary>
        /// Add notifications into current notification list
        /// </summary>
        /// <param name="messages"></param>
        public void AddNotifications(IEnumerable<NotificationMessage> messages)
        {
            // Null or empty input is ignored and raises no change event. The count grows by the
            // unread messages added, e.g. three messages with one already read add 2.
            if (messages!=null && messages.Any())
            {
                if(_currentNotifications==null)
                {
                    _currentNotifications = new List<NotificationMessage>();
                }
                _currentNotifications.AddRange(messages);
                NotificationUnreadCount += messages.Count(message => !message.read);
                OnPropertyChanged("CurrentNotifications");
            }
        }

        /// <summary>
        /// Display string for notification unread count
        /// </summary>
        public string NotificationUnreadCountDisplay
        {
            get { return _notificationUnreadCountDisplay; }
            set
            {
                _notificationUnreadCountDisplay = value;
                OnPropertyChanged("NotificationUnreadCountDisplay");
            }
        }

        /// <summary>
        /// Mark all read button enabled
        /// </summary>
        public bool MarkAllReadBtnEnabled
        {
            get { return _markAllReadBtnEnabled; }
            set
            {
                _markAllReadBtnEnabled = value;
                OnPropertyChanged("MarkAllReadBtnEnabled");
            }
        }

        public NotificationTransaction NotificationTransaction { get; set; }

        #endregion

        #region Private methods

        private async void GetNotificationsAsync(Object stateInfo)
        {
            if (await IxritraIDUtil.IsSiteOnlineAsync())
            {
                NotificationTransaction = TransactionFactory.Instance.MakeNotificationTransaction();
                await NotificationTransaction.GetAllNotificationsAsync();
                // A non-empty error from the transaction takes precedence over any notifications
                // it returned.
                if (!string.IsNullOrEmpty(NotificationTransaction.CurrentError))
                {
                    View.ShowNotificationError(NotificationTransaction.CurrentError);
                }
                else
                {
                    // Appends to the existing list without raising a change event for it. The
                    // count is then assigned from this fetch alone, not added to.
                    _currentNotifications.AddRange(NotificationTransaction.CurrentNotifications);
                    NotificationUnreadCount = NotificationTransaction.CurrentNotifications.Where(notification => !notification.read).ToList().Count;
                    View.ShowNotifications();
                }
            }
            else
            {
                View.ShowNotificationError(_("We are unable to connect to online services."));
            }
        }

        private void UpdateNotificationUnreadCountDisplay()
        {
            // For example, 4 unread gives " (4)" with a leading space, and 0 gives an empty
            // string.
            var displayCount = NotificationUnreadCount > 0 ? string.Format(" ({0})", NotificationUnreadCount) : string.Empty;
            displayCount = displayCount ?? "";
            NotificationUnreadCountDisplay = displayCount;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Mark notification as read
        /// </summary>
        /// <param name="messageId"></param>
        /// <param name="isLocal"></param>
        public void MarkNotificationAsRead(string messageId, bool isLocal = false)
        {
            View.ShowDefaultState();
            // For local messages nothing is sent and only the view refreshes. Neither the
            // message's read flag nor the unread count changes here.
            if (!isLocal)
            {
                NotificationTransaction.MarkNotificationAsRead(messageId);
            }
            View.ShowNotifications();
        }

        /// <summary>
        /// Mark notification as unread
        /// </summary>
        /// <param name="messageId"></param>
        /// <param name="isLocal"></param>
        public void MarkNotificationAsUnread(string messageId, bool isLocal = false)
        {
            View.ShowDefaultState();
            if (!isLocal)
            {
                NotificationTransaction.MarkNotificationAsUnread(messageId);
            }
            View.ShowNotifications();
        }

        /// <summary>
        /// Delete notification
        /// </summary>
        /// <param name="messageId"></param>
        /// <param name="isLocal"></param>
        public void SetNotificationsAsDelete(string messageId, bool isLocal = false)
        {
            View.ShowDefaultState();
            // Local notifications are removed by the view itself; the others are deleted through
            // the transaction.
            if (isLocal)
            {
                View.DeleteLocalNotification(messageId);
            }
            else
            {
                NotificationTransaction.DeleteNotificationAsync(messageId);
            }
            View.ShowNotifications();
        }

        /// <summary>
        /// Mark All Notifications as read
        /// </summary>
        public void MarkAllNotificationsRead()
        {
            // Does nothing when nothing is unread. Otherwise it sends only the uuids of unread
            // messages, marks every message read locally and zeroes the count, which also disables
            // the button.
            if (NotificationUnreadCount > 0)
            {
                View.ShowDefaultState();
                NotificationTransaction.MarkAllNotificationsRead(CurrentNotifications.Where(x => !x.read).Select(n => n.uuid));
                CurrentNotifications.ForEach(n => n.read = true);
                NotificationUnreadCount = 0;
                View.ShowNotifications();
            }
        }

        /// <summary>
        /// is local notification
        /// </summary>
        /// <param name="topic"></param>
        /// <returns></returns>
        public bool IsLocal(string topic)
        {
            // The match against the two file-transfer topics ignores case. A null topic throws,
            // because Equals is called on it.
            return topic.Equals(CentralFileTransfer.PublishNotificationTopic, StringComparison.InvariantCultureIgnoreCase) ||
                   topic.Equals(CentralFileTransfer.DownloadNotificationTopic, StringComparison.InvariantCultureIgnoreCase);
        }

        #endregion

        /// <summary>
        /// Looks up the given text in the current language through Translate.
        /// </summary>
        private string _(string text)
        {
            return TranslateString(text, GetCurrentLanguage());
        }
    }
}
