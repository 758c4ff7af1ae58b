/*
 * Shows the running assembly's version and, when connected, starts update checking by creating an
 * UpdatePresenter with this window as its UpdateView. When not connected it shows a warning asking
 * the user to sign in. The UpdateView methods wrap their changes in Dispatcher.Invoke, so they can
 * be called from a non-UI thread. UpdateIsReady reveals the update button and stores the action
 * that button runs. Every visible string goes through _, which translates it into the current
 * language.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Navigation;
using QualeRo.Controls;
using QualeRo.Presenters;

namespace QualeRo.Views
{
    internal partial class AboutBox : Window, UpdateView
    {
        private UpdatePresenter presentUpdates;
        private Action updateAction;

        /// <summary>
        /// isConnected decides whether update checking starts or the sign-in warning appears.
        /// </summary>
        internal AboutBox(bool isConnected)
        {
            InitializeComponent();
            // Every update element starts hidden or empty, so only a later state can show it.
            statusIndicator.State = StatusIndicatorStates.Hidden;
            labelUpdateInfo.Content = "";
            updateMessageBox.Text = "";
            updateMessageBox.Visibility = Visibility.Hidden;
            updateButton.Visibility = Visibility.Hidden;
            labelVersionInfo.Content = string.Format(_("Version {0}"),
                AssemblyName.GetAssemblyName(Assembly.GetExecutingAssembly().Location).Version.ToString());
            DoUpdates(isConnected);
        }

        private void DoUpdates(bool isConnected)
        {
            if (isConnected)
            {
                // The window passes itself as the view, and the field keeps the presenter
                // referenced for the window's life.
                presentUpdates = new UpdatePresenter(this);
                dontHaveIxritraIdLabel.Visibility = Visibility.Hidden;
                learnMoreLabel.Visibility = Visibility.Hidden;
                return;
            }
            // Not connected: the status shows a warning and no presenter is created.
            labelUpdateInfo.Content = _("Sign in to check for updates");
            statusIndicator.State = StatusIndicatorStates.Warning;
        }

        public void Exit()
        {
            // Goes through the Dispatcher, so Exit can close the window from another thread.
            Dispatcher.Invoke(new Action(Close));
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Escape and Return both close the window.
            if (e.Key == Key.Escape || e.Key == Key.Return)
            {
                Close();
            }
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void hyperLink_MouseEnter(object sender, MouseEventArgs e)
        {
            ((Hyperlink)sender).TextDecorations = TextDecorations.Underline;
        }

        private void hyperLink_MouseLeave(object sender, MouseEventArgs e)
        {
            ((Hyperlink)sender).TextDecorations = null;
        }

        private void hyperLink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Opens the link's absolute URI in a separate process, marks the event handled so the
            // window does not navigate, then closes.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
            Close();
        }

        private void closeButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        public void ShowCheckingForUpdates()
        {
            Dispatcher.Invoke(new Action(() =>
            {
                labelUpdateInfo.Content = _("Checking for updates");
                updateMessageBox.Text = "";
                updateMessageBox.Visibility = Visibility.Hidden;
                statusIndicator.State = StatusIndicatorStates.InProgress;
            }));
        }

        public void ShowUpToDate()
        {
            Dispatcher.Invoke(new Action(() =>
            {
                labelUpdateInfo.Content = _("QualeRo is up to date");
                updateMessageBox.Text = "";
                updateMessageBox.Visibility = Visibility.Hidden;
                statusIndicator.State = StatusIndicatorStates.Checked;
            }));
        }

        public void ShowError(string error)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                labelUpdateInfo.Content = _("Error during checking for or downloading updates");
                // Only the error state fills and shows the message box; the other states clear and
                // hide it.
                updateMessageBox.Text = error;
                updateMessageBox.Visibility = Visibility.Visible;
                statusIndicator.State = StatusIndicatorStates.Error;
            }));
        }

        public void ShowDownloadingUpdate(int percentComplete)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                // The template is translated first, then formatted: 42 gives "Downloading
                // update...42%".
                labelUpdateInfo.Content = string.Format(_("Downloading update...{0}%"), percentComplete);
                updateMessageBox.Text = "";
                updateMessageBox.Visibility = Visibility.Hidden;
                statusIndicator.State = StatusIndicatorStates.InProgress;
            }));
        }

        public void UpdateIsReady(Version newVersion, Action updateAction)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                labelUpdateInfo.Content = string.Format(_("Update to version {0} available. Ixritra\r\nConnect will restart automatically after update\r\nis completed."), newVersion);
                updateMessageBox.Text = "";
                updateMessageBox.Visibility = Visibility.Hidden;
                statusIndicator.State = StatusIndicatorStates.Warning;
                updateButton.Visibility = Visibility.Visible;
                // The action is stored for updateButton_Click, which runs it when the button is
                // pressed.
                this.updateAction = updateAction;
            }));
        }

        private void updateButton_Click(object sender, RoutedEventArgs e)
        {
            // Before UpdateIsReady runs there is no action, so the button does nothing.
            if (updateAction != null)
            {
                updateAction();
            }
        }

        private string _n(string text)
        {
            return text;
        }

        private string _(string text)
        {
            // Looks up the current language on each call, so text set after a language change uses
            // the new language.
            return Translate.TranslateString(text, Translate.GetCurrentLanguage());
        }
    }
}
