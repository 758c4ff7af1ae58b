/*
 * Terms dialog that keeps OK disabled until the checkbox is ticked, and on OK writes the checkbox
 * state into the presenter's Accepted flag before closing. Escape, Cancel and the title-bar X
 * close without touching the presenter, so Accepted keeps whatever value it already had.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Navigation;
using QualeRo.Presenters;
using QualeRo.Utils;

namespace QualeRo.Views
{
	/// <summary>
	/// Interaction logic for AcceptCentralTermsAndConditionsWindow.xaml
	/// </summary>
	internal partial class AcceptCentralTermsAndConditionsWindow : Window
	{
		private AcceptCentralTermsAndConditionsPresenter _presenter;
		internal AcceptCentralTermsAndConditionsPresenter Presenter
		{
			get => _presenter;
			set => _presenter = value;
		}

		internal AcceptCentralTermsAndConditionsWindow()
		{
			InitializeComponent();
			DwmDropShadow.DropShadowToWindow(this);

			// OK starts disabled, and termsAccepted_Checked handles both Checked and Unchecked, so
			// from here on the button follows the box.
			okButton.IsEnabled = false;
		}

		private void termsAccepted_Checked(object sender, RoutedEventArgs e)
		{
			okButton.IsEnabled = termsAccepted.IsChecked ?? false;
		}

		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Escape)
				Close();
		}

		private void cancelButton_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}

		private void closeButton_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}

		private void okButton_Click(object sender, RoutedEventArgs e)
		{
			// Requires Presenter to have been assigned before the user can click OK.
			_presenter.Accepted = termsAccepted.IsChecked ?? false;
			Close();
		}

		private void Background_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (e.ButtonState == MouseButtonState.Pressed)
				DragMove();
		}

		private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
		{
			// Hands the link's URI to the shell, which opens it with the default handler for that
			// scheme.
			Process.Start(new ProcessStartInfo(e.Uri.ToString()) { UseShellExecute = true });
		}

		private string _n(string text)
		{
			return text;
		}

		private string _(string text)
		{
			return Translate.TranslateString(text, Translate.GetCurrentLanguage());
		}

		public static string _f(FormattableString text)
		{
			return Translate.TranslateFormattableString(text, Translate.GetCurrentLanguage());
		}
	}
}
