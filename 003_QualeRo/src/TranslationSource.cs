/*
 * Lets WPF bindings show localized strings that refresh when LocalizationManager raises its
 * LanguageChanged event. LanguageChangedEventManager subscribes once to the manager and forwards
 * the event through WeakEventManager, so a TranslationSource can be collected without being
 * unsubscribed. On the event, TranslationSource raises PropertyChanged so bindings re-read Value.
 * Value looks up the key in the resources and decrypts the result.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;

internal sealed class LanguageChangedEventManager : WeakEventManager
{
    public static void AddListener(LocalizationManager source, IWeakEventListener listener)
    {
        GetManager().ProtectedAddListener(source, listener);
    }

    public static void RemoveListener(LocalizationManager source, IWeakEventListener listener)
    {
        GetManager().ProtectedRemoveListener(source, listener);
    }

    private void OnLanguageChanged(object sender, EventArgs e)
    {
        DeliverEvent(sender, e);
    }

    /// <summary>
    /// WeakEventManager calls this when the first listener is added for the source, so the manager
    /// holds a single strong handler on the shared instance.
    /// </summary>
    protected override void StartListening(object source)
    {
        ((LocalizationManager)source).AddHandler(OnLanguageChanged);
    }

    protected override void StopListening(object source)
    {
        ((LocalizationManager)source).RemoveHandler(OnLanguageChanged);
    }

    private static LanguageChangedEventManager GetManager()
    {
        Type managerType = typeof(LanguageChangedEventManager);
        // The manager is registered per type, so it is created on first use and reused after that.
        var manager = (LanguageChangedEventManager)GetCurrentManager(managerType);
        if (manager == null)
        {
            manager = new LanguageChangedEventManager();
            SetCurrentManager(managerType, manager);
        }
        return manager;
    }
}

internal sealed class TranslationSource : INotifyPropertyChanged, IDisposable, IWeakEventListener
{
    private string key;

    public TranslationSource(string key)
    {
        this.key = key;
        // The listener is held weakly, so an undisposed instance does not stay alive because of
        // this subscription.
        LanguageChangedEventManager.AddListener(LocalizationManager.GetSharedInstance(), this);
    }

    public void Dispose()
    {
        Dispose2(true);
        GC.SuppressFinalize(this);
    }

    protected void Dispose2(bool disposing)
    {
        if (disposing)
            LanguageChangedEventManager.RemoveListener(LocalizationManager.GetSharedInstance(), this);
    }

    public object Value
    {
        get { return LocalizationManager.GetSharedInstance().GetLocalizedValue(key); }
    }

    public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
    {
        // Events from any other manager return false, which tells WPF they were not handled.
        if (managerType == typeof(LanguageChangedEventManager))
        {
            OnLanguageChanged(sender, e);
            return true;
        }
        return false;
    }

    private void OnLanguageChanged(object sender, EventArgs e)
    {
        // The argument names the property to re-read, which makes bound targets fetch Value again.
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(StringTable.Get(-270940251)));
    }

    public event PropertyChangedEventHandler PropertyChanged;
}

internal sealed class LocalizationManager
{
    private static LocalizationManager sharedInstance;

    private event EventHandler LanguageChanged;

    public void AddHandler(EventHandler handler)
    {
        LanguageChanged += handler;
    }

    public void RemoveHandler(EventHandler handler)
    {
        LanguageChanged -= handler;
    }

    public static LocalizationManager GetSharedInstance()
    {
        if (sharedInstance == null)
            sharedInstance = new LocalizationManager();
        return sharedInstance;
    }

    public object GetLocalizedValue(string key)
    {
        // The lookup always uses the invariant culture. A missing or whitespace-only resource
        // falls back to the key itself, which is then decrypted the same way.
        string value = Localizer.GetResourceManager().GetString(key, CultureInfo.InvariantCulture);
        if (string.IsNullOrWhiteSpace(value))
            value = key;
        return CryptoHelper.Decrypt(value, CryptoHelper.GetDefaultKey());
    }
}
