/*
 * Base class for bindable types: OnPropertyChanged raises PropertyChanged with the given name, and
 * the static helpers translate text into the current language, with _n returning it untranslated.
 */
using System;
using System.ComponentModel;

namespace QualeRo.Presenters
{
    internal class ViewModelBase : INotifyPropertyChanged
    {
        protected static string _n(string text) => text;
        protected static string _(string text) => Translate.TranslateString(text, Translate.GetCurrentLanguage());
        protected static string _f(FormattableString text) => Translate.TranslateFormattableString(text, Translate.GetCurrentLanguage());
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }
    }
}
