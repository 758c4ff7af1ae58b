/*
 * Shows one of five child glyphs chosen by a State dependency property. Each value change runs a
 * static callback that sets the visibility of every child, so only the child tied to the new state
 * is shown. All visibility logic sits in that callback, not in the property wrapper.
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
        public StatusIndicator()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Bindings, styles and animations call GetValue and SetValue directly and skip this
        /// wrapper, so any reaction to a new state must stay in the change callback.
        /// </summary>
        public StatusIndicatorStates State
        {
            get { return (StatusIndicatorStates)this.GetValue(StateProperty); }
            set { this.SetValue(StateProperty, value); }
        }

        /// <summary>
        /// The default is Checked, and WPF raises the callback only when the value changes. A new
        /// control therefore keeps the child visibility from its markup until State is first set to
        /// something other than Checked.
        /// </summary>
        public static readonly DependencyProperty StateProperty =
            DependencyProperty.Register(
                "State",
                typeof(StatusIndicatorStates),
                typeof(StatusIndicator),
                new PropertyMetadata(StatusIndicatorStates.Checked, new PropertyChangedCallback(OnStatePropertyChanged)));

        /// <summary>
        /// Every child is set on each change, so at most the one matching the new state stays
        /// visible. Hidden (or any value outside the five named states) hides them all.
        /// </summary>
        private static void OnStatePropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs args)
        {
            StatusIndicator indicator = (StatusIndicator)o;
            StatusIndicatorStates state = (StatusIndicatorStates)args.NewValue;

            SetControlVisibility(indicator.warn, state, StatusIndicatorStates.Warning);
            SetControlVisibility(indicator.ok, state, StatusIndicatorStates.Checked);
            SetControlVisibility(indicator.error, state, StatusIndicatorStates.Error);
            SetControlVisibility(indicator.progress, state, StatusIndicatorStates.InProgress);
            SetControlVisibility(indicator.info, state, StatusIndicatorStates.Info);
        }

        private static void SetControlVisibility(Control control, StatusIndicatorStates state, StatusIndicatorStates associatedState)
        {
            // Hidden rather than Collapsed keeps each child's layout space, so the control keeps
            // the same size whichever state is shown.
            control.Visibility = state == associatedState ? Visibility.Visible : Visibility.Hidden;
        }
    }

    /// <summary>
    /// Underlying values run from 0 to 5 in this order, so default(StatusIndicatorStates) is Info,
    /// not the property's Checked default.
    /// </summary>
    internal enum StatusIndicatorStates
    {
        Info,
        Warning,
        InProgress,
        Error,
        Checked,
        Hidden
    }
}
