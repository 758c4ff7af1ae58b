/*
 * Collects where a project is published and hands the choices to the presenter. ShowInitialState
 * stores the options and fills the server list. Selecting a server connects through the presenter,
 * loads stages and branches, and unlocks the other panels, prefilled for a new project or locked
 * to the existing project's name. Picking a stage marks the presenter valid and enables Next,
 * which checks the names, creates the project if needed, and writes description, branch, stage and
 * revision note into the presenter before closing. Cancel and Escape set _cancelled and leave
 * IsValid false.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using QualeRo.Presenters;
using QualeRo.Utils;
using Garsavia.Central.Client.API;
using Garsavia.Central.Client.API.DataContracts;

namespace QualeRo.Views
{
	/// <summary>
	/// Interaction logic for UploadProjectWindow.xaml
	/// </summary>
	internal partial class UploadProjectWindow : Window, UploadProjectView
	{
		private UploadProjectPresenter _presenter;
		private List<ComboboxObject> _servers;
		private List<ComboboxObject> _stages;
		private List<ComboboxObject> _branches;
		/// <summary>
		/// _instanceUUID chooses the initially selected server; _projectUUID goes to SetProject and
		/// CreateProject.
		/// </summary>
		private string _projectUUID;
		private string _instanceUUID;
		/// <summary>
		/// Checked after the connection await returns, so a dialog cancelled while connecting does
		/// not go on to fill its controls.
		/// </summary>
		private bool _cancelled;
		private string _coordinateSystem;

		public UploadProjectWindow()
		{
			InitializeComponent();
			DwmDropShadow.DropShadowToWindow(this);
		}

		internal UploadProjectPresenter Presenter
		{
			get => _presenter;
			set
			{
				_presenter = value;
				// Any newly assigned presenter starts invalid, so Next stays disabled until a
				// stage is chosen.
				UpdatePresenter(false);
				UpdateOKButton();
			}
		}

		public void ShowInitialState(CentralProjectPublishDialogFields options)
		{
			_servers = options.Servers;
			_projectUUID = options.ProjectUUID;
			_instanceUUID = options.InstanceUUID;
			// Never null afterwards: a null or empty coordinate system becomes string.Empty before
			// it reaches CreateProject.
			_coordinateSystem = string.IsNullOrEmpty(options.CoordinateSystem) ? string.Empty : options.CoordinateSystem;

			PopulateServerList();
		}

		private void UpdatePresenter(bool isValid)        {
			_presenter.IsValid = isValid;
        }

        private void UpdateOKButton()
        {
	        // A missing presenter counts as invalid, which disables the button.
	        NextButton.IsEnabled = _presenter?.IsValid ?? false;
        }

        private void UpdateProjectError(string msg = null)
        {
	        var valid = string.IsNullOrEmpty(msg);
	        ProjectErrorMessage.Content = valid ? "" : msg;
	        ProjectErrorMessage.Visibility = valid ? Visibility.Collapsed : Visibility.Visible;
	        // Swaps the whole style; InvalidInputTextBox is based on TextBox and differs only in
	        // its border colour.
	        ProjectTextBox.Style = (Style)Resources[valid ? "TextBox" : "InvalidInputTextBox"];
        }

        private void UpdateBranchError(String msg = null)
        {
	        var valid = string.IsNullOrEmpty(msg);
	        BranchErrorMessage.Content = valid ? "" : msg;
	        BranchErrorMessage.Visibility = valid ? Visibility.Collapsed : Visibility.Visible;
	        // The border wrapped around the combo box is recoloured, because the editable ComboBox
	        // itself carries no error style.
	        BranchListBorder.BorderBrush = (Brush)Resources[valid ? "backgroundBrush" : "errorBrush"];
        }

        private void UpdateBranchCheckbox()
        {
	        // Relies on _branches having been loaded after a server was selected. For an existing
	        // project the box is ticked only when the typed name matches no loaded branch,
	        // ignoring case, so "Main" against an existing "main" leaves it unticked.
	        if (Presenter.IsNewProject)
		        BranchCheckBox.IsChecked = true;
	        else
		        BranchCheckBox.IsChecked = _branches.Find(x => string.Equals(x.Label, BranchList.Text, StringComparison.OrdinalIgnoreCase)) == null;
        }

        private async void UploadButton_Click(object sender, RoutedEventArgs e)
		{
			// Both names are checked before returning, so both error messages can show at once.
			var invalid = false;
			if (string.IsNullOrWhiteSpace(ProjectTextBox.Text))
			{
				UpdateProjectError(_("Project name cannot be empty."));
				invalid = true;
			}

			if (string.IsNullOrWhiteSpace(BranchList.Text))
			{
				UpdateBranchError(_("Branch name cannot be empty."));
				invalid = true;
			}

			if (invalid)
				return;

			if (Presenter.IsNewProject)
			{
				Presenter.Project = await Presenter.CreateProject(ProjectTextBox.Text, _projectUUID, _coordinateSystem);
				// A null project counts as failure; the dialog stays open with the inputs kept so
				// Next can be tried again.
				if (Presenter.Project == null)
				{
					DisplayMessage(_("Project Create Failed"), _f($"Failed to create project {ProjectTextBox.Text}"));
					return;
				}
			}

			Presenter.UpdateProject = DescriptionTextBox.Text != Presenter.Project.description;
			// Counts as a change only if the texts differ and at least one is non-empty. For
			// example, a null server description and an empty text box differ as strings, but this
			// line clears UpdateProject.
			Presenter.UpdateProject &= !string.IsNullOrEmpty(DescriptionTextBox.Text) || !string.IsNullOrEmpty(Presenter.Project.description);
			Presenter.Project.description = DescriptionTextBox.Text;

			Presenter.PublishRequest.branch_name = BranchList.Text;
			// SelectedItem is set here, because Next is enabled only after
			// ProjectStage_SelectionChanged has seen a selected stage; a value that is not an
			// integer becomes -1.
			Presenter.PublishRequest.stage_id = int.TryParse(((ComboboxObject)StageList.SelectedItem).Value.ToString(), out var id) ? id : -1;
			Presenter.PublishRequest.description = RevisionTextBox.Text;

			// Closing here leaves _cancelled false and the presenter valid, unlike Cancel and
			// Escape.
			Close();
		}

		private void CancelButton_Click(object sender, RoutedEventArgs e)
		{
			_cancelled = true;
			UpdatePresenter(false);
			Close();
		}

		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key != Key.Escape)
				return;

			_cancelled = true;
			UpdatePresenter(false);
			Close();
		}

		private void Background_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (e.ButtonState == MouseButtonState.Pressed)
				DragMove();
		}

		private void ProjectText_Changed(object sender, RoutedEventArgs e)
		{
			UpdateProjectError();
		}

		private void BranchList_TextChanged(object sender, RoutedEventArgs e)
		{
			UpdateBranchCheckbox();
			UpdateBranchError();
		}

		private async void ServerList_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (_presenter == null)
				return;

			var comboBox = (ComboBox)sender;
			// Item values are server UUIDs; the label is used only in the connection error
			// message.
			var serverUUID = ((ComboboxObject)comboBox.SelectedItem).Value.ToString();
            var serverName = ((ComboboxObject)comboBox.SelectedItem).Label;

            // Everything is locked and the presenter marked invalid while connecting, so Next
            // cannot be pressed with fields left over from a previous server.
            ServerList.IsEnabled = false;
            ProjectTextBox.IsEnabled = false;
            ProjectPanel.IsEnabled = false;
            DescriptionPanel.IsEnabled = false;
            BranchPanel.IsEnabled = false;
            ProjectStagePanel.IsEnabled = false;
            RevisionPanel.IsEnabled = false;
            UpdateProjectError();
            UpdateBranchError();
            UpdatePresenter(false);
            UpdateOKButton();

			bool isConnected;
			CentralClientError error;
			try
			{
				(isConnected, error) = await Presenter.ConnectToServer(serverUUID);
			}
			catch (Exception ex)
			{
				// An exception becomes a failed connection whose reason is the exception message,
				// so both failure paths reach the same message box.
				isConnected = false;
				error = new CentralClientError {ErrorReason = ex.Message};
			}
			finally
			{
				// The server list is re-enabled whatever the outcome, so another server can be
				// tried.
				ServerList.IsEnabled = true;
			}

			if (_cancelled)
				return;

			if (!isConnected)
			{
				DisplayMessage(_("Central Error"), _f($"Failed to connect to: {serverName}.\n\n{error.ErrorReason}"));
				return;
			}

			// SetProject runs before the stage-two fields are fetched and before IsNewProject is
			// read below.
			Presenter.SetProject(_projectUUID);
			var fields = await Presenter.GetFieldsForStageTwo();
			_stages = fields.Stages;
			_branches = fields.Branches;

			if (Presenter.IsNewProject)
			{
				ProjectTextBox.Text = Presenter.ProjectNameFromOM;
				ProjectTextBox.IsEnabled = true;
			}
			else
			{
				ProjectTextBox.Text = Presenter.Project.name;
				ProjectTextBox.IsEnabled = false;
				DescriptionTextBox.Text = Presenter.Project.description;
			}

			BranchList.ItemsSource = _branches;
			BranchList.Text = fields.CurrentBranchName;

            ProjectPanel.IsEnabled = true;
            DescriptionPanel.IsEnabled = true;
            BranchPanel.IsEnabled = true;
            ProjectStagePanel.IsEnabled = true;
            RevisionPanel.IsEnabled = true;

			UpdateBranchCheckbox();
			// Repopulating clears the stage selection, so a stage must be chosen again for each
			// server before Next is enabled.
			PopulateStageList();
		}

		public void PopulateServerList()
		{
			// The handler is detached while ItemsSource changes, so the swap does not start a
			// connection. The SelectedIndex assignment below, made with it attached, does.
			// Guid.Parse makes differently cased forms of the same UUID match, and no match gives
			// -1, which leaves nothing selected.
			ServerList.SelectionChanged -= ServerList_SelectionChanged;
			ServerList.ItemsSource = _servers;
			ServerList.SelectionChanged += ServerList_SelectionChanged;

			ServerList.Text = _("Select from list");
			ServerList.SelectedIndex = Guid.TryParse(_instanceUUID, out var instanceGuid)
				? _servers.FindIndex(x => Guid.Parse(x.Value.ToString()) == instanceGuid)
				: -1;
		}

		public void PopulateStageList()
		{
			// Detached during the swap for the same reason; the explicit null afterwards leaves no
			// stage chosen.
			StageList.SelectionChanged -= ProjectStage_SelectionChanged;
			StageList.ItemsSource = _stages;
			StageList.SelectionChanged += ProjectStage_SelectionChanged;

			StageList.Text = _("Select from list");
			StageList.SelectedItem = null;
		}

		private void ProjectStage_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (_presenter is null)
				return;

			// Validity here depends only on a stage being selected; the name checks happen when
			// Next is clicked.
			UpdatePresenter(StageList.SelectedItem != null);
			UpdateOKButton();
		}

		private void DisplayMessage(string title, string message)
		{
			// The message is shown only when the tray presenter exists and is connected, otherwise
			// the failure passes silently. The call runs on the main application's dispatcher.
			var ipresenter = QualeRoApplication.SystemTrayIconPresenter.Value;
			if (ipresenter != null && ipresenter.IsConnected)
			{
				Func<string, string, MessagePresenter.Buttons, MessagePresenter.ResultTypes> showMessage = ipresenter.ShowMessageBoxOverExistingView;
				var app = QualeRoApplication.MainApplication.Value;

				app?.Dispatcher.Invoke(showMessage, title, message,
					MessagePresenter.Buttons.OK);
			}
		}

		/// <summary>
		/// _n returns the text untranslated; _ and _f translate into the current language, _f
		/// taking an interpolated string.
		/// </summary>
		private static string _n(string text)
		{
			return text;
		}

		private static string _(string text)
		{
			return Translate.TranslateString(text, Translate.GetCurrentLanguage());
		}

		private static string _f(FormattableString text)
		{
			return Translate.TranslateFormattableString(text, Translate.GetCurrentLanguage());
		}
    }
}
