/*
 * Code-behind for a borderless internal window used to pick a remote path. Setting Presenter binds
 * the whole window to it, Exit closes the window from any thread, and pressing the left mouse
 * button drags it.
 */
using System;
using System.Windows;
using System.Windows.Input;
using QualeRo.Presenters;
using QualeRo.Utils;

namespace QualeRo.Views
{
    /// <summary>
    /// View of the SelectRemotePath
    /// </summary>
    internal partial class SelectRemotePathWindow : Window, SelectRemotePathView
    {
        private SelectRemotePathPresenter _presenter;

        /// <summary>
        /// Initialize the window class
        /// </summary>
        public SelectRemotePathWindow()
        {
            InitializeComponent();
            DwmDropShadow.DropShadowToWindow(this);
        }


        /// <summary>
        /// Set the presenter for the select remote path window
        /// </summary>
        internal SelectRemotePathPresenter Presenter
        {
            set
            {
                _presenter = value;
                // SelectRemotePathMainWindow names the window itself in XAML, so the tree view,
                // folder box and buttons all bind against this presenter.
                SelectRemotePathMainWindow.DataContext = _presenter;
            }
            get
            {
                return _presenter;
            }
        }

        /// <summary>
        /// Exits the select remote path windows
        /// </summary>
        public void Exit()
        {
            Action action = new Action(Close);
            // The close is marshalled to the window's own thread and the caller waits for it, so
            // non-UI threads can call Exit.
            Dispatcher.Invoke(action);
        }

        /// <summary>
        /// Move the main window when the mouse is holding down the title bar region
        /// </summary>
        /// <param name="sender">The select remote path window</param>
        /// <param name="e">Mouse args</param>
        private void SelectRemotePathMainWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Guards DragMove, which throws InvalidOperationException when the left button is not
            // pressed. The handler is on the window element because WindowStyle None leaves no
            // system title bar to drag.
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void SelectRemotePathMainWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            _presenter?.PreviewKeyDownCommand.Execute(e);
        }

        private void BrowseObjectTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            _presenter?.SelectedItemChangedCommand.Execute(e);
        }

        private void FolderTextBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            _presenter?.PathChangedCommand.Execute(e);
        }
    }
}
