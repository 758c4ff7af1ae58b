using System.Windows;
using System.Windows.Controls;

namespace QualeRo.Controls
{
    /// <summary>
    /// Interaction logic for OkIndicator.xaml
    /// </summary>
    internal sealed partial class OkIndicator : UserControl
    {
        /// <summary>
        /// Shown by StatusIndicator only while its State is Checked.
        /// </summary>
        public OkIndicator()
        {
            this.InitializeComponent();
        }
    }
}
