/*
 * Keeps the spinning graphic square and inside its grid by scaling both axes from the grid's
 * shorter side whenever the grid resizes.
 */
using System.Windows;
using System.Windows.Controls;

namespace QualeRo.Controls
{
    /// <summary>
    /// Interaction logic for SpinningProcess.xaml
    /// </summary>
    internal sealed partial class SpinningProgress : UserControl
    {
        public SpinningProgress()
        {
            InitializeComponent();
        }

        private void OnProgressGridSizeChanged(object sender, SizeChangedEventArgs args)
        {
            // The shorter side divided by 130 sets the scale, so a 65×200 grid gives 0.5.
            if (ProgressGrid.ActualWidth < ProgressGrid.ActualHeight)
            {
                SpinScale.ScaleX = SpinScale.ScaleY = ProgressGrid.ActualWidth / 130;
            }
            else
            {
                SpinScale.ScaleX = SpinScale.ScaleY = ProgressGrid.ActualHeight / 130;
            }
        }
    }
}
