/*
 * Presenter for one notification control. At construction it copies the message's uuid and read
 * flag into its own properties. Every setter raises PropertyChanged so the bound control
 * refreshes. After construction the three values change independently: setting NotificationMessage
 * does not update NotificationId or IsMarkAsRead.
 */
using Ixritra.Id.Client.API;

using QualeRo.Controls;

namespace QualeRo.Presenters
{
   internal class NotificationControlPresenter : PresenterBase<NotificationControl>
    {
        private NotificationMessage notificationMessage;
        private string notificationId;
        private bool isMarkAsRead;

        internal NotificationControlPresenter(NotificationControl view, NotificationMessage message) : base(view)
        {
            // The message must be non-null, since uuid and read are read from it directly.
            notificationMessage = message;
            notificationId      = message.uuid;
            isMarkAsRead        = message.read;
        }

        public NotificationMessage NotificationMessage
        {
            get => notificationMessage;
            set
            {
                notificationMessage = value;
                OnPropertyChanged("NotificationMessage");
            }
        }

        public string NotificationId
        {
            get => notificationId;
            set
            {
                notificationId = value;
                OnPropertyChanged("NotificationId");
            }
        }

        public bool IsMarkAsRead
        {
            get => isMarkAsRead;
            set
            {
                isMarkAsRead = value;
                OnPropertyChanged("IsMarkAsRead");
            }
        }

        /// <summary> For single text translation </summary>
        private string _(string text) => Translate.TranslateString(text, Translate.GetCurrentLanguage());
    }
}
