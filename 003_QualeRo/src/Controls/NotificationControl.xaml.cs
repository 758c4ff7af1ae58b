/*
 * Shows one notification in the notification window: title, message, an optional link, when it
 * was sent, and actions to mark it read or unread and to delete it. The control's own
 * NotificationControlPresenter is its DataContext. Actions go through the window's
 * NotificationPresenter, which redraws the list from its CurrentNotifications, so the message's
 * read flag, the unread count and the list are brought up to date before it is called. Opening
 * the link also marks the notification read.
 */
using Ixritra.Id.Client.API;
using QualeRo.Presenters;
using QualeRo.Utils;
using System.Windows;
using System.Windows.Controls;

namespace QualeRo.Controls
{
    /// <summary>
    /// Interaction logic for NotificationControl.xaml
    /// </summary>
    internal partial class NotificationControl : UserControl
    {
        private readonly NotificationControlPresenter presenter;
        private readonly NotificationPresenter notificationPresenter;

        internal NotificationControl(NotificationMessage message, NotificationPresenter notificationPresenter)
        {
            InitializeComponent();

            this.notificationPresenter = notificationPresenter;
            presenter = new NotificationControlPresenter(this, message);
            DataContext = presenter;

            var link = message.content?.link;
            if (string.IsNullOrEmpty(link?.url))
            {
                linkText.Visibility = Visibility.Collapsed;
            }
            else
            {
                linkLabel.Text = string.IsNullOrEmpty(link.label) ? link.url : link.label;
            }
            UpdateReadToggle();
        }

        /// <summary>
        /// Transfer notifications made on this machine carry the Central transfer topics.
        /// </summary>
        private bool IsLocal
        {
            get
            {
                var topic = presenter.NotificationMessage.topic;
                return topic != null && notificationPresenter.IsLocal(topic);
            }
        }

        private void UpdateReadToggle()
        {
            readToggleLabel.Text = presenter.IsMarkAsRead ? _("Mark as unread") : _("Mark as read");
        }

        private void SetRead(bool read)
        {
            var message = presenter.NotificationMessage;
            if (presenter.IsMarkAsRead == read)
            {
                return;
            }
            message.read = read;
            presenter.IsMarkAsRead = read;
            notificationPresenter.NotificationUnreadCount += read ? -1 : 1;
            UpdateReadToggle();
            if (read)
            {
                notificationPresenter.MarkNotificationAsRead(presenter.NotificationId, IsLocal);
            }
            else
            {
                notificationPresenter.MarkNotificationAsUnread(presenter.NotificationId, IsLocal);
            }
        }

        private void readToggle_Click(object sender, RoutedEventArgs e)
        {
            SetRead(!presenter.IsMarkAsRead);
            e.Handled = true;
        }

        private void notificationLink_Click(object sender, RoutedEventArgs e)
        {
            OpenUri.Navigate(presenter.NotificationMessage.content.link.url);
            SetRead(true);
            e.Handled = true;
        }

        private void deleteButton_Click(object sender, RoutedEventArgs e)
        {
            var message = presenter.NotificationMessage;
            if (!presenter.IsMarkAsRead)
            {
                notificationPresenter.NotificationUnreadCount -= 1;
            }
            notificationPresenter.CurrentNotifications.Remove(message);
            notificationPresenter.SetNotificationsAsDelete(presenter.NotificationId, IsLocal);
            e.Handled = true;
        }

        private static string _(string text)
        {
            return Translate.TranslateString(text, Translate.GetCurrentLanguage());
        }
    }
}
