/*
 * Borderless, draggable window whose bindings resolve against its presenter. Assigning Presenter
 * also makes it the DataContext of the root window element. Exit closes the window through the
 * dispatcher, so the presenter can call it from any thread.
 */
using QualeRo.Presenters;
using QualeRo.Utils;
using System.Windows;
using System.Windows.Input;

namespace QualeRo.Views
{
    /// <summary>
    /// Interaction logic for PublishGeoscienceObjectsWindow.xaml
    /// </summary>

    internal partial class PublishGeoscienceObjectsWindow : Window, PublishGeoscienceObjectsView
	{
		#region --- Variables ---
		private PublishGeoscienceObjectPresenter _presenter;
		#endregion

		#region --- Constructor ---

		public PublishGeoscienceObjectsWindow()
		{
			InitializeComponent();
			DwmDropShadow.DropShadowToWindow(this);
		}
		#endregion
		#region --- Properties ---
		internal PublishGeoscienceObjectPresenter Presenter
		{
			get => _presenter;
			set
			{
				_presenter = value;
				PublishGeoscienceObjectMainWindow.DataContext = _presenter;
			}
		}
		#endregion
		#region --- Functions ---
		public void Exit()
		{
			System.Action d = this.Close;
			// Dispatcher.Invoke blocks the caller until Close has run on the window's own thread.
			Dispatcher.Invoke(d);
		}
		#endregion
		#region --- Control Events ---

		private void PublishGeoscienceObjectMainWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (e.ButtonState == MouseButtonState.Pressed)
				DragMove();
		}

		private void PublishGeoscienceObjectMainWindow_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			_presenter?.PreviewKeyDownCommand.Execute(e);
		}

		/// <summary>
		/// Hands a row's workspace choice to that row, which then works out its upload case again.
		/// </summary>
		private void WorkspaceComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			if (e.AddedItems.Count > 0 && (sender as FrameworkElement)?.DataContext is FileUploadDetail row)
				row.WorkspaceSelectionChangedCommand.Execute(e);
		}
        #endregion
    }
}
