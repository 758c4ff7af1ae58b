/*
 * Drives a borderless, always-on-top panel that reports the state of the application's own update
 * and lists other available software updates. The constructor blanks every status control, then
 * creates an UpdatePresenter with this window as its view. From then on, calls to the public Show
 * methods and QualeRoUpdateIsReady switch the panel between the checking, updating, downloading,
 * error, up-to-date and ready states. Each of those methods marshals its changes through
 * Dispatcher.Invoke, so it can be called from any thread, while CheckUpdates touches controls
 * directly. An update action handed over in the ready state is stored and runs when the update
 * button is clicked.
 */
using QualeRo.Presenters;
using QualeRo.Services;
using QualeRo.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Navigation;

namespace QualeRo.Views
{
    /// <summary>
    /// Interaction logic for SoftwareUpdatesWindow.xaml
    /// </summary>
    internal partial class SoftwareUpdatesWindow : Window, QualeRoUpdateView
    {
        private SystemTrayPresenter systemTrayPresenter;

        /// <summary>
        /// When true, losing focus closes the window (see Window_Deactivated).
        /// </summary>
        private bool _closeOnDeactivate;
        private UpdatePresenter presentUpdates;

        /// <summary>
        /// Set only by QualeRoUpdateIsReady and null until then, so the update button does nothing
        /// before an update is ready.
        /// </summary>
        private Action qualeRoUpdateAction;
        private Action softwareUpdateAction;

        internal SoftwareUpdatesWindow(bool isConnected, bool closeOnDeactivate, SystemTrayPresenter systemTrayPresenter)
        {
            InitializeComponent();
            _closeOnDeactivate = closeOnDeactivate;
            Closing += Form_Closing;
            this.systemTrayPresenter = systemTrayPresenter;

            // Starts with the whole status section blank so nothing shows until a state is
            // reported.
            qualeRoStatusIndicator.State = Controls.StatusIndicatorStates.Hidden;
            labelQualeRoUpdateInfo.Text = string.Empty; 
            qualeRoUpdateButton.Visibility = Visibility.Collapsed;
            qualeRoUpdateStatus.Visibility = Visibility.Collapsed;
            qualeRoUpdateStatusText.Visibility = Visibility.Collapsed;
            softwareUpdatesPanel.Visibility = Visibility.Collapsed;

            // The presenter is created before the window is shown, with this window passed in as
            // its QualeRoUpdateView.
            DoUpdates(isConnected);

            DwmDropShadow.DropShadowToWindow(this);
        }
        private void Form_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = false;
        }

        /// <summary>
        /// Runs after every layout pass, so the window is re-pinned to its corner whenever
        /// SizeToContent changes its height.
        /// </summary>
        private void Window_LayoutUpdated(object sender, EventArgs e)
        {
            SetWindowStartUpPosition();
        }
        /// <summary>
        /// Anchors the window 5 pixels inside the work-area corner beside the taskbar. WorkArea
        /// already excludes the taskbar, so with a 1920x1040 work area and a 400x200 window a
        /// bottom taskbar gives Left 1515 and Top 835. A right taskbar yields the same bottom-right
        /// corner.
        /// </summary>
        private void SetWindowStartUpPosition()
        {
            var ts = new TaskbarUtil();
            var border = 5;

            var desk = SystemParameters.WorkArea;

            if (ts.Position == TaskbarPosition.Bottom)
            {
                Left = desk.Right - this.ActualWidth - border;
                Top = desk.Bottom - this.ActualHeight - border;
            }
            else if (ts.Position == TaskbarPosition.Top)
            {
                Left = desk.Right - this.ActualWidth - border;
                Top = desk.Top + border;
            }
            else if (ts.Position == TaskbarPosition.Right)
            {
                Left = desk.Right - this.ActualWidth - border;
                Top = desk.Bottom - this.ActualHeight - border;
            }
            else if (ts.Position == TaskbarPosition.Left)
            {
                Left = desk.Left + border;
                Top = desk.Bottom -  this.ActualHeight - border;
            }
            else
            {
                this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
        }
        private void DoUpdates(bool isConnected)
        {
            presentUpdates = new UpdatePresenter(this, isConnected);
        }
        /// <summary>
        /// Close runs synchronously on the UI thread, so callers on other threads can end the
        /// window.
        /// </summary>
        public void Exit()
        {
            var exitAction = new Action(Close);
            
            Dispatcher.Invoke(exitAction);
        }
        /// <summary>
        /// Escape or Return closes the window, whereas the title-bar button only hides it.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape || e.Key == Key.Return)
            {
                Close();
            }
        }
        /// <summary>
        /// Hides rather than closes, so the window and its presenter stay alive.
        /// Window_Deactivated's visibility check then leaves it alone.
        /// </summary>
        private void closeButton_Click(object sender, RoutedEventArgs e)
        {
            Hide();
        }
        private void qualeRoUpdateButton_Click(object sender, RoutedEventArgs e)
        {
            qualeRoUpdateAction?.Invoke();
        }

        private void softwareUpdateButton_Click(object sender, RoutedEventArgs e)
        {
            softwareUpdateAction?.Invoke();
        }

