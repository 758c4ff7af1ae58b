/*
 * Lets the user choose an organisation, one licence per product and, when a leased licence is
 * chosen, a checkout duration, for a CheckoutSubscriptionPresenter. The presenter fills the
 * dropdowns; each choice is handed back to it, and choosing another organisation hands back that
 * organisation's first licence per product. OK reports the choice valid and is enabled only when
 * no leased licence is chosen or a duration is. Cancel, the close button and Escape report it not
 * valid.
 */
using QualeRo.Presenters;
using QualeRo.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace QualeRo.Views
{
    /// <summary>
    /// Interaction logic for CheckoutSubscriptionWindow.xaml
    /// </summary>
    internal partial class CheckoutSubscriptionWindow : Window, CheckoutSubscriptionView
    {
        private CheckoutSubscriptionPresenter presenter;

        internal CheckoutSubscriptionWindow()
        {
            InitializeComponent();

            DwmDropShadow.DropShadowToWindow(this);
        }

        /// <summary>
        /// The presenter fills the dropdowns while it is constructed, before it is set here, so the
        /// duration already shown is handed to it now. The choice stays not valid until OK.
        /// </summary>
        internal CheckoutSubscriptionPresenter Presenter
        {
            get { return presenter; }
            set
            {
                presenter = value;
                presenter.IsValid = false;
                UpdateSelectedDuration();
            }
        }

        public void Exit()
        {
            var exitAction = new Action(Close);

            Dispatcher.Invoke(exitAction);
        }

        public void ShowInitialState()
        {
            organizationDropdown.ItemsSource = null;
            licensesPanel.Children.Clear();
            durationDropdown.Items.Clear();
            okButton.IsEnabled = false;
        }

        public void PopulateOrganizationDropdown(List<Tuple<string, string>> orgs)
        {
            organizationDropdown.ItemsSource = orgs;
            // The presenter starts with the first organisation.
            organizationDropdown.SelectedIndex = orgs.Any() ? 0 : -1;
        }

        /// <summary>
        /// One dropdown per product, each starting on the product's first licence, as the
        /// presenter does.
        /// </summary>
        public void PopulateLicenseDropdowns(Dictionary<string, List<Tuple<string, string>>> licenses)
        {
            licensesPanel.Children.Clear();
            foreach (var product in licenses)
            {
                licensesPanel.Children.Add(new TextBlock() { Text = product.Key, Margin = new Thickness(0, 4, 0, 2) });

                var dropdown = new ComboBox() { Tag = product.Key, DisplayMemberPath = "Item2" };
                dropdown.ItemsSource = product.Value;
                dropdown.SelectedIndex = product.Value.Any() ? 0 : -1;
                dropdown.SelectionChanged += licenseDropdown_SelectionChanged;
                licensesPanel.Children.Add(dropdown);
            }
        }

        /// <summary>
        /// Durations are shown shortest first; the shortest starts selected.
        /// </summary>
        public void PopulateDurationsDropdowns(List<TimeSpan> times, bool disabled = false)
        {
            durationDropdown.Items.Clear();
            if (times != null)
            {
                foreach (var time in times.OrderBy(x => x))
                {
                    durationDropdown.Items.Add(new ComboBoxItem() { Content = FormatDuration(time), Tag = time });
                }
            }
            durationDropdown.IsEnabled = !disabled;
            durationDropdown.SelectedIndex = durationDropdown.Items.Count > 0 && !disabled ? 0 : -1;
            UpdateSelectedDuration();
        }

        private void UpdateSelectedLicenses()
        {
            if (presenter != null)
            {
                presenter.SelectedLicenses = licensesPanel.Children.OfType<ComboBox>()
                    .Where(x => x.SelectedItem != null)
                    .ToDictionary(x => (string)x.Tag, x => ((Tuple<string, string>)x.SelectedItem).Item1);
            }
        }

        private void UpdateSelectedDuration()
        {
            var selected = durationDropdown.SelectedItem as ComboBoxItem;
            if (presenter != null && selected != null)
            {
                presenter.SelectedCheckoutDuration = (TimeSpan)selected.Tag;
            }
            okButton.IsEnabled = !durationDropdown.IsEnabled || selected != null;
        }

        private void organizationDropdown_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var organization = organizationDropdown.SelectedItem as Tuple<string, string>;
            if (presenter != null && organization != null)
            {
                presenter.SelectedOrganization = organization;
                UpdateSelectedLicenses();
            }
        }

        private void licenseDropdown_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateSelectedLicenses();
        }

        private void durationDropdown_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateSelectedDuration();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                cancelButton_Click(sender, e);
            }
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            if (presenter != null)
            {
                presenter.IsValid = false;
            }
            Close();
        }

        private void closeButton_Click(object sender, RoutedEventArgs e)
        {
            cancelButton_Click(sender, e);
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            presenter.IsValid = true;
            Close();
        }

        private void Background_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        /// <summary>
        /// Whole days read as days, anything shorter as hours, e.g. 7 days or 12 hours.
        /// </summary>
        private static string FormatDuration(TimeSpan time)
        {
            if (time.TotalDays >= 1 && time.Hours == 0 && time.Minutes == 0)
            {
                return time.Days == 1 ? _("1 day") : string.Format(_("{0} days"), time.Days);
            }
            var hours = Math.Round(time.TotalHours, 1);
            return hours == 1 ? _("1 hour") : string.Format(_("{0} hours"), hours);
        }

        private static string _(string text)
        {
            return Translate.TranslateString(text, Translate.GetCurrentLanguage());
        }
    }
}
