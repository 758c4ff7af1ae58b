using System.Windows;
using System.Windows.Input;

namespace QualeRo.Views
{
    /// <summary>
    /// This window only shows the unique machine id
    /// </summary>
    sealed partial class MachineIdentificationWindow : Window
    {
        /// <summary>
        /// Shows the given machine identifier, ready to be selected and copied.
        /// </summary>
        internal MachineIdentificationWindow(string identifier)
        {
            InitializeComponent();
            identifierTextBox.Text = identifier;
        }

        /// <summary>
        /// Handles the key down event of the window to enable esc to close it.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.KeyEventArgs"/> instance containing the event data.</param>
        void OnWindowKeyDown(object sender, KeyEventArgs e)
        {
            // PreviewKeyDown is handled on the window, so Escape closes it whichever child control
            // has focus.
            if (e.Key == Key.Escape) Close();
        }

        /// <summary>
        /// Handles the OnCancel event of the Cancel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        void OnCancel(object sender, RoutedEventArgs e)
        {
			// Closes the window; nothing is returned to the caller.
			Close();
        }

        /// <summary>
        /// Handles the Click event of the other button.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        void OnCopyToClipboard(object sender, RoutedEventArgs e)
        {
            Clipboard.SetText(identifierTextBox.Text);
            // Close this window
			Close();
        }

        /// <summary>
        /// Called when the left button in the mouse is pressed.
        /// Handles the Event OnMouseLeftButtonDown to enable window dragging.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        void OnAboutWindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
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
