/*
 * Builds one radio button per subscription pool and reports the chosen pool, plus the
 * remember-choice flag, to a SelectSubscriptionPresenter. The stored default pool is pre-checked,
 * or the first pool when no default is stored. The presenter gets the current choice as soon as it
 * is assigned, marked not valid, and again marked valid only when OK is pressed. Cancel, the close
 * button and Escape close the window without that second report.
 */
using QualeRo.Presenters;
using QualeRo.Settings;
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
    /// Interaction logic for SelectSubscriptionWindow.xaml
    /// </summary>
    internal partial class SelectSubscriptionWindow : Window, SelectSubscriptionView
    {
        private SelectSubscriptionPresenter presenter;

        internal SelectSubscriptionWindow(List<string> listOfPools)
        {
            InitializeComponent();
            var displayPool = Store.Instance.DefaultSubscriptionPoolSelection;

            if (string.IsNullOrWhiteSpace(displayPool))
            { 
                // First throws InvalidOperationException on an empty list, so at least one pool is
                // required.
                displayPool = listOfPools.First();
            }
            foreach (var pool in listOfPools)
            {
                // The shared GroupName makes the buttons mutually exclusive.
                var radioButton = new RadioButton() { GroupName = "Subscription" };
                radioButton.Content = pool;
                radioButton.Padding = new Thickness(0, 0, 0, 8);

                // Matching ignores case, so a stored default of pool-a checks a button labelled
                // POOL-A. If the stored default is not in the list, no button starts checked.
                if (string.Equals(pool, displayPool, StringComparison.InvariantCultureIgnoreCase))
                {
                    radioButton.IsChecked = true;
                }
                listOfSubscriptions.Children.Add(radioButton);
            }
            
            DwmDropShadow.DropShadowToWindow(this);
        }

        internal SelectSubscriptionPresenter Presenter
        {
            get { return presenter; }
            set
            {
                presenter = value;
                UpdatePresenter(false);
            }
        }

        public void Exit()
        {
            var exitAction = new Action(Close);

            Dispatcher.Invoke(exitAction);
        }

        /// <summary>
        /// Copies the first checked pool into presenter.Pool and leaves Pool unchanged when none is
        /// checked. An indeterminate remember box counts as false.
        /// </summary>
        private void UpdatePresenter(bool isValid)
        {
            if (presenter != null)
            {
                foreach (var child in listOfSubscriptions.Children)
                {
                    if (child is RadioButton)
                    {
                        var radioButton = child as RadioButton;
                        if (radioButton.IsChecked.HasValue)
                        {
                            if (radioButton.IsChecked.Value)
                            {
                                presenter.Pool = radioButton.Content as string;
                                break;
                            }
                        }
                    }
                }

                presenter.RememberDefault = rememberDefault.IsChecked.HasValue ? rememberDefault.IsChecked.Value : false;
                presenter.IsValid = isValid;
            }
        }
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
            }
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
            UpdatePresenter(true);

            Close();
        }

        private void Background_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
    }
}
