/*
 * Runs offline sign-in as two screens over an OfflineSignInPresenter. The prompt's Continue button
 * asks the presenter to send the email. Then a paste screen pushes the reply text to the presenter
 * on every change, and its OK button awaits the presenter's asynchronous processing. The presenter
 * drives the window back through set-only properties that enable controls and show or fill the
 * error message.
 */
using QualeRo.Presenters;
using QualeRo.Utils;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace QualeRo.Views
{
    /// <summary>
    /// Interaction logic for OfflineSignInWindow.xaml
    /// </summary>
    internal partial class OfflineSignInWindow : Window, OfflineSignInView
    {
        private OfflineSignInPresenter presenter;
        internal OfflineSignInWindow()
        {
            InitializeComponent();

            DwmDropShadow.DropShadowToWindow(this);
        }

        private void ShowEmailPasteScreen()
        {
            // Both screens share one grid cell, so collapsing the prompt leaves only the paste
            // screen visible. Focus moves to the text box so the reply can be pasted straight
            // away.
            Prompt.Visibility = Visibility.Collapsed;
            EmailPaste.Visibility = Visibility.Visible;

            emailContent.Focus();
        }

        internal OfflineSignInPresenter Presenter
        {
            get { return presenter; }
            set 
            {
                // Pushes whatever text is already in the box, which is empty on first assignment.
                presenter = value; 
                UpdatePresenter();
            }
        }

        public bool EmailContentEnabled
        {
            set { EnableControl(emailContent, value); }
        }

        public bool OKEnabled
        {
            set { EnableControl(okButton, value); }
        }

        public bool ContinueEnabled
        {
            set { EnableControl(continueButton, value); }
        }

        public bool Processing
        {
            set { SetProgress(value); }
        }

        /// <summary>
        /// Dispatched through errorMessage's dispatcher so it can be set from a background thread.
        /// Invoke waits until the change is applied.
        /// </summary>
        public bool ErrorMessageVisibility
        {
            set
            {
                var action = new Action(
                    () => { errorMessage.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
                );
                errorMessage.Dispatcher.Invoke(action);
            }
        }
        /// <summary>
        /// Sets only the text; visibility is controlled separately through ErrorMessageVisibility.
        /// </summary>
        public string ErrorMessage
        {
            set
            {
                var action = new Action(
                    () => { errorMessage.Text = value; }
                );
                errorMessage.Dispatcher.Invoke(action);
            }
        }
        public void Exit()
        {
            var exitAction = new Action(Close);

            Dispatcher.Invoke(exitAction);
        }

        private void EnableControl(Control control, bool enabled)
        {
            control.EnableWithInvoke(enabled);
        }

        private void SetProgress(bool progressIsOn)
        {
        }

        /// <summary>
        /// Every keystroke or paste sends the whole text, and changes made before a presenter is
        /// assigned are ignored.
        /// </summary>
        private void emailContent_TextChanged(object sender, TextChangedEventArgs e)
        {
            UpdatePresenter();
        }

        private void UpdatePresenter()
        {
            if (presenter != null)
            {
                presenter.EmailContent = emailContent.Text;
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
            }
        }
        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        private void closeButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        private void continueButton_Click(object sender, RoutedEventArgs e)
        {
            // The email is sent before the paste screen appears.
            Presenter.SendEmail();

            ShowEmailPasteScreen();
        }

        /// <summary>
        /// Awaiting keeps the UI thread responsive while the pasted reply is processed.
        /// </summary>
        private async void okButton_Click(object sender, RoutedEventArgs e)
        {
            await Presenter.ProcessEmailAsync();
        }

        private void Background_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
    }
}
