/*
 * Drives a borderless tray popup through its panels: "checking" first, then messages, "no
 * messages" or sign-in, depending on connection state and presenter callbacks. The constructor
 * builds a NotificationPresenter only when connected, makes it the DataContext and feeds it the
 * tray presenter's locally held notifications and progress bars. The presenter reports back
 * through the NotificationView methods (ShowNotifications, ShowNotificationError, Exit), each of
 * which marshals onto the UI thread. After every layout pass the window re-anchors itself beside
 * the taskbar. Hyperlinks and keys either sign in, open the messages page, hide the window or
 * close it.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Ixritra.Id.Client.API;
using QualeRo.Presenters;
using QualeRo.Utils;
using QualeRo.Controls;


namespace QualeRo.Views
{
    /// <summary>
    ///     Interaction logic for NotificationWindow.xaml
    /// </summary>
    internal partial class NotificationWindow : Window, NotificationView
    {
        enum GrowDirection { Up = 0, Down = 1 };

        /// <summary>
        /// Set once in the constructor and used for sign-in, local notifications, progress bars and
        /// deletion.
        /// </summary>
        SystemTrayPresenter systemTrayPresenter;

        /// <summary>
        /// Assigned only when connected, and then also held as the DataContext; it stays null when
        /// offline.
        /// </summary>
        NotificationPresenter presentNotifications;

        /// <summary>
        /// Order matters: the named panels must exist before GetNotifications toggles them, and
        /// GetNotifications must create presentNotifications before GetLocalNotifications adds to
        /// it.
        /// </summary>
        internal NotificationWindow(bool isConnected, SystemTrayPresenter systemTrayPresenter)
        {
            InitializeComponent();

            Closing += Form_Closing;

            this.systemTrayPresenter = systemTrayPresenter;

            GetNotifications(isConnected);

            GetLocalNotifications(isConnected);

            DwmDropShadow.DropShadowToWindow(this);
        }

        /// <summary>
        /// Always lets the close proceed, so Close() calls actually dispose the window.
        /// </summary>
        void Form_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = false;
        }

        /// <summary>
        /// Set the windows position based on the taskbar. The window is aligned with the right, and above the taskbar.
        /// </summary>
        void SetWindowStartUpPosition()
        {
            TaskbarUtil taskbar = new TaskbarUtil();
            int padding = 5;
            // WorkArea excludes the taskbar, so offsets from its edges keep the popup clear of it;
            // e.g. a bottom taskbar with work area right 1920, bottom 1040 and a 300x200 window
            // gives Left 1615 and Top 835.
            System.Windows.Rect screen = System.Windows.SystemParameters.WorkArea;

            if (taskbar.Position == TaskbarPosition.Bottom)
            {
                Left = screen.Right - ActualWidth - padding;
                Top = screen.Bottom - ActualHeight - padding;
            }
            else if (taskbar.Position == TaskbarPosition.Top)
            {
                Left = screen.Right - ActualWidth - padding;
                Top = screen.Top + padding;
            }
            else if (taskbar.Position == TaskbarPosition.Right)
            {
                Left = screen.Right - ActualWidth - padding;
                Top = screen.Bottom - ActualHeight - padding;
            }
            else if (taskbar.Position == TaskbarPosition.Left)
            {
                Left = screen.Left + padding;
                Top = screen.Bottom - ActualHeight - padding;
            }
            else
            {
                // Used only when the taskbar position matches none of the four edges.
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
        }

        /// <summary>
        /// Offline, no presenter is created and only the sign-in panel remains visible.
        /// </summary>
        void GetNotifications(bool isConnected)
        {
            if (isConnected)
            {
                presentNotifications = new NotificationPresenter(this);
                DataContext = presentNotifications;
            }
            else
            {
                CheckingPanel.Visibility = Visibility.Collapsed;
                NoMessagesPanel.Visibility = Visibility.Collapsed;
                ViewAll.Visibility = Visibility.Collapsed;
                Messages.Visibility = Visibility.Collapsed;
                SignInPanel.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Retrieve any local notifications held by the system tray presenter.
        /// </summary>
        void GetLocalNotifications(bool isConnected)
        {
            if(isConnected)
            {
                // Local notifications are merged into the presenter's list; a null or empty result
                // adds nothing.
                var notifications = systemTrayPresenter.GetLocalNotifications();
                if (notifications != null && notifications.Any())
                {
                    presentNotifications.AddNotifications(notifications);
                }

                // Progress bars go into FileTransferPanel, which sits above the message panels and
                // is not toggled by the state methods.
                SystemTrayPresenterProgressExtensions.AddProgressBarsToPanel(systemTrayPresenter, FileTransferPanel);
            }
        }

        /// <summary>
        /// Delegates the removal of the notification to the system tray presenter
        /// </summary>
        /// <param name="uuid">the notification uuid</param>
        public void DeleteLocalNotification(string uuid)
        {
            systemTrayPresenter.DeleteLocalNotification(uuid);
        }

        /// <summary>
        /// Exits the window
        /// </summary>
        public void Exit()
        {
            // Dispatcher.Invoke runs the close synchronously on the UI thread, so the presenter
            // may call this from a background thread.
            var work = new Action(() => Close());
            Dispatcher.Invoke(work);
        }

        /// <summary>
        /// Both Escape and Return dismiss the popup.
        /// </summary>
        void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Escape ||
                e.Key == System.Windows.Input.Key.Return)
            {
                Close();
            }
        }

        private void hyperLink_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ((Hyperlink)sender).TextDecorations = TextDecorations.Underline;
        }

        private void hyperLink_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ((Hyperlink)sender).TextDecorations = null;
        }

        private async void hyperLink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            // _n returns its argument unchanged, so this is a case-insensitive match against the
            // literal NavigateUri values set in the XAML.
            if (e.Uri.OriginalString.Equals(_n("signin"), StringComparison.InvariantCultureIgnoreCase))
            {
                // The window stays open while sign-in runs.
                await systemTrayPresenter.SignInAsync(ClientApplicationType.Unknown);
            }
            //This handles when you click on View Messages URI
            else if (e.Uri.OriginalString.Equals(_n("viewmessages"), StringComparison.InvariantCultureIgnoreCase))
            {
                // Opens the notifications page under the base URL from XIDClientFactory, then
                // marks the event handled and closes the popup.
                OpenUri.Navigate($"{Services.XIDClientFactory.MyGarsaviaUrl}notifications");
                e.Handled = true;
                Close();
            }
        }

        private void closeButton_Click(object sender, RoutedEventArgs e)
        {
            // Hides rather than closes, so the window instance survives, unlike the Escape,
            // deactivation and navigation paths.
            Hide();
        }

        void Background_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Lets the user drag the borderless window by its background.
            DragMove();
        }

        void Window_LayoutUpdated(object sender, EventArgs e)
        {
            // LayoutUpdated fires after every layout pass, so the window re-anchors whenever
            // SizeToContent resizes it, for example after messages or progress bars are added.
            SetWindowStartUpPosition();
        }

        private void MarkAllAsRead_click(object sender, RoutedEventArgs e)
        {
            (DataContext as NotificationPresenter).MarkAllNotificationsRead();
            // Stops the click from bubbling to the window's background handler.
            e.Handled = true;
        }

        /// <summary>
        /// Show the default State of the window while no notifications are being shown.
        /// </summary>
        public void ShowDefaultState()
        {
            CheckingPanel.Visibility = Visibility.Collapsed;
            NoMessagesPanel.Visibility = Visibility.Visible;
            SignInPanel.Visibility = Visibility.Collapsed;
            Messages.Visibility = Visibility.Collapsed;
            ViewAll.Visibility = Visibility.Visible;

            //Clear up the messages
            Messages.Children.Clear();
        }

        /// <summary>
        /// Falls back to the "no messages" state on the UI thread.
        /// </summary>
        public void ShowNotificationError(string error)
        {
            var work = new Action(() => ShowDefaultState());
            Dispatcher.Invoke(work);
        }

        /// <summary>
        /// Handles when there are notifications in the notification presenter.
        /// </summary>
        public void ShowNotifications()
        {
            // Marshalled like Exit, because presenter callbacks may arrive off the UI thread.
            var work = new Action(() => AddNotifications());
            Dispatcher.Invoke(work);
        }

        void AddNotifications()
        {
            // An empty list switches to the "no messages" state instead of showing an empty
            // messages panel.
            if(!presentNotifications.CurrentNotifications.Any())
            {
                ShowDefaultState();
                return;
            }

            int count = 0;
            // At most three controls are built: five notifications give max 3, and two give max 2,
            // so the loop returns after the last one.
            int max = Math.Min(3, presentNotifications.CurrentNotifications.Count);
            SetupWindowForNotifications(max);

            foreach (NotificationMessage n in presentNotifications.CurrentNotifications)
            {
                CreateControl(n);

                count++;

                //Cap displayed messages at 3 for now. 
                if(count == max)
                {
                    return;
                }
            }
        }

        void SetupWindowForNotifications(int count=1)
        {
            CheckingPanel.Visibility = Visibility.Collapsed;
            NoMessagesPanel.Visibility = Visibility.Collapsed;
            SignInPanel.Visibility = Visibility.Collapsed;
            Messages.Visibility = Visibility.Visible;
            ViewAll.Visibility = Visibility.Visible;
        }
        
        void CreateControl(NotificationMessage n)
        {
            // Each control receives the presenter so it can act on its own message.
            var panelControl = new NotificationControl(n, DataContext as NotificationPresenter);

            //Add the notification control to the list of messages.
            Messages.Children.Add(panelControl);
        }
        
        private void Window_Deactivated(object sender, EventArgs e)
        {
            try
            {
                // Clicking elsewhere closes a visible popup; a window already hidden by the X
                // button is not closed by losing focus.
                if (Visibility == System.Windows.Visibility.Visible)
                {
                    Close();
                }
            }
            catch { }
        }

        /// <summary>
        /// Marks strings that are compared as literals and never translated.
        /// </summary>
        static string _n(string text)
        {
            return text;    
        }

        string _(string text)
        {
            // Looks up the text in the current UI language.
            return Translate.TranslateString(text, Translate.GetCurrentLanguage());
        }
    }
}
