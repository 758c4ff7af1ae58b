using System.Windows.Controls;

namespace QualeRo.Controls
{
    /// <summary>
    /// Interaction logic for Error.xaml
    /// </summary>
    internal sealed partial class Error : UserControl
    {
        public Error()
        {
            // Builds the XAML content; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
