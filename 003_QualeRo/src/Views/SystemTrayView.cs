using System;

namespace QualeRo.Views
{
    /*
     * Interface definition for the QualeRo application's system tray icon.
     */
    internal interface SystemTrayView
    {
        /**
         * \brief Show connected status.
         */
        void ShowConnectedState();

        /**
         * \brief Show disconnected status.
         */
        void ShowDisconnectedState();

        /**
         * \brief Show notification indicator in the system tray icon.
         *
         * \param[in] haveUnread Toggle indicator on or off.
         */
        void ShowNotificationIcon(bool haveUnread);

        /**
         * \brief Show a notification collection of displayable messages in system tray menu item.
         *
         * \param[in] message A message to indicate the notification.
         */
        void ShowNotification(Ixritra.Id.Client.API.NotificationMessage message);

        /**
        * \brief Show up to date status in system tray menu item.
        *
        * \param[in] product Product that is up to date.
        */
        void ShowSoftwareIsUpToDate(string product);

        /**
          * \brief Show subscription cache expiry warning in system tray menu item.
          *
          * \param[in] expiryDate Expiry date for subscription.
          */
        void ShowSubscriptionCacheExpiryWarning(DateTime expiryDate);

        /**
         * \brief Show look for a file to cache publish message in system tray menu item.
         */
        void ShowCachePathMessage();

        /**
         * \brief Show server connection status in system tray menu item.
         *
         * \param[in] isConnected Flag indicating whether the connection was successful.
         */
        void ShowCentralServerConnectionStatus(bool isConnected);

        /**
         * \brief Show Central file upload issue in system tray menu item.
         *
         * \param[in] error Error information.
         */
        void ShowCentralServerFileUploadError(string error);

        /**
         * \brief Show Evo file upload issue in system tray menu item.
         *
         * \param[in] error Error information.
         */
        void ShowEvoServerFileUploadError(string error);

        /**
         * \brief Show the balloon tip in the system tray icon.
         */
        void DisplayBalloonTip();

        /*
         * \brief Enable the release seats menu item.
         */
        void EnableReleaseSeatsMenuItem();

        /*
         * \brief Show application start check error message in system tray menu item.
         *
         * \param[in] text Text to show the user.
         */
        void ShowApplicationStartCheckError(string text);
    }
}
