/*
 * Base for the presenters here. It stores the view given at construction for read-only access, and
 * raises PropertyChanged for WPF bindings from derived setters.
 */
using System.Windows;
using System.ComponentModel;

namespace QualeRo.Presenters
{
    public abstract class PresenterBase<T> : DependencyObject, INotifyPropertyChanged
    {
        private readonly T view;

        public PresenterBase(T view)
        {
            this.view = view;
        }

        public T View
        {
            get { return view; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Does nothing when no handler is attached.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
