/*
 * Contract for a notifications window. Callers either pass an error string or ask it to show the
 * list, and no list data is passed in.
 */
namespace QualeRo.Views
{
    interface NotificationView
    {
        /*
         * \brief Show notification error message.
         *
         * \param[in] error Error text for the notification.
         */
        void ShowNotificationError(string error);

        /*
         * \brief Show a list of notifications in the window.
         */
        void ShowNotifications();

    }
}
