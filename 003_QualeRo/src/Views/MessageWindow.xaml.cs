using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace QualeRo.Views
{
    /// <summary>
    /// This window displays messages styled buttons, That gives feedback to the running application
    /// and request answers/decisions from the current user.
    /// </summary>
    sealed partial class MessageWindow : Window
    {
        /// <summary>
        /// The dialog that receives the answer. While this is null, results are dropped.
        /// </summary>
        private DialogWindow _messageClosedEvent;
        /// <summary>
        /// Chosen in the constructor; the click handlers use it to map each button to a result.
        /// </summary>
        private DialogWindow.DialogButtons _messageType;

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageWindow"/> class.
        /// </summary>
        /// <param name="valueMessage">The value message.</param>
        /// <param name="valueDescription">The value description.</param>
        /// <param name="type">The type.</param>
        internal MessageWindow(string valueMessage, string valueDescription, DialogWindow.DialogButtons type)
        {
            InitializeComponent();

            this.messageLabel.Content = valueMessage;
            this.messageTextBlock.Text = valueDescription;
            this._messageType = type;

            // Style for secondary buttons. FindResource throws if the key is missing, and the
            // value is null if the resource is not a Style.
            var symbolButton = this.FindResource("OutlineSymbolButton") as Style;

            // The first button is shown only for YesNoCancel. The last button always holds the
            // cancel, no or single OK choice. Values not listed leave the buttons as the XAML
            // defines them.
            switch (type)
            {
                case DialogWindow.DialogButtons.Ok:
                    {
                        firstButton.Visibility = Visibility.Hidden;
                        secondButton.Visibility = Visibility.Hidden;
                        thirdButton.Visibility = Visibility.Visible;
                        thirdButton.IsDefault = true;
                        thirdButton.Content = Localizer.bcb().bcb(LocalizedResources.LocalizedText07());
                    }
                    break;

                case DialogWindow.DialogButtons.OKCancel:
                    {
                        firstButton.Visibility = Visibility.Hidden;
                        secondButton.Visibility = Visibility.Visible;
                        secondButton.IsDefault = true;
                        secondButton.Content = Localizer.bcb().bcb(LocalizedResources.LocalizedText07());
                        
                        thirdButton.Visibility = Visibility.Visible;
                        thirdButton.Style = symbolButton;
                        thirdButton.Content = Localizer.bcb().bcb(LocalizedResources.LocalizedText03());
                    }
                    break;

                case DialogWindow.DialogButtons.YesNo:
                    {
                        firstButton.Visibility = Visibility.Hidden;
                        secondButton.Visibility = Visibility.Visible;
                        secondButton.IsDefault = true;
                        secondButton.Content = Localizer.bcb().bcb(LocalizedResources.LocalizedText12());
                        
                        thirdButton.Visibility = Visibility.Visible;
                        thirdButton.Style = symbolButton;
                        thirdButton.Content = Localizer.bcb().bcb(LocalizedResources.LocalizedText06());
                    }
                    break;

                case DialogWindow.DialogButtons.YesNoCancel:
                    {
                        firstButton.Visibility = Visibility.Visible;
                        firstButton.IsDefault = true;
                        firstButton.Content = Localizer.bcb().bcb(LocalizedResources.LocalizedText12());
                        
                        secondButton.Visibility = Visibility.Visible;
                        secondButton.Style = symbolButton;
                        secondButton.Content = Localizer.bcb().bcb(LocalizedResources.LocalizedText06());
                        
                        thirdButton.Visibility = Visibility.Visible;
                        thirdButton.Style = symbolButton;
                        thirdButton.Content = Localizer.bcb().bcb(LocalizedResources.LocalizedText03());
                    }
                    break;

                case DialogWindow.DialogButtons.SignOutCancel:
                    {
                        firstButton.Visibility = Visibility.Hidden;
                        secondButton.Visibility = Visibility.Visible;
                        secondButton.IsDefault = true;
                        secondButton.Content = Localizer.bcb().bcb(LocalizedResources.LocalizedText09());
                        
                        thirdButton.Visibility = Visibility.Visible;
                        thirdButton.Style = symbolButton;
                        thirdButton.Content = Localizer.bcb().bcb(LocalizedResources.LocalizedText03());
                    }
                    break;
            }

            // Positions the window once all content is set, so its final size is known.
            WindowPositioner.bdh(this);
        }

        /// <summary>
        /// Retrieves the dialog that receives the result.
        /// </summary>
        /// <returns></returns>
        internal DialogWindow GetResponseHandler()
        {
            // Returns null until SetResponseHandler has been called.
            return this._messageClosedEvent;
        }

        /// <summary>
        /// Sets the dialog that receives the result and marks it as canceled.
        /// </summary>
        /// <param name="result"> The dialog that receives the result. </param>
        internal void SetResponseHandler(DialogWindow result)
        {
            this._messageClosedEvent = result;
            // Sets Cancel as the default right away, so closing by Escape or the close button
            // reports Cancel to the handler.
            this.OnMessageClosed(DialogWindow.MessageResult.Cancel);
        }

        /// <summary>
        /// Passes the result to the current dialog.
        /// </summary>
        /// <param name="resultType">Type of the result.</param>
        private void OnMessageClosed(DialogWindow.MessageResult resultType)
        {
            // Without a handler, button results are ignored and the window simply closes.
            if (null != this._messageClosedEvent)
                this._messageClosedEvent.CurrentState = resultType;
        }

        /// <summary>
        /// Handles the Event OnMainWindowKeyDown to enable esc to close this window.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.KeyEventArgs"/> instance containing the event data.</param>
        private void OnWindowKeyDown(object sender, KeyEventArgs e)
        {
            // Closes without setting a result, so the handler keeps its Cancel default.
            if (e.Key == Key.Escape) Close();
        }

        /// <summary>
        /// Handles Click button event to close this window.
        /// </summary>
        /// <param name="sender">The control where the event occur.</param>
        /// <param name="e">The event arguments.</param>
        private void OnFirstButtonClick(object sender, RoutedEventArgs e)
        {
            // Only YesNoCancel shows this button; for any other type it just closes, leaving the
            // previous result.
            switch (this._messageType)
            {				
				case DialogWindow.DialogButtons.YesNoCancel:
                    this.OnMessageClosed(DialogWindow.MessageResult.Yes);
                    break;
            }
            this.Close();
        }

        /// <summary>
        /// Handles Click button event to close this window.
        /// </summary>
        /// <param name="sender">The control where the event occur.</param>
        /// <param name="e">The event arguments.</param>
        private void OnSecondButtonClick(object sender, RoutedEventArgs e)
        {
            // Maps to the affirmative choice for each type: OK, Yes, No (in YesNoCancel the middle
            // button is No), or sign-out.
            switch (this._messageType)
            {
			    case DialogWindow.DialogButtons.OKCancel:
                    this.OnMessageClosed(DialogWindow.MessageResult.OK);
                    break;
                
                case DialogWindow.DialogButtons.YesNo:
                    this.OnMessageClosed(DialogWindow.MessageResult.Yes);
                    break;
                
                case DialogWindow.DialogButtons.YesNoCancel:
                    this.OnMessageClosed(DialogWindow.MessageResult.No);
                    break;
                
                case DialogWindow.DialogButtons.SignOutCancel:
                    this.OnMessageClosed(DialogWindow.MessageResult.YesSignOut);
                    break;
            }
            this.Close();
        }

        /// <summary>
        /// Handles Click button event to close this window.
        /// </summary>
        /// <param name="sender">The control where the event occur.</param>
        /// <param name="e">The event arguments.</param>
        private void OnThirdButtonClick(object sender, RoutedEventArgs e)
        {
            // Maps to Cancel, No, or OK when that is the only button.
            switch (this._messageType)
            {
                case DialogWindow.DialogButtons.Ok:
                    this.OnMessageClosed(DialogWindow.MessageResult.OK);
                    break;
				
                case DialogWindow.DialogButtons.OKCancel:
                    this.OnMessageClosed(DialogWindow.MessageResult.Cancel);
                    break;
                
                case DialogWindow.DialogButtons.YesNo:
                    this.OnMessageClosed(DialogWindow.MessageResult.No);
                    break;

                case DialogWindow.DialogButtons.YesNoCancel:
                    this.OnMessageClosed(DialogWindow.MessageResult.Cancel);
                    break;
                
                case DialogWindow.DialogButtons.SignOutCancel:
                    this.OnMessageClosed(DialogWindow.MessageResult.Cancel);
                    break;
            }
            this.Close();
        }

        /// <summary>
        /// Handles Click button event to close this window.
        /// </summary>
        /// <param name="sender">The control where the event occur.</param>
        /// <param name="e">The event arguments.</param>
        private void OnCloseClick(object sender, RoutedEventArgs e)
        {
			// The top close button sets no result, so the handler keeps Cancel.
			Close();
        }

        /// <summary>
        /// Called when the left button in the mouse is pressed.
        /// Handles the Event OnMouseLeftButtonDown to enable window dragging.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        private void OnWindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove requires the left button to still be down; calling it otherwise raises an
            // InvalidOperationException.
            if (e.ButtonState != MouseButtonState.Pressed)
                return;

            // Allow to drag the window around
            this.DragMove();
        }
	}
}
