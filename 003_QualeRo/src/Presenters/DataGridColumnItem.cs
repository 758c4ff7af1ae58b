/*
 * Describes one grid column: a display name that notifies bindings when changed, and a ColumnType
 * fixed at construction.
 */
using QualeRo.Views;

namespace QualeRo.Presenters
{
    internal class DataGridColumnItem : ViewModelBase
    {
        private string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        public ColumnType Type { get; private set; }

        public DataGridColumnItem(string name, ColumnType type)
        {
            // Writes the field directly, so construction raises no change notification.
            _name = name;
            Type = type;
        }
    }
}
