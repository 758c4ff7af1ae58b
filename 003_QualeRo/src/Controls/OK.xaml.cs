using System.Windows.Controls;

namespace QualeRo.Controls
{
    /// <summary>
    /// Interaction logic for OK.xaml
    /// </summary>
    internal sealed partial class OK : UserControl
    {
        /// <summary>
        /// Builds the XAML content; named elements stay null until this runs.
        /// </summary>
        public OK()
        {
            InitializeComponent();
        }
    }
}
