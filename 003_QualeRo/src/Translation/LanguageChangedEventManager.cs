/*
 * Weak-event manager that lets listeners hear TranslationManager's LanguageChanged event without
 * the source holding strong references to them. One manager exists per thread and is created on
 * first use. WPF calls StartListening to hook the source's event and StopListening to unhook it,
 * and each raised event is passed through DeliverEvent to the ReceiveWeakEvent of the registered
 * listeners.
 */
using System;
using System.Windows;

namespace QualeRo.Translation
{
    class LanguageChangedEventManager : WeakEventManager
    {
        // Get the event manager for the current thread
        private static LanguageChangedEventManager CurrentManager
        {
            get
            {
                var managerType = typeof(LanguageChangedEventManager);
                // The cast holds because only this type is ever stored under this manager type.
                var manager = (LanguageChangedEventManager)GetCurrentManager(managerType);
                if (manager == null)
                {
                    manager = new LanguageChangedEventManager();
                    SetCurrentManager(managerType, manager);
                }

                return manager;
            }
        }

        // Add a listener to the current manager
        public static void AddListener(TranslationManager source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedAddListener(source, listener);
        }

        // Remove a listener from the current manager
        public static void RemoveListener(TranslationManager source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedRemoveListener(source, listener);
        }

        // Event listener for the Source class
        private void OnLanguageChanged(object sender, EventArgs e)
        {
            // DeliverEvent hands sender and e to every listener still registered for that source.
            DeliverEvent(sender, e);
        }

        // Start listening for the Source's event
        protected override void StartListening(object source)
        {
            var locSource = (TranslationManager)source;
            locSource.LanguageChanged += OnLanguageChanged;
        }

        // Stop listening for the Source's event
        protected override void StopListening(object source)
        {
            var locSource = (TranslationManager)source;
            locSource.LanguageChanged -= OnLanguageChanged;
        }
    }
}
