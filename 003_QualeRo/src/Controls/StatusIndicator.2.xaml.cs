/*
 * Shows the status icon picked by the bindable State property and hides all the others.
 */
using System.Windows;
using System.Windows.Controls;

namespace QualeRo.Controls
{
    /// <summary>
    /// Interaction logic for StatusIndicator.xaml
    /// </summary>
    internal partial class StatusIndicator : UserControl
    {
        /// <summary>
        /// The Checked default does not raise OnStatePropertyChanged, so the icons keep their
        /// markup visibility until State is set to another value.
        /// </summary>
        public static readonly DependencyProperty StateProperty = DependencyProperty.Register("State", typeof(StatusIndicatorStates), typeof(StatusIndicator), new PropertyMetadata(StatusIndicatorStates.Checked, OnStatePropertyChanged));

        public StatusIndicatorStates State
        {
            get { return (StatusIndicatorStates)GetValue(StateProperty); }
            set { SetValue(StateProperty, value); }
        }

        /// <summary>
        /// Each icon is matched against the new value, so a value that matches no icon hides all
        /// five.
        /// </summary>
        private static void OnStatePropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs args)
        {
            var indicator = (StatusIndicator)o;
            var state = (StatusIndicatorStates)args.NewValue;
            SetControlVisibility(indicator.warn, state, StatusIndicatorStates.Warning);
            SetControlVisibility(indicator.ok, state, StatusIndicatorStates.Checked);
            SetControlVisibility(indicator.error, state, StatusIndicatorStates.Error);
            SetControlVisibility(indicator.progress, state, StatusIndicatorStates.InProgress);
            SetControlVisibility(indicator.info, state, StatusIndicatorStates.Info);
        }

        private static void SetControlVisibility(Control control, StatusIndicatorStates state,
            StatusIndicatorStates associatedState)
        {
            // Hidden, unlike Collapsed, keeps each icon's layout space, so the control's size
            // stays the same when the state switches.
            control.Visibility = state == associatedState ? Visibility.Visible : Visibility.Hidden;
        }
    }
}
