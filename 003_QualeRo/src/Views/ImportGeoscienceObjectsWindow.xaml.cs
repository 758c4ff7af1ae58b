/*
 * Code-behind for a borderless import window. A presenter handed in through the Presenter property
 * becomes the window's data context, Exit closes the window from any thread, and a left-button
 * press drags the window.
 */
using System;
using System.Windows;
using System.Windows.Input;
using QualeRo.Presenters;
using QualeRo.Utils;

namespace QualeRo.Views
{
    /// <summary>
    /// View of the FileImport
    /// </summary>
    public partial class ImportGeoscienceObjectsWindow : Window, ImportGeoscienceObjectsView
    {
        private ImportGeoscienceObjectsPresenter _presenter;

        /// <summary>
        /// Initialize the window class
        /// </summary>
        public ImportGeoscienceObjectsWindow()
        {
            InitializeComponent();
            DwmDropShadow.DropShadowToWindow(this);
        }


        /// <summary>
        /// Set the presenter for the file import window
        /// </summary>
        internal ImportGeoscienceObjectsPresenter Presenter
        {
            set
            {
                _presenter = value;
                // ImportGeoscienceObjectMainWindow is the x:Name of the window itself, so every
                // binding in the window resolves against the presenter; setting null clears them
                // all.
                ImportGeoscienceObjectMainWindow.DataContext = _presenter;
            }
            get
            {
                return _presenter;
            }
        }

        /// <summary>
        /// Exits the file import windows
        /// </summary>
        public void Exit()
        {
            Action action = new Action(Close);
            // Runs Close on the window's own thread and blocks the caller until it finishes, so
            // background work may call Exit.
            Dispatcher.Invoke(action);
        }

        /// <summary>
        /// Move the main window when the mouse is holding down the title bar region
        /// </summary>
        /// <param name="sender">The Import window</param>
        /// <param name="e">Mouse args</param>
        private void ImportGeoscienceObjectMainWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws InvalidOperationException unless the left button is down, hence this
            // check. The XAML attaches this handler to the window element, so with WindowStyle
            // None a press on any area that doesn't handle the event moves the window.
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void ImportGeoscienceObjectMainWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            _presenter?.PreviewKeyDownCommand.Execute(e);
        }

        private void FileImportDataGrid_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            _presenter?.DataGridSelectionChangedCommand.Execute(e);
        }

        private void FileImportDataGrid_KeyDown(object sender, KeyEventArgs e)
        {
            _presenter?.DataGridKeyDownCommand.Execute(e);
        }
    }
}
