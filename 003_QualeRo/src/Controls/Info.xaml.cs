using System.Windows.Controls;

namespace QualeRo.Controls
{
    /// <summary>
    /// Interaction logic for Info.xaml
    /// </summary>
    internal sealed partial class Info : UserControl
    {
        /// <summary>
        /// Builds the XAML content; named elements stay null until this runs.
        /// </summary>
        public Info()
        {
            InitializeComponent();
        }
    }
}
