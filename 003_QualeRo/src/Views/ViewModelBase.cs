/*
 * Base for view models. SetProperty stores a value and raises PropertyChanged with the calling
 * property's name only when it differs under the type's default equality, and it returns whether
 * anything changed. RunOnUIThread runs an action at once when already on the UI thread. Otherwise
 * it queues the action on the application dispatcher without waiting, so callers on other threads
 * return before it runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace QualeRo.Views
{
    internal abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected bool SetProperty<T>(ref T backingField, T value, [CallerMemberName] string name = "")
        {
            if (EqualityComparer<T>.Default.Equals(backingField, value))
                return false;

            backingField = value;
            NotifyPropertyChanged(name);

            return true;
        }

        protected virtual void NotifyPropertyChanged([CallerMemberName] string name = "")
        {
            NotifyPropertyChanged(new PropertyChangedEventArgs(name));
        }

        protected virtual void NotifyPropertyChanged(PropertyChangedEventArgs args)
        {
            PropertyChanged?.Invoke(this, args);
        }

        protected static void RunOnUIThread(Action action)
        {
            if (OnUIThread)
                action.Invoke();
            else
                Application.Current.Dispatcher.BeginInvoke(action);
        }

        protected static bool OnUIThread => Application.Current.Dispatcher.CheckAccess();
    }
}
