using QualeRo.Presenters;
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
        /// The presenter that receives the answer. While this is null, results are dropped.
        /// </summary>
        private MessagePresenter _messageClosedEvent;
        /// <summary>
        /// Chosen in the constructor; the click handlers use it to map each button to a result.
        /// </summary>
        private MessagePresenter.Buttons _messageType;

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageWindow"/> class.
        /// </summary>
        /// <param name="valueMessage">The value message.</param>
        /// <param name="valueDescription">The value description.</param>
        /// <param name="type">The type.</param>
        internal MessageWindow(string valueMessage, string valueDescription, MessagePresenter.Buttons type)
        {
            InitializeComponent();

            this.Title = valueMessage;
            this.messageLabel.Content = valueMessage;
            this.messageTextBlock.Text = valueDescription;
            this._messageType = type;

            // Style for secondary buttons. While no such resource is defined, the value is null
            // and the buttons keep the default style.
            var symbolButton = this.TryFindResource("OutlineSymbolButton") as Style;

            // The first button is shown only for YesNoCancel. The last button always holds the
            // cancel, no or single OK choice. Values not listed leave the buttons as the XAML
            // defines them.
            switch (type)
            {
                case MessagePresenter.Buttons.OK:
                    {
                        firstButton.Visibility = Visibility.Hidden;
                        secondButton.Visibility = Visibility.Hidden;
                        thirdButton.Visibility = Visibility.Visible;
                        thirdButton.IsDefault = true;
                        thirdButton.Content = _(Properties.Resources.ButtonOK);
                    }
                    break;

                case MessagePresenter.Buttons.OKCancel:
                    {
                        firstButton.Visibility = Visibility.Hidden;
                        secondButton.Visibility = Visibility.Visible;
                        secondButton.IsDefault = true;
                        secondButton.Content = _(Properties.Resources.ButtonOK);
                        
                        thirdButton.Visibility = Visibility.Visible;
                        thirdButton.Style = symbolButton;
                        thirdButton.Content = _(Properties.Resources.ButtonCancel);
                    }
                    break;

                case MessagePresenter.Buttons.YesNo:
                    {
                        firstButton.Visibility = Visibility.Hidden;
                        secondButton.Visibility = Visibility.Visible;
                        secondButton.IsDefault = true;
                        secondButton.Content = _(Properties.Resources.ButtonYes);
                        
                        thirdButton.Visibility = Visibility.Visible;
                        thirdButton.Style = symbolButton;
                        thirdButton.Content = _(Properties.Resources.ButtonNo);
                    }
                    break;

                case MessagePresenter.Buttons.YesNoCancel:
                    {
                        firstButton.Visibility = Visibility.Visible;
                        firstButton.IsDefault = true;
                        firstButton.Content = _(Properties.Resources.ButtonYes);
                        
                        secondButton.Visibility = Visibility.Visible;
                        secondButton.Style = symbolButton;
                        secondButton.Content = _(Properties.Resources.ButtonNo);
                        
                        thirdButton.Visibility = Visibility.Visible;
                        thirdButton.Style = symbolButton;
                        thirdButton.Content = _(Properties.Resources.ButtonCancel);
                    }
                    break;

                case MessagePresenter.Buttons.SignOutCancel:
                    {
                        firstButton.Visibility = Visibility.Hidden;
                        secondButton.Visibility = Visibility.Visible;
                        secondButton.IsDefault = true;
                        secondButton.Content = _(Properties.Resources.ButtonSignOut);
                        
                        thirdButton.Visibility = Visibility.Visible;
                        thirdButton.Style = symbolButton;
                        thirdButton.Content = _(Properties.Resources.ButtonCancel);
                    }
                    break;

                case MessagePresenter.Buttons.SwitchNo:
                    {
                        firstButton.Visibility = Visibility.Hidden;
                        secondButton.Visibility = Visibility.Visible;
                        secondButton.IsDefault = true;
                        secondButton.Content = _(Properties.Resources.ButtonSwitch);

                        thirdButton.Visibility = Visibility.Visible;
                        thirdButton.Style = symbolButton;
                        thirdButton.Content = _(Properties.Resources.ButtonNo);
                    }
                    break;

                case MessagePresenter.Buttons.ContinueCancel:
                    {
                        firstButton.Visibility = Visibility.Hidden;
                        secondButton.Visibility = Visibility.Visible;
                        secondButton.IsDefault = true;
                        secondButton.Content = _(Properties.Resources.ButtonContinue);

                        thirdButton.Visibility = Visibility.Visible;
                        thirdButton.Style = symbolButton;
                        thirdButton.Content = _(Properties.Resources.ButtonCancel);
                    }
                    break;
            }

            // Positions the window once all content is set, so its final size is known.
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }

        /// <summary>
        /// The presenter that receives the result; setting it marks the result Cancel until a
        /// button chooses another.
        /// </summary>
        internal MessagePresenter Presenter
        {
            get { return GetResponseHandler(); }
            set { SetResponseHandler(value); }
        }

        /// <summary>
        /// Retrieves the presenter that receives the result.
        /// </summary>
        /// <returns></returns>
        internal MessagePresenter GetResponseHandler()
        {
            // Returns null until SetResponseHandler has been called.
            return this._messageClosedEvent;
        }

        /// <summary>
        /// Sets the presenter that receives the result and marks it as canceled.
        /// </summary>
        /// <param name="result"> The presenter that receives the result. </param>
        internal void SetResponseHandler(MessagePresenter result)
        {
            this._messageClosedEvent = result;
            // Sets Cancel as the default right away, so closing by Escape or the close button
            // reports Cancel to the handler.
            this.OnMessageClosed(MessagePresenter.ResultTypes.Cancel);
        }

        /// <summary>
        /// Passes the result to the current presenter.
        /// </summary>
        /// <param name="resultType">Type of the result.</param>
        private void OnMessageClosed(MessagePresenter.ResultTypes resultType)
        {
            // Without a handler, button results are ignored and the window simply closes.
            if (null != this._messageClosedEvent)
                this._messageClosedEvent.Result = resultType;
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
				case MessagePresenter.Buttons.YesNoCancel:
                    this.OnMessageClosed(MessagePresenter.ResultTypes.Yes);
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
			    case MessagePresenter.Buttons.OKCancel:
                    this.OnMessageClosed(MessagePresenter.ResultTypes.OK);
                    break;
                
                case MessagePresenter.Buttons.YesNo:
                    this.OnMessageClosed(MessagePresenter.ResultTypes.Yes);
                    break;
                
                case MessagePresenter.Buttons.YesNoCancel:
                    this.OnMessageClosed(MessagePresenter.ResultTypes.No);
                    break;
                
                case MessagePresenter.Buttons.SignOutCancel:
                    this.OnMessageClosed(MessagePresenter.ResultTypes.SignOut);
                    break;

                case MessagePresenter.Buttons.SwitchNo:
                    this.OnMessageClosed(MessagePresenter.ResultTypes.Yes);
                    break;

                case MessagePresenter.Buttons.ContinueCancel:
                    this.OnMessageClosed(MessagePresenter.ResultTypes.Continue);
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
                case MessagePresenter.Buttons.OK:
                    this.OnMessageClosed(MessagePresenter.ResultTypes.OK);
                    break;
				
                case MessagePresenter.Buttons.OKCancel:
                    this.OnMessageClosed(MessagePresenter.ResultTypes.Cancel);
                    break;
                
                case MessagePresenter.Buttons.YesNo:
                    this.OnMessageClosed(MessagePresenter.ResultTypes.No);
                    break;

                case MessagePresenter.Buttons.YesNoCancel:
                    this.OnMessageClosed(MessagePresenter.ResultTypes.Cancel);
                    break;
                
                case MessagePresenter.Buttons.SignOutCancel:
                    this.OnMessageClosed(MessagePresenter.ResultTypes.Cancel);
                    break;

                case MessagePresenter.Buttons.SwitchNo:
                    this.OnMessageClosed(MessagePresenter.ResultTypes.No);
                    break;

                case MessagePresenter.Buttons.ContinueCancel:
                    this.OnMessageClosed(MessagePresenter.ResultTypes.Cancel);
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

        private static string _(string text)
        {
            return Translate.TranslateString(text, Translate.GetCurrentLanguage());
        }
	}
}