        private void Background_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        #region Updates
        /// <summary>
        /// Every state method below sets the same label, button, progress bar, percent text and
        /// indicator, so whichever ran last fully decides what is shown. Dispatcher.Invoke blocks
        /// the caller until the change is applied.
        /// </summary>
        public void ShowQualeRoUpdating()
        {
            var updatingAction = new Action(
                () =>
                {
                    labelQualeRoUpdateInfo.Text = _("Garsavia Connector is updating.");
                    qualeRoUpdateButton.Visibility = Visibility.Collapsed;
                    qualeRoUpdateStatus.Visibility = Visibility.Collapsed;
                    qualeRoUpdateStatusText.Visibility = Visibility.Collapsed;
                    qualeRoStatusIndicator.State = Controls.StatusIndicatorStates.InProgress;
                }
            );

            Dispatcher.Invoke(updatingAction);
        }
        public void ShowQualeRoCheckingForUpdates()
        {
            var checkingForQualeRoAction = new Action(
                () =>
                {
                    labelQualeRoUpdateInfo.Text = _("Checking for Garsavia Connector update.");
                    qualeRoUpdateButton.Visibility = Visibility.Collapsed;
                    qualeRoUpdateStatus.Visibility = Visibility.Collapsed;
                    qualeRoUpdateStatusText.Visibility = Visibility.Collapsed;
                    qualeRoStatusIndicator.State = Controls.StatusIndicatorStates.InProgress;
                }
            );

            Dispatcher.Invoke(checkingForQualeRoAction);
        }
        public void ShowQualeRoUpToDate()
        {
            var upToDateAction = new Action(
                () =>
                {
                    // Passing an interpolated string to _f keeps it a FormattableString, so the
                    // translation is looked up on the format text with Constant.Version supplied
                    // separately as its argument.
                    labelQualeRoUpdateInfo.Text = _f($"Garsavia Connector is up to date (Ver {Constant.Version})");
                    qualeRoUpdateButton.Visibility = Visibility.Collapsed;
                    qualeRoUpdateStatus.Visibility = Visibility.Collapsed;
                    qualeRoUpdateStatusText.Visibility = Visibility.Collapsed;
                    qualeRoStatusIndicator.State = Controls.StatusIndicatorStates.Checked;
                }
            );

            Dispatcher.Invoke(upToDateAction);
        }

        public void ShowQualeRoUpdateError(string error)
        {
           var errorAction = new Action(
               () =>
               {
                   labelQualeRoUpdateInfo.Text = _("Error occurred downloading Garsavia Connector update.");
                   // The full error text can only be seen by hovering over the label.
                   labelQualeRoUpdateInfo.ToolTip = error;
                   qualeRoUpdateButton.Visibility = Visibility.Collapsed;
                   qualeRoUpdateStatus.Visibility = Visibility.Collapsed;
                   qualeRoUpdateStatusText.Visibility = Visibility.Collapsed;
                   qualeRoStatusIndicator.State = Controls.StatusIndicatorStates.Error;
               }
           );

            Dispatcher.Invoke(errorAction);
        }
        public void ShowQualeRoDownloadingUpdate( int percentComplete)
        {
            var downloadingAction = new Action(
                () =>
                {
                    labelQualeRoUpdateInfo.Text = _("Downloading Garsavia Connector.");
                    qualeRoUpdateButton.Visibility = Visibility.Collapsed;
                    qualeRoUpdateStatus.Visibility = Visibility.Visible;
                    qualeRoUpdateStatusText.Visibility = Visibility.Visible;
                    qualeRoStatusIndicator.State = Controls.StatusIndicatorStates.Info;
                    // The bar runs from 0 to 100, and the percent text beside it is bound to its
                    // Value, so 42 shows as 42%. WPF coerces values outside that range to the
                    // nearest limit.
                    qualeRoUpdateStatus.Value = percentComplete;
                }
            );

            Dispatcher.Invoke(downloadingAction);
        }

        public void QualeRoUpdateIsReady(Action updateAction)
        {
            Action readyAction = new Action(
                () =>
                {
                    labelQualeRoUpdateInfo.Text = string.Format(
                        _("A new version of Garsavia Connector update is available."));
                    qualeRoStatusIndicator.State = Controls.StatusIndicatorStates.Info;
                    qualeRoUpdateButton.Visibility = Visibility.Visible;
                    qualeRoUpdateStatus.Visibility = Visibility.Collapsed;
                    qualeRoUpdateStatusText.Visibility = Visibility.Collapsed;
                    // Assigned inside the dispatched action so it is written on the UI thread, the
                    // same thread that reads it in qualeRoUpdateButton_Click.
                    qualeRoUpdateAction = updateAction;
                }
            );

            Dispatcher.Invoke(readyAction);
        }

        /// <summary>
        /// Not dispatched, unlike the other view methods, so it must be called on the UI thread. An
        /// empty list collapses the panel, and each item renders as a link through the template's
        /// Name and Url bindings.
        /// </summary>
        public void CheckUpdates(List<UpdateViewModel> updates)
        {
            softwareUpdatesPanel.Visibility = updates.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
            softwareUpdatesPanel.ItemsSource = updates;
        }

        #endregion Updates
        /// <summary>
        /// Closes the window on loss of focus only when it is visible and closeOnDeactivate was
        /// set. Any exception from Close, such as one thrown while the window is already closing,
        /// is swallowed.
        /// </summary>
        private void Window_Deactivated(object sender, EventArgs e)
        {
            try
            {
                if (_closeOnDeactivate)
                {
                    if (Visibility == Visibility.Visible)
                    {
                        Close();
                    }
                }
            }
            catch
            {
            }
        }
        private string _n(string text)
        {
            return text;
        }
        private string _(string text)
        {
            return Translate.TranslateString(text, Translate.GetCurrentLanguage());
        }

        public string _f(FormattableString text)
        {
            return Translate.TranslateFormattableString(text, Translate.GetCurrentLanguage());
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            LocalServiceHandler.Navigate(e.Uri.AbsoluteUri);
            // Marking the event handled stops the Hyperlink's default navigation, so the address
            // is opened only through LocalServiceHandler.
            e.Handled = true;
        }
    }
}
