/*
 * Shows the user's checked-out licenses in a grid with a checkbox per row and reports back which
 * ones to check in. ShowInitialState turns the license tuples into CheckedOutLicense rows. Ticking
 * a box also ticks every row with the same subscription id or license text and enables OK when any
 * row is included. OK passes the included rows to the presenter as an
 * Application-to-SubscriptionId map. Cancel, close and Escape set IsClosedByUser so the presenter
 * can tell a dismissal from a selection.
 */
using QualeRo.Presenters;
using QualeRo.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace QualeRo.Views
{
    internal partial class CheckinSubscriptionWindow : Window, CheckinSubscriptionView
    {
        private CheckinSubscriptionPresenter presenter;

        /// <summary>
        /// Bound as the DataGrid's ItemsSource through the window as its own DataContext. The
        /// property raises no change notice, so ShowInitialState also hands it to the grid.
        /// </summary>
        public ObservableCollection<CheckedOutLicense> DataGridItemsSource
        {
            get;
            set;
        }

        internal CheckinSubscriptionWindow()
        {
            InitializeComponent();

            this.DataContext = this;

            Utils.DwmDropShadow.DropShadowToWindow(this);
        }

        public void ShowInitialState(List<Tuple<string, string, string, bool, DateTime>> licenses)
        {
            // Tuple items are, in order: subscription id, application, license name, sharable flag
            // and checkout time.
            DataGridItemsSource = new ObservableCollection<CheckedOutLicense>(
                licenses.Select(x => new CheckedOutLicense(x.Item1, x.Item2, x.Item3, x.Item4, x.Item5)));
            LicensesInUse.ItemsSource = DataGridItemsSource;
            // OK stays disabled until CheckBoxChanged finds at least one included row.
            okButton.IsEnabled = false;
        }

        internal CheckinSubscriptionPresenter Presenter
        {
            get
            {
                return presenter;
            }
            set
            {
                // Sets both flags to false as defaults; the value must not be null.
                presenter = value;
                UpdatePresenter(false);
                presenter.IsClosedByUser = false;
            }
        }

        public void Exit()
        {
            Action closeWindow = Close;
            Dispatcher.Invoke(closeWindow);
        }

        private void UpdatePresenter(bool isValid)
        {
            presenter.IsValid = isValid;
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                presenter.IsClosedByUser = true;
                Close();
            }
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Cancel and the close button both report IsValid true together with IsClosedByUser
            // true, so the user-closed flag marks the dismissal.
            UpdatePresenter(true);
            presenter.IsClosedByUser = true;
            Close();
        }

        private void closeButton_Click(object sender, RoutedEventArgs e)
        {
            UpdatePresenter(true);
            presenter.IsClosedByUser = true;
            Close();
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            // Keys are Application values, so two included rows with the same Application make
            // ToDictionary throw.
            presenter.SelectedLicenses = LicensesInUse.Items.Cast<CheckedOutLicense>().Where(x => x.Include).ToDictionary(x => x.Application, x => x.SubscriptionId);
            UpdatePresenter(true);
            Close();
        }

        private void Background_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Released)
            {
                /* we don't care about right clicks or anything else that is not left-click */
                return;
            }
            DragMove();
        }

        private void CheckBoxChanged(object sender, RoutedEventArgs e)
        {
            CheckBox chk = sender as CheckBox;
            var selectedItem = (CheckedOutLicense)chk.DataContext;
            List<CheckedOutLicense> collectionItems = LicensesInUse.Items.Cast<CheckedOutLicense>().ToList();
            collectionItems.ForEach(x =>
            {
                // A row follows the clicked one when it has the same subscription id or the same
                // license text (name plus shared/named). For example, unticking one of two rows
                // with id "A" unticks both.
                if (x.SubscriptionId == selectedItem.SubscriptionId || x.License == selectedItem.License)
                {
                    x.Include = chk.IsChecked ?? false;
                }
            });
            // OK is enabled only while at least one row is included.
            okButton.IsEnabled = collectionItems.Any(x => x.Include);
            DataGridItemsSource = new ObservableCollection<CheckedOutLicense>(collectionItems);
        }

        private void TextBlock_IsMouseDirectlyOverChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(bool)e.NewValue)
            {
                return;
            }
            TextBlock textBlock = (TextBlock)sender;
            // Measuring with unlimited space gives the untrimmed text width. For example, text
            // that needs 180 px in a 120 px cell shows its tooltip, and text that fits hides it.
            textBlock.Measure(new Size(Double.MaxValue, Double.MaxValue));
            double textWidthInDataGrid = textBlock.DesiredSize.Width;
            double cellActualWidth = textBlock.ActualWidth;
            var tootltip = (ToolTip)textBlock.ToolTip;
            tootltip.Visibility = (textWidthInDataGrid > cellActualWidth) ? Visibility.Visible : Visibility.Collapsed;
        }

        private string _n(string text)
        {
            return text;
        }

        private static string _(string text)
        {
            return Translate.TranslateString(text, Translate.GetCurrentLanguage());
        }

        internal class CheckedOutLicense
        {
            public bool Include
            {
                get;
                set;
            }
            public string Application
            {
                get;
                set;
            }
            public string ApplicationDisplayName
            {
                get;
                set;
            }
            public string License
            {
                get;
                set;
            }
            public string CheckoutEnd
            {
                get;
                set;
            }
            public string SubscriptionId
            {
                get;
                set;
            }
            /// <summary>
            /// A shared license shows its checkout time in the current culture's format; a named
            /// license leaves CheckoutEnd empty.
            /// </summary>
            internal CheckedOutLicense(string id, string application, string licenseName, bool isSharable, DateTime checkoutTime)
            {
                SubscriptionId = id;
                Application = application;
                ApplicationDisplayName = EntitlementManager.Instance.GetProductDisplayName(application);
                // The suffix is translated, so for example "Pro" becomes "Pro (shared)" in
                // English.
                License = licenseName + " (" + ((isSharable) ? _("shared") : _("named")) + ")";
                CheckoutEnd = (isSharable) ? checkoutTime.ToString() : String.Empty;
            }
        }
    }
}
