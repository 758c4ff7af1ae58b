using System.Windows;
using System.Windows.Controls;

namespace QualeRo.Controls
{
    /// <summary>
    /// Interaction logic for Warning.xaml
    /// </summary>
    internal sealed partial class Warning : UserControl
    {
        /// <summary>
        /// Shown by StatusIndicator only while its State is Warning.
        /// </summary>
        public Warning()
        {
            this.InitializeComponent();
        }
    }
}
