/*
 * Scales the spinning progress visual uniformly so it fits the smaller side of its grid and keeps
 * its aspect ratio as the grid is resized.
 */
using System.Windows;
using System.Windows.Controls;

namespace QualeRo.Controls
{
    /// <summary>
    /// Interaction logic for SpinningProgress.xaml
    /// </summary>
    internal sealed partial class SpinningProgress : UserControl
    {
        public SpinningProgress()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Uses the smaller of width and height over 130, so the visual fits both ways. For
        /// example, a 260 by 100 grid gives 100 / 130, about 0.77. Equal sides take the else branch
        /// and give the same result.
        /// </summary>
        private void Grid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (ProgressGrid.ActualWidth < ProgressGrid.ActualHeight)
            {
                SizeScale.ScaleX = SizeScale.ScaleY = ProgressGrid.ActualWidth / 130;
            }
            else
            {
                SizeScale.ScaleX = SizeScale.ScaleY = ProgressGrid.ActualHeight / 130;
            }
        }
    }
}
