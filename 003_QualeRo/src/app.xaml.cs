using System.Windows;

using QualeRo.Presenters;
using QualeRo.Services;
using QualeRo.Settings;
using QualeRo.Views;

namespace QualeRo
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    internal sealed partial class App : Application
    {
        /// <summary>
        /// Creates the tray icon and its presenter when the WPF loop starts and hands both to
        /// QualeRoApplication, whose timers, notification loop and browser callbacks use them. The
        /// user is signed in with a sign-in file or with a stored session token; the file is read
        /// first because the tray menu is built from Store.IsSignedInByFile.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            bool signedIn = IxritraIDUtil.SignedInByFile() || Store.Instance.Token != null;
            var view = new SystemTrayIcon(signedIn);
            var presenter = new SystemTrayPresenter(view, signedIn) { SessionToken = Store.Instance.Token };
            view.Presenter = presenter;

            QualeRoApplication.systemTrayIconView = view;
            QualeRoApplication.SystemTrayIconPresenter.Value = presenter;
        }
    }
}
