using System.Windows.Controls;

namespace QualeRo.Controls
{
    /// <summary>
    /// Interaction logic for Warning.xaml
    /// </summary>
    internal sealed partial class Warning : UserControl
    {
        /// <summary>
        /// Builds the XAML content; named elements stay null until this runs.
        /// </summary>
        public Warning()
        {
            InitializeComponent();
        }
    }
}
