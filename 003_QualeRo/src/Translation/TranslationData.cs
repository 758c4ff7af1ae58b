/*
 * Bindable source object for one resource key. Its Value is the key translated into the current
 * language, and it raises PropertyChanged for Value whenever the language-changed weak event
 * reaches it, so bindings read the text again. It registers with the weak event manager on
 * construction and removes itself on Dispose.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;

namespace QualeRo.Translation
{
    class TranslationData : IWeakEventListener, INotifyPropertyChanged, IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private string _key;

        public TranslationData(string key)
        {
            _key = key;
            LanguageChangedEventManager.AddListener(TranslationManager.Instance, this);
        }

        ~TranslationData()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool iAmBeingCalledFromDisposeAndNotFinalize)
        {
            // Only an explicit Dispose unregisters; when called from the finalizer it does
            // nothing.
            if (iAmBeingCalledFromDisposeAndNotFinalize)
                LanguageChangedEventManager.RemoveListener(TranslationManager.Instance, this);
        }

        // The string to translate
        [Obfuscation(Feature = "renaming")]
        public object Value
        {
            // Computed on every read and never cached, so a read after a language change returns
            // the new text.
            get { return TranslationManager.Instance.Translate(_key); }
        }

        // Receive events from the LanguageChangedEventManager
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Events from any other manager type are refused by returning false.
            if (managerType == typeof(LanguageChangedEventManager))
            {
                OnLanguageChanged(sender, e);
                return true;
            }

            return false;
        }

        // Handler for the LanguageChanged event
        private void OnLanguageChanged(object sender, EventArgs e)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs("Value"));
        }
    }
}
