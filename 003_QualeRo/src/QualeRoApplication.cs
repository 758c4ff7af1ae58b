/*
 * Runs a single-instance Windows tray process. On a normal launch it loads settings and logging,
 * registers its URL protocols and autostart entry, and starts a local server and a set of
 * dispatcher timers. It then blocks in the WPF application loop until shutdown, after which
 * everything is stopped. Browser callbacks arrive as later launches of the same executable; the
 * single-instance base class forwards their command lines to the running process, where they
 * complete sign-in, sign-out, entitlement selection or a generic browser request. The timers share
 * the tray presenter held in a static holder and mostly skip their work when it is not connected;
 * they renew the session and access token, check for updates, record system information and
 * reconcile compliance records for open applications. A separate background loop polls
 * notifications, passing along a cursor it keeps between calls.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

using QualeRo.Loaders;
using QualeRo.Models;
using QualeRo.Presenters;
using QualeRo.Services;
using QualeRo.Settings;
using QualeRo.Utils;
using QualeRo.Views;

using Microsoft.VisualBasic.ApplicationServices;
using Microsoft.Win32;

using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;
using log4net.Repository.Hierarchy;

using Debug = System.Diagnostics.Debug;
using Application = System.Windows.Application;


namespace QualeRo
{
    /// <summary>
    /// Derives from the Visual Basic application base so that single-instance handling comes from
    /// the framework. All state here is static, so the timer handlers, the notification loop and
    /// StopApplication share the same server, timers and presenter holder.
    /// </summary>
    class QualeRoApplication : WindowsFormsApplicationBase
    {
        #region public members
        
        /// <summary>
        /// Holds the WPF App; LaunchUI sets its Value and runs it.
        /// </summary>
        internal static ValueHolder<App> MainApplication = new ValueHolder<App>();

        /// <summary>
        /// The tray presenter used by every timer handler and by the browser callbacks; ClearUI
        /// sets its Value to null on shutdown, while the holder itself stays.
        /// </summary>
        internal static ValueHolder<SystemTrayPresenter> SystemTrayIconPresenter = new ValueHolder<SystemTrayPresenter>();
        #endregion

        #region private static members

        /// <summary>
        /// Logger used throughout; LoadLogConfiguration replaces its appenders before the first
        /// message is written.
        /// </summary>
        private static ILog log = LogManager.GetLogger(typeof(QualeRoApplication));

        /// <summary>
        /// Internal so it can be set outside this class; here it is only read by the
        /// software-update and notification code, then hidden and cleared by ClearUI.
        /// </summary>
        internal static SystemTrayIcon systemTrayIconView = null;
        /// <summary>
        /// Started on a thread-pool thread by InitializeService; its pipe name and port feed the
        /// memory map, and the compliance timer calls its LocalServiceHandler.
        /// </summary>
        private static LocalServer server = null;
        private static MemoryMapInstance memoryMap = null;
        private static ExitInstance exitInstance = null;

        /// <summary>
        /// Each timer below is created by a Create method during StartApplication and stopped and
        /// nulled by the matching Stop method, so a second Stop call does nothing.
        /// </summary>
        private static DispatcherTimer sessionUpdateTimer = null;
        private static DispatcherTimer accessTokenUpdateTimer = null;
        private static DispatcherTimer systemInformationTimer = null;
        private static DispatcherTimer softwareUpdateAndNotificationTimer = null;
        private static DispatcherTimer complianceTimer = null;
        private static DispatcherTimer complianceCheckForEmptyTimer = null;
        private static DispatcherTimer licenseChangeCheckTimer = null;
        private static DispatcherTimer removeClosedAppLicensesTimer = null;

        /// <summary>
        /// Created once for the process; StopApplication cancels it to end the notification polling
        /// loop.
        /// </summary>
        private static CancellationTokenSource notificationCancellationTokenSource = new CancellationTokenSource();
        private static DateTime lastNotificationCheck = DateTime.MinValue;

        /// <summary>
        /// Language passed by the installer or uninstaller with -hint_language; ChooseLanguageToUse
        /// applies it only when no language is stored.
        /// </summary>
        private static string hintLanguage = null;
        #endregion

        public QualeRoApplication()
        {
            // The constructor runs before OnStartup, so TLS, logging, settings and translation are
            // ready before any command-line argument is read or any message box is shown.
            GlobalInitialize();

            // With single-instance mode on, a later launch of the executable does not start a
            // second copy; its command line is delivered to OnStartupNextInstance in this process.
            IsSingleInstance = true;
        }

        protected override bool OnStartup(Microsoft.VisualBasic.ApplicationServices.StartupEventArgs e)
        {
            // When no argument ends the run, the language is chosen, StartApplication blocks in
            // the WPF loop until shutdown, and only then does StopApplication release the timers,
            // server and UI.
            if (!HandleCommandLine(e.CommandLine.ToArray()))
            {
                ChooseLanguageToUse();
                StartApplication();
                StopApplication();
            }
            else
            {
                // Command line argument warrented end of run.
                log.Warn(_n($"Handled command line arguments - {e.CommandLine}"));
            }

            // If false is return, this process end, otherwise this process goes
            // on to fire Startup event. Since we handle our own UI and never want 
            // Startup event to be called, we simply return false here.
            return false;
        }

        /// <summary>
        /// Handles each forwarded launch. The method is async void, so every failure is caught and
        /// logged here, including a request that is not a valid absolute URI.
        /// </summary>
        protected override async void OnStartupNextInstance(StartupNextInstanceEventArgs e)
        {
            if (e.CommandLine.Count > 1)
            {
                try
                {
                    // Only the second command-line entry is read. A request whose path is /login
                    // or /logout matches on the path alone, whatever its scheme or host; the
                    // entitlement callback is tested next, on scheme and host.
                    string request = e.CommandLine[1];
                    Uri requestUri = new Uri(request);
                    var queryString = requestUri.ParseQueryString();

                    if (string.Equals(requestUri.AbsolutePath, "/login", StringComparison.InvariantCultureIgnoreCase))
                    {
                        await await MainApplication.Value.Dispatcher.InvokeAsync(() => CompleteSignIn(queryString));
                    }
                    else if (string.Equals(requestUri.AbsolutePath, "/logout", StringComparison.InvariantCultureIgnoreCase))
                    {
                        MainApplication.Value.Dispatcher.Invoke(CompleteSignout);
                    }
                    else if (string.Equals(requestUri.Scheme, "com.garsavia.leapfrog", StringComparison.InvariantCultureIgnoreCase) &&
                             string.Equals(requestUri.Host, "entitlement-callback", StringComparison.InvariantCultureIgnoreCase))
                    {
                        LeapfrogEntitlementManager.Instance.CompleteSelection(queryString);
                    }
                    else
                    {
                        // A generic browser request may have been sent
                        GenericBrowserRequests.Instance.MatchResponse(request);
                    }
                }
                catch (Exception ex)
                {
                    log.Error(nameof(OnStartupNextInstance), ex);
                }
            }
        }

        /// <summary>
        /// Finishes the browser sign-in from the callback query. The sign-in transaction exchanges
        /// code and state; on success the tray presenter is connected with the returned e-mail and
        /// session token, otherwise the transaction's error is shown.
        /// </summary>
        private async Task CompleteSignIn(System.Collections.Specialized.NameValueCollection queryString)
        {
            string code = queryString["code"];
            string state = queryString["state"];
            string errorMessage = queryString["error_description"];
            // The method stops here only when the callback has no code but does have an error
            // description; a callback with neither still goes through the exchange below.
            if (string.IsNullOrWhiteSpace(code) && !string.IsNullOrWhiteSpace(errorMessage))
            {
                if (SystemTrayIconPresenter != null)
                {
                    SystemTrayIconPresenter.Value.ShowMessageBox(_("Sign In"),
                        errorMessage, MessagePresenter.Buttons.OK);
                }
                log.Error("Sign in failure: " + errorMessage);
                return;
            }

            SignInTransaction signInTransaction = TransactionFactory.Instance.MakeSignInTransaction();
            await signInTransaction.SingleSignOnAsync(code, state);
            // The transaction's properties are read only after the await above completes, since
            // they hold the outcome of this exchange.
            bool signedIn = signInTransaction.IsSignedIn;
            string email = signInTransaction.Email;
            string error = signInTransaction.CurrentError;
            SessionToken sessionToken = signInTransaction.CurrentSessionToken;

            if (signedIn)
            {
                if (SystemTrayIconPresenter != null)
                {
                    SystemTrayIconPresenter.Value.Connect(email, sessionToken);
                }
            }
            else if (!string.IsNullOrWhiteSpace(error))
            {
                if (SystemTrayIconPresenter != null)
                {
                    SystemTrayIconPresenter.Value.ShowMessageBox(_("Sign In"),
                        error, MessagePresenter.Buttons.OK);
                }
                log.Error("Sign in failure: " + error);
            }
        }

        private void CompleteSignout()
        {
            // We are simply removing the session but keeping the token
            IxritraIDUtil.ClearSession();

            if (SystemTrayIconPresenter != null)
            {
                SystemTrayIconPresenter.Value.Disconnect();
            }
        }

        /// <summary>
        /// Must run after HandleCommandLine, which has already stored any explicit -language value.
        /// The order of preference is therefore the stored or passed language, then the installer
        /// hint, then English. For example, with no stored language and a hint of fr the result is
        /// "fr"; with neither it is "en".
        /// </summary>
        private static void ChooseLanguageToUse()
        {
            if (string.IsNullOrWhiteSpace(Store.Instance.Language))
            {
                // The language is not set, but we might have a preference
                // from the installer language
                if (!string.IsNullOrWhiteSpace(hintLanguage))
                {
                    Store.Instance.Language = hintLanguage;
                }
                else
                {
                    // Just make it up
                    Store.Instance.Language = "en";
                }
            }
        }

        private static void GlobalInitialize()
        {
            // Restricts every connection made through ServicePointManager in this process to TLS
            // 1.1 or 1.2; it is set first so that no request is made before it applies.
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;

            // Logging is configured before anything logs, and settings are loaded before
            // translation is initialized.
            LoadLogConfiguration();

            log.Info("Initializing Garsavia Connector...");

            LoadSettings();

            InitializeTranslation();
        }

        /// <summary>
        /// Replaces any existing appenders with one size-rolling file in the settings directory,
        /// named after the Windows session id. Instances in different sessions on one machine
        /// therefore write separate files, for example GC-2.log for session 2.
        /// </summary>
        private static void LoadLogConfiguration()
        {
            var hierarchy = (Hierarchy)LogManager.GetRepository();
            hierarchy.Root.RemoveAllAppenders();

            RollingFileAppender fileAppender = new RollingFileAppender();
            fileAppender.File = Path.Combine(StoreHelpers.SettingsDir,
                string.Format("GC-{0}.log", Process.GetCurrentProcess().SessionId));
            fileAppender.AppendToFile = true;
            fileAppender.StaticLogFileName = true;
            // 5 × 1024 × 1024 = 5,242,880 bytes. With three backups, at most four files of about 5
            // MB each, roughly 20 MB per session, are kept.
            fileAppender.MaxFileSize = 5 * 1024 * 1024;
            fileAppender.RollingStyle = RollingFileAppender.RollingMode.Size;
            fileAppender.MaxSizeRollBackups = 3;

            PatternLayout patternLayout = new PatternLayout();
            // Each entry gives the date, the thread, the level padded to five characters, the
            // logger name padded to ten, and the message followed by a blank line.
            patternLayout.ConversionPattern = "%d [%2%t] %-5p [%-10c]   %m%n%n";
            patternLayout.ActivateOptions();
            fileAppender.Layout = patternLayout;
            fileAppender.ActivateOptions();

            // Attaches the configured appender to the root logger emptied above, so appenders are
            // not doubled.
            BasicConfigurator.Configure(fileAppender);
        }

        private static void InitializeTranslation()
        {
            Translate.Init();
            Translate.RefreshCurrentUIThreadCulture();
        }


        /// <summary>
        /// Returns true only when an argument means this run does a single job and does not start
        /// the tray application. The -language and -hint_language values are stored either way and
        /// never end the run on their own.
        /// </summary>
        private static bool HandleCommandLine(string[] args)
        {
            CommandLineArguments argsHelper = new CommandLineArguments(args);

            if (!String.IsNullOrEmpty(argsHelper["language"]))
            {
                Store.Instance.Language = argsHelper["language"];
            }

            // This is the language the installer or uninstaller used - it is a best guess
            // as to the language we ought to use
            if (!string.IsNullOrEmpty(argsHelper["hint_language"]))
            {
                hintLanguage = argsHelper["hint_language"];
            }

            string containingDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            // A flag counts as given whenever the indexer returns anything but null.
            if (argsHelper["uninstall"] != null)
            {
                // Starts the installer that sits beside this executable in uninstall mode with the
                // chosen language, then kills this process.
                Process.Start(Path.Combine(containingDir, Constant.InstallerExe),
                    string.Format("-uninstall -language={0}", Store.Instance.Language));
                Process.GetCurrentProcess().Kill();
                return true; // handled
            }

            if (argsHelper["silent_uninstall"] != null)
            {
                Process.Start(Path.Combine(containingDir, Constant.InstallerExe),
                    string.Format("-silent_uninstall -language={0}", Store.Instance.Language));
                Process.GetCurrentProcess().Kill();
                return true; // handled
            }

            // Shows this machine's identifier as base64 in a modal window and ends the run once
            // the window is closed.
            if (argsHelper["identifier"] != null)
            {
                // This command line argument is use when a user has a computer ID clash.
                // An e-mail is sent to the user asking for them to run "GarsaviaConnector.exe -identifier"
                log.Warn("Machine Identifier");
                MachineIdentificationWindow window = new MachineIdentificationWindow(MachineIdentification.SingleIdentifierAsBase64());
                window.ShowDialog();
                log.Warn("Machine Identifier - End");
                return true; // handled
            }

            return false; // not handled
        }

        /// <summary>
        /// The order here matters. The service must be active before the memory map is built from
        /// its pipe name and port. The timers are created on this thread, so they tick on its
        /// dispatcher once the WPF loop runs. LaunchUI comes last because it blocks until shutdown.
        /// </summary>
        private static void StartApplication()
        {
            string version = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
            log.Info("Starting Garsavia Connector (" + version + ")...");

            // Registers the URL protocols that browser callbacks use to reach this executable.
            InitializeLogin();
            SetShortcutForGarsaviaConnector();
            InitializeWindowsStartup();
            InitializeService();
            InitializeMemoryMap();
            CreateSessionUpdateTimer();
            CreateAccessTokenTimer();
            CreateSoftwareUpdateTimer();
            CreateSystemInformationTimer();
            CreateComplianceTimers();
            CreateLicenseChangeCheckTimer();
            CreateRemoveClosedAppLicensesTimer();
            CreateNotificationThread();
            InitializeExitInstance();
            ActivityLogger.Start();
            LaunchUI();
        }

        /// <summary>
        /// Runs in the constructor. When the settings file cannot be loaded, the user is told and
        /// the process exits with code 0 before any command line is read.
        /// </summary>
        private static void LoadSettings()
        {
            if (!Store.Load())
            {
                log.Error(_n($"The settings file ({Store.SettingsFile}) is in use or not accessible, Garsavia Connector requires this access to this file in order to run correctly."));
                MessageBox.Show(string.Format(_("The settings file ({0}) is in use or not accessible, Garsavia Connector requires this access to this file in order to run correctly."), Store.SettingsFile), _("Garsavia Connector Error"));
                Environment.Exit(0);
            }
        }

        private static void CreateSessionUpdateTimer()
        {
            sessionUpdateTimer = new DispatcherTimer();
            sessionUpdateTimer.Tick += sessionUpdateTimer_Tick;
            // TimeSpan(0, 5, 0) is five minutes. A DispatcherTimer ticks on the dispatcher of the
            // thread that created it, so the handler runs on the UI thread, and only once the WPF
            // loop is running.
            sessionUpdateTimer.Interval = new TimeSpan(0, 5, 0);
            sessionUpdateTimer.Start();
        }

        private static void CreateAccessTokenTimer()
        {
            accessTokenUpdateTimer = new DispatcherTimer();
            accessTokenUpdateTimer.Tick += accessTokenTimer_Tick;
            accessTokenUpdateTimer.Interval = new TimeSpan(0, 10, 0);
            accessTokenUpdateTimer.Start();
        }

        private static void CreateSoftwareUpdateTimer()
        {
            softwareUpdateAndNotificationTimer = new DispatcherTimer();
            softwareUpdateAndNotificationTimer.Tick += softwareUpdateTimer_Tick;
            // Ten minutes; the update checks this timer runs are further limited by stored
            // timestamps to at most one per hour.
            softwareUpdateAndNotificationTimer.Interval = new TimeSpan(0, 10, 0);
            softwareUpdateAndNotificationTimer.Start();
        }

        private static void CreateSystemInformationTimer()
        {
            systemInformationTimer = new DispatcherTimer();
            systemInformationTimer.Tick += systemInformationTimer_Tick;
            // Two hours.
            systemInformationTimer.Interval = new TimeSpan(2, 0, 0);
            systemInformationTimer.Start();
        }

        private static void CreateComplianceTimers()
        {
            complianceTimer = new DispatcherTimer();
            complianceTimer.Tick += complianceTimer_Tick;
            // Five minutes for reconciling open applications.
            complianceTimer.Interval = new TimeSpan(0, 5, 0);
            complianceTimer.Start();

            complianceCheckForEmptyTimer = new DispatcherTimer();
            complianceCheckForEmptyTimer.Tick += complianceCheckForEmptyTimer_Tick;
            // Three hours for the empty-list clear.
            complianceCheckForEmptyTimer.Interval = new TimeSpan(3, 0, 0);
            complianceCheckForEmptyTimer.Start();
        }

        private static void CreateLicenseChangeCheckTimer()
        {
            licenseChangeCheckTimer = new DispatcherTimer();
            licenseChangeCheckTimer.Tick += licenseChangeCheckTimer_tick;
            // Thirty minutes.
            licenseChangeCheckTimer.Interval = new TimeSpan(0, 30, 0);
            licenseChangeCheckTimer.Start();
        }

        private static void CreateRemoveClosedAppLicensesTimer()
        {
            removeClosedAppLicensesTimer = new DispatcherTimer();
            removeClosedAppLicensesTimer.Tick += removeClosedAppLicenses_tick;
            // Four minutes.
            removeClosedAppLicensesTimer.Interval = new TimeSpan(0, 4, 0);
            removeClosedAppLicensesTimer.Start();
        }

        /// <summary>
        /// Every two hours, system information is recorded only while connected and with no view
        /// window open, and only after the server confirms the last session is still valid.
        /// </summary>
        private static async void systemInformationTimer_Tick(object sender, EventArgs e)
        {
            SystemTrayPresenter presenter = SystemTrayIconPresenter.Value;

            // Only record system information if the needed UI is not visible
            if (!WindowViewLoader.IsViewVisible && presenter.IsConnected)
            {
                await RecordSystemInformationIfApplicableAsync();
            }
        }

        private static async Task RecordSystemInformationIfApplicableAsync()
        {
            // The user-info-changed part of the validity check is not needed here and is
            // discarded.
            var (sessionValid, _) = await IxritraIDUtil.IsLastSessionStillValidAsync();
            if (sessionValid)
            {
                LogTransaction logTransaction = TransactionFactory.Instance.MakeLogTransaction();
                await logTransaction.RecordSystemInformationAsync();
            }
        }

        /// <summary>
        /// Every five minutes the session is renewed with the stored token. A failed renewal may
        /// sign the user out through TryClearSession; a successful one is followed by the validity
        /// and user-info check.
        /// </summary>
        private static async void sessionUpdateTimer_Tick(object sender, EventArgs e)
        {
            SystemTrayPresenter presenter = SystemTrayIconPresenter.Value;

            if (presenter.IsConnected)
            {
                if (!await CheckIfSessionNeededRenewalAsync(presenter))
                {
                    // We have the situation when lininternal cannot be access because XID
                    // is denying the machine. We should disconnect and sign out, unless
                    // it is just offline. Easier to test for offline, because we can punt
                    // on a longer timeout.
                    await TryClearSession(presenter);
                }
                else
                {
                    await CheckIfSessionInfoChangedAsync(presenter);
                }
            }
        }

        /// <summary>
        /// Every ten minutes the access token is renewed. When renewal fails and the session was
        /// reported cleared, the presenter signs out before TryClearSession disconnects locally. On
        /// success, the same validity check as the session timer runs.
        /// </summary>
        private static async void accessTokenTimer_Tick(object sender, EventArgs e)
        {
            SystemTrayPresenter presenter = SystemTrayIconPresenter.Value;

            if (presenter.IsConnected)
            {
                var (success, sessionCleared) = await CheckIfAccessTokenNeededRenewalAsync(presenter);
                if (!success)
                {
                    if (sessionCleared)
                    {
                        await presenter.SignOutAsync(ClientApplicationType.Unknown);
                    }
                    await TryClearSession(presenter);
                }
                else
                {
                    await CheckIfSessionInfoChangedAsync(presenter);
                }
            }
        }

        /// <summary>
        /// While connected, this only raises a flag on EntitlementManager every 30 minutes; any
        /// licence-change work belongs to EntitlementManager.
        /// </summary>
        private static void licenseChangeCheckTimer_tick(object sender, EventArgs e)
        {
            // small sanity check

            if (SystemTrayIconPresenter.Value.IsConnected)
                EntitlementManager.CheckLicenseChange = true;
        }


        /// <summary>
        /// Clears the local session and disconnects only when no view window is open, the presenter
        /// is still connected and the site answers as online. A renewal failure while offline
        /// therefore keeps the user signed in, and the next tick tries again.
        /// </summary>
        private static async Task TryClearSession(SystemTrayPresenter presenter)
        {
            if (!WindowViewLoader.IsViewVisible && presenter.IsConnected)
            {
                bool isOnline = await IxritraIDUtil.IsSiteOnlineAsync();

                if (isOnline)
                {
                    log.Info(_n("Clearing session and disconnecting"));
                    IxritraIDUtil.ClearSession();
                    presenter.Disconnect();
                }
            }
        }

        /// <summary>
        /// When the last session is no longer valid, the presenter is disconnected and a new
        /// sign-in is started. A change in user information refreshes the view, and both can happen
        /// on the same call.
        /// </summary>
        private static async Task CheckIfSessionInfoChangedAsync(SystemTrayPresenter presenter)
        {
            var (sessionValid, userInfoChanged) = await IxritraIDUtil.IsLastSessionStillValidAsync();
            if (!sessionValid)
            {
                presenter.Disconnect();
                await presenter.SignInAsync(ClientApplicationType.Unknown);
            }
            if (userInfoChanged)
            {
                presenter.UpdateView();
            }
        }

        /// <summary>
        /// True when the session for the stored token was renewed.
        /// </summary>
        private static async Task<bool> CheckIfSessionNeededRenewalAsync(SystemTrayPresenter presenter)
        {
            var res = await IxritraIDUtil.RenewSessionAsync(Store.Instance.Token);
            return res;
        }

        /// <summary>
        /// Passes the access-token renewal result through unchanged: whether it succeeded, and
        /// whether the session was cleared.
        /// </summary>
        private static async Task<(bool success, bool sessionCleared)> CheckIfAccessTokenNeededRenewalAsync(SystemTrayPresenter presenter)
        {
            var (success, sessionCleared) = await IxritraIDUtil.RenewAccessTokenAsync(Store.Instance.Token);
            return (success, sessionCleared);
        }

        /// <summary>
        /// Every ten minutes, while connected and with no view window open, the connector's own
        /// update check runs first and the application software check second.
        /// </summary>
        private static async void softwareUpdateTimer_Tick(object sender, EventArgs e)
        {
            SystemTrayPresenter presenter = SystemTrayIconPresenter.Value;

            // Only look for updates if the needed UI or XIDConnect are not visible
            if (!WindowViewLoader.IsViewVisible && presenter.IsConnected)
            {
                await CheckForQualeRoUpdatesAsync();
                await CheckForSoftwareUpdatesAsync();
            }
        }

        /// <summary>
        /// Runs at most once an hour by the stored timestamp. With the timer at ten minutes, a
        /// check at 10:00 next runs on the first tick after 11:00, since exactly 60 minutes does
        /// not pass the test. The timestamp is saved whether or not an update was found or
        /// installed.
        /// </summary>
        private static async Task CheckForQualeRoUpdatesAsync()
        {
            // checks the garsavia connector app
            if ((DateTime.Now - Store.Instance.LastUpdateCheck).TotalMinutes > 60)
            {
                QualeRoUpdateTransaction updateTransaction = TransactionFactory.Instance.MakeQualeRoUpdateTransaction();

                if (await updateTransaction.CheckForUpdate())
                {
                    // There is an update, download it and update ourself in the
                    // background. Note that we cannot check for the success of
                    // downloading the update.
                    if (await updateTransaction.DownloadUpdate())
                    {
                        updateTransaction.Update();
                    }
                }
                Store.Instance.LastUpdateCheck = DateTime.Now;
                Store.Save();
            }
        }

        /// <summary>
        /// Postponing works by storing a check time in the future. With a setting of 2 days, a
        /// check at Monday 10:00 stores Wednesday 10:00, so the difference stays negative until
        /// then and the next check waits for the first tick after Wednesday 11:00. With a setting
        /// of zero or less, the window is never shown from here.
        /// </summary>
        private static Task CheckForSoftwareUpdatesAsync()
        {
            // checks the softwares
            if (Store.Instance.NumberOfDaysToPostponeSoftwareUpdateCheck > 0)
            {
                if ((DateTime.Now - Store.Instance.LastSoftwareUpdateCheck).TotalMinutes > 60)
                {
                    Store.Instance.LastSoftwareUpdateCheck = DateTime.Now.AddDays(Store.Instance.NumberOfDaysToPostponeSoftwareUpdateCheck);
                    Store.Save();
                    // The task is returned so the caller awaits the window's own update check.
                    return systemTrayIconView.ShowSoftwareUpdateWindowIfUpdatesAreAvailableAsync();
                }
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Runs the polling loop as a task on the default scheduler, outside the dispatcher, until
        /// the shared token is cancelled; cursor and the time markers exist only inside this loop.
        /// </summary>
        private static void CreateNotificationThread()
        {
            Task.Factory.StartNew(async () =>
            {
                // The cursor returned by each successful poll is passed to the next one, starting
                // from null.
                string cursor = null;

                // Only notifications created after this time are shown as pop-ups, so ones from
                // before the loop started, or already shown after an earlier poll, are not shown
                // again. The marker moves forward after each successful poll.
                DateTime currentCheck = DateTime.UtcNow;
                DateTime lastNotificationsCall = DateTime.MinValue;

                // Execute tasks until cancellation is requested
                while (!notificationCancellationTokenSource.Token.IsCancellationRequested)
                {
                    try
                    {
                        // Only look for new notifications if the needed UI or XIDConnect are not visible
                        if (!WindowViewLoader.IsViewVisible && SystemTrayIconPresenter.Value?.IsConnected == true && !IxritraIDUtil.SignedInByFile())
                        {
                            NotificationTransaction notificationTransaction = TransactionFactory.Instance.MakeNotificationTransaction();
                            lastNotificationsCall = DateTime.UtcNow;
                            var (gotNotifications, areThereUnread, newCursor) = await notificationTransaction.GetPollNotificationsAsync(cursor);
                            if (gotNotifications)
                            {
                                cursor = newCursor;
                                systemTrayIconView.ShowNotificationIcon(areThereUnread);
                                systemTrayIconView.ShowNotifications(notificationTransaction.CurrentNotifications.Where(x => x.created_at > currentCheck).ToList());
                                currentCheck = DateTime.UtcNow;
                                // After a poll that returned notifications, the loop polls again
                                // straight away.
                                continue;
                            }
                        }
                        else
                        {
                            Thread.Sleep(60_000);
                            continue;
                        }

                        // After an empty poll that started less than two minutes ago, the loop
                        // pauses ten minutes. For example, a poll started at 12:00:00 that returns
                        // empty at 12:00:30 sleeps until 12:10:30, while one that took three
                        // minutes is repeated at once. Cancellation is only seen at the top of the
                        // loop, after any sleep ends.
                        if (lastNotificationsCall.AddMinutes(2) > DateTime.UtcNow)
                        {
                            // Little bit of sleep here to ensure that we don't go too hard on the server
                            Thread.Sleep(600_000);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors are logged and the loop waits before its next pass.
                        log.Error("QualeRo::WriteToFile", ex);
                        Thread.Sleep(60_000);
                    }
                }
            }, notificationCancellationTokenSource.Token, TaskCreationOptions.LongRunning, TaskScheduler.Default);
        }

        /// <summary>
        /// Every five minutes, reconciles compliance records with the tracked open applications.
        /// The list is copied under the lock because the awaited calls below cannot run inside a
        /// lock statement. Each entry is handled on its own, so one failure does not stop the rest.
        /// </summary>
        private static async void complianceTimer_Tick(object sender, EventArgs e)
        {
            SortedList<string, Tuple<int, string, string, bool, Dictionary<string,string>>> listOfOpenApps;

            lock (ComplianceStore.OpenApplications)
            {
                listOfOpenApps = new SortedList<string, Tuple<int, string, string, bool, Dictionary<string, string>>>(ComplianceStore.OpenApplications.ListOfOpenApplications);
            }

            foreach (var openApp in listOfOpenApps)
            {
                try
                {
                    // An entry whose Item4 is false is passed to openComplianceAsync with Item2,
                    // Item3, the process id in Item1 and the Item5 dictionary.
                    if (openApp.Value.Item4 == false)
                    {
                        await server.LocalServiceHandler.openComplianceAsync(
                            openApp.Value.Item2, openApp.Value.Item3, openApp.Value.Item1, openApp.Value.Item5, System.Threading.CancellationToken.None);
                    }

                    bool needed_close_compliance = false;
                    // GetProcessById throws when no process with that id is running, so it is the
                    // catch that marks an exited application for closing.
                    try
                    {
                        if (Process.GetProcessById(openApp.Value.Item1) == null)
                        {
                            needed_close_compliance = true;
                        }
                    }
                    catch
                    {
                        needed_close_compliance = true;
                    }

                    if (needed_close_compliance)
                    {
                        await server.LocalServiceHandler
                                .closeComplianceAsync(
                                    openApp.Value.Item2, openApp.Value.Item1, 
                                    System.Threading.CancellationToken.None);
                    }
                }
                catch (Exception)
                {
                    // Another instance of the GC may have deleted the entry from the
                    // compliance dictionary. Anything else, we can't do much about it.
                }
            }
        }

        /// <summary>
        /// Every four minutes, asks ActiveApplicationsManager to release licences held for process
        /// ids that are no longer running; failures are only logged as warnings.
        /// </summary>
        private static async void removeClosedAppLicenses_tick(object sender, EventArgs e)
        {
            try
            {
                await ActiveApplicationsManager.CleanupLicensesFromClosedPidsAsync();
            }
            catch (Exception ex)
            {
                // This may have occurred because the machine is off-line, in which case
                // We'll just ignore the error and assume the server knows what's going on.
                // Of course the connect would have no local licenses either.
                log.Warn(nameof(removeClosedAppLicenses_tick), ex);
            }
        }

        /// <summary>
        /// Every three hours, when no application is tracked but one has been opened since the last
        /// reset, asks the server, if online, to clear all compliance records for this machine's
        /// identifier.
        /// </summary>
        private static async void complianceCheckForEmptyTimer_Tick(object sender, EventArgs e)
        {
            bool hasOpenedApplication = false;
            SortedList<string, Tuple<int, string, string, bool, Dictionary<string, string>>> listOfOpenApps;

            // Both values are read under one lock, so the decision rests on a single consistent
            // snapshot.
            lock (ComplianceStore.OpenApplications)
            {
                hasOpenedApplication = ComplianceStore.OpenApplications.HasOpenedApplication;
                listOfOpenApps = new SortedList<string, Tuple<int, string, string, bool, Dictionary<string, string>>>(ComplianceStore.OpenApplications.ListOfOpenApplications);
            }

            if (!listOfOpenApps.Any() && hasOpenedApplication)
            {
                try
                {
                    if (await IxritraIDUtil.IsSiteOnlineAsync())
                    {
                        using (var client = XIDClientFactory.MakeClient())
                        {
                            await client.ComplianceClearAsync(Store.Instance.Token, MachineIdentification.SingleIdentifierAsBase64());
                            log.Info(_n("Clear all compliance records"));
                        }
                    }
                }
                catch (Exception ex)
                {
                    log.Warn("complianceCheckForEmptyTimer", ex);
                }

                // The list is checked again under the lock because an application may have
                // registered while the server call was awaited; only a still-empty list resets the
                // flag.
                lock (ComplianceStore.OpenApplications)
                {
                    if (ComplianceStore.OpenApplications.ListOfOpenApplications.Count == 0)
                    {
                        ComplianceStore.OpenApplications.HasOpenedApplication = false;
                    }
                }
            }
        }

        /// <summary>
        /// Stopping and then nulling the field makes this, and each Stop method below, do nothing
        /// on a second call.
        /// </summary>
        private static void StopSessionUpdateTimer()
        {
            if (sessionUpdateTimer != null)
            {
                sessionUpdateTimer.Stop();
                sessionUpdateTimer = null;
            }
        }

        private static void StopAccessTokenUpdateTimer()
        {
            if (accessTokenUpdateTimer != null)
            {
                accessTokenUpdateTimer.Stop();
                accessTokenUpdateTimer = null;
            }
        }

        private static void StopSystemInformationTimer()
        {
            if (systemInformationTimer != null)
            {
                systemInformationTimer.Stop();
                systemInformationTimer = null;
            }
        }

        private static void StopSoftwareUpdateAndNotificationTimer()
        {
            if (softwareUpdateAndNotificationTimer != null)
            {
                softwareUpdateAndNotificationTimer.Stop();
                softwareUpdateAndNotificationTimer = null;
            }
        }

        private static void StopComplianceTimer()
        {
            if (complianceTimer != null)
            {
                complianceTimer.Stop();
                complianceTimer = null;
            }
            if (complianceCheckForEmptyTimer != null)
            {
                complianceCheckForEmptyTimer.Stop();
                complianceCheckForEmptyTimer = null;
            }
        }

        private static void StopLicenseChangeCheckTimer()
        {
            if (licenseChangeCheckTimer != null)
            {
                licenseChangeCheckTimer.Stop();
                licenseChangeCheckTimer = null;
            }
        }

        private static void StopRemoveClosedAppLicensesTimer()
        {
            if (removeClosedAppLicensesTimer != null)
            {
                removeClosedAppLicensesTimer.Stop();
                removeClosedAppLicensesTimer = null;
            }
        }

        /// <summary>
        /// Polls every 100 ms for up to 100 tries, about 10 seconds, and ends early when the server
        /// reports it is active or hit a start exception. A start exception takes precedence over a
        /// timeout in the message shown.
        /// </summary>
        private static void WaitForServiceToBeActive()
        {
            // Wait until server is active before registering with it
            int count = 100;
            while (!server.IsActive && !server.HasExceptionDuringStart && count > 0) // 10 second time out
            {
                System.Threading.Thread.Sleep(100);
                --count;
            }

            if (server.ExceptionDuringStart != null)
            {
                log.Error(_n($"Failed to start Garsavia Connector service: {server.ExceptionDuringStart.Message}."));
                MessageBox.Show(string.Format(_("Failed to start Garsavia Connector service: {0}."), server.ExceptionDuringStart.Message), _("Garsavia Connector"),
                    MessageBoxButton.OK, MessageBoxImage.Error);
                Environment.Exit(0);
            }
            else if (!server.IsActive)
            {
                log.Error(_n("Failed to start communication channel for Garsavia Connector service."));
                MessageBox.Show(_("Failed to start communication channel for Garsavia Connector service."), _("Garsavia Connector"),
                    MessageBoxButton.OK, MessageBoxImage.Error);
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// Must run after InitializeService, since it reads the server's pipe name and port.
        /// </summary>
        private static void InitializeMemoryMap()
        {
            memoryMap = new MemoryMapInstance(server.PipeName, server.Port);
            memoryMap.Start();
        }

        private static void InitializeExitInstance()
        {
            exitInstance = new ExitInstance();
            exitInstance.Start();
        }

        /// <summary>
        /// The server starts on a thread-pool thread while this thread waits in
        /// WaitForServiceToBeActive, so startup continues only once the server is active or has
        /// failed.
        /// </summary>
        private static void InitializeService()
        {
            server = new LocalServer();
            ThreadPool.QueueUserWorkItem(new WaitCallback(StartService));
            WaitForServiceToBeActive();
        }

        /// <summary>
        /// For each of the two URL schemes, checks the per-user registration under
        /// HKEY_CURRENT_USER\Software\Classes. If any value differs from what this executable
        /// expects, the whole key is rewritten, so that opening such a URL launches this executable
        /// with the URL as its argument.
        /// </summary>
        private static void InitializeLogin()
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                string applicationPath = Environment.ProcessPath;
                // Same String is used in Leapfrog and to Identify our login.
                string urlProtocolMarker = "URL Protocol";
                string friendlyNameMarker = "FriendlyAppName";

                foreach (var protocolName in new string[] { "com.garsavia.connector", "com.garsavia.leapfrog" })
                {
                    string defaultName = "URL:" + protocolName + " Protocol";
                    // ",1" selects the icon with index 1 in the executable's resources.
                    string defaultIconPath = applicationPath + ",1";
                    // The command quotes both the executable path and %1, which Windows replaces
                    // with the URL being opened.
                    string defaultCommand = $"\"{applicationPath}\" \"%1\"";
                    string fridendlyName = "Garsavia Connector";

                    string keyPath = $"{Registry.CurrentUser.Name}\\Software\\Classes\\{protocolName}";
                    string subKeyPathIcon = $"{keyPath}\\DefaultIcon";
                    string subKeyPath1 = $"{keyPath}\\shell";
                    string subKeyPath2 = $"{keyPath}\\shell\\open";
                    string subKeyPath3 = $"{keyPath}\\shell\\open\\command";

                    bool writeKeys = false;
                    try
                    {
                        using (RegistryKey mainKey = Registry.CurrentUser.OpenSubKey($"Software\\Classes\\{protocolName}", true))
                        {
                            if (mainKey != null)
                            {
                                // Registry.GetValue returns the given default when the key exists
                                // but the value does not, and null when the key itself is missing.
                                // Most defaults equal the expected values, so a missing value
                                // passes, but the friendly name's empty default forces a rewrite.
                                // A missing subkey reads null, which fails for the icon and
                                // command but passes for shell and shell\open, whose default
                                // values must be absent.
                                string currentDefaultName = (string)Registry.GetValue(keyPath, string.Empty, defaultName);
                                string currentURLMarker = (string)Registry.GetValue(keyPath, urlProtocolMarker, string.Empty);
                                string currentIconPath = (string)Registry.GetValue(subKeyPathIcon, string.Empty, defaultIconPath);
                                string currentFriendlyName = (string)Registry.GetValue(subKeyPath2, friendlyNameMarker, string.Empty);
                                string currentSubPath1 = (string)Registry.GetValue(subKeyPath1, string.Empty, null);
                                string currentSubPath2 = (string)Registry.GetValue(subKeyPath2, string.Empty, null);
                                string currentCommand = (string)Registry.GetValue(subKeyPath3, string.Empty, defaultCommand);          

                                if (currentDefaultName != defaultName ||
                                    currentURLMarker != string.Empty ||
                                    currentIconPath != defaultIconPath ||
                                    currentSubPath1 != null ||
                                    currentSubPath2 != null ||
                                    currentCommand != defaultCommand ||
                                    currentFriendlyName != fridendlyName)
                                {
                                    writeKeys = true;
                                }
                            }

                            if (mainKey == null || writeKeys == true)
                            {
                                // DeleteSubKeyTree first removes every stale value and subkey, so
                                // the tree is rebuilt only from the values written below.
                                if (writeKeys)
                                {
                                    // Remove the existing registry entries as we need to modify ours
                                    Registry.CurrentUser.DeleteSubKeyTree($"Software\\Classes\\{protocolName}");
                                }

                                using (RegistryKey key = Registry.CurrentUser.CreateSubKey($"Software\\Classes\\{protocolName}"))
                                {
                                    Registry.SetValue(key.Name, string.Empty, defaultName);
                                    key.SetValue(urlProtocolMarker, string.Empty);
                                }

                                using (RegistryKey key = Registry.CurrentUser.CreateSubKey($"Software\\Classes\\{protocolName}\\DefaultIcon"))
                                {
                                    Registry.SetValue(key.Name, string.Empty, defaultIconPath);
                                }

                                // Creates shell with no default value, matching the null read
                                // expected above.
                                using (Registry.CurrentUser.CreateSubKey($"Software\\Classes\\{protocolName}\\shell"))
                                {
                                }

                                using (RegistryKey key = Registry.CurrentUser.CreateSubKey($"Software\\Classes\\{protocolName}\\shell\\open"))
                                {
                                    key.SetValue(friendlyNameMarker, fridendlyName);
                                }

                                using (RegistryKey key = Registry.CurrentUser.CreateSubKey($"Software\\Classes\\{protocolName}\\shell\\open\\command"))
                                {
                                    Registry.SetValue(key.Name, string.Empty, defaultCommand);
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // A registry failure for one scheme is logged and the next scheme is still
                        // tried.
                        log.Error(_n($"Failed with Registry {e.Message}."));
                    }
                }
            }
        }

        /// <summary>
        /// Copies the shortcut file shipped next to the executable into a fixed subfolder of the
        /// all-users Start menu Programs folder. The folder is created if needed and any existing
        /// copy is overwritten; any failure, such as missing write access, is logged and startup
        /// continues.
        /// </summary>
        private static void SetShortcutForGarsaviaConnector()
        {
            string applicationPath = Assembly.GetExecutingAssembly().Location;
            string programsListPathBase = Environment.GetFolderPath(Environment.SpecialFolder.CommonPrograms);
            string shortcutName = @"Garsavia Connector.lnk";
            string subFolderName = "Garsavia";
            string directoryPath = Path.GetDirectoryName(applicationPath);
            string programsListPath = Path.Combine(programsListPathBase, subFolderName);
            try
            {
                string appShortcutPath = Path.Combine(directoryPath, shortcutName);
                string programsShortcutPath = Path.Combine(programsListPath, shortcutName);
                Directory.CreateDirectory(programsListPath);
                File.Copy(appShortcutPath, programsShortcutPath, true);
            }
            catch (Exception e)
            {
                log.Error(_n($"Failed with Creating shortcut in Program list {e.Message}."));
            }
        }

        /// <summary>
        /// Keeps one value in the per-user Run key pointing at this executable. An absent or blank
        /// value is written, a value naming another path is deleted and rewritten, and a value that
        /// already matches is left alone.
        /// </summary>
        private static void InitializeWindowsStartup()
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                string applicationPath = Environment.ProcessPath;
                string subKeyPath = $@"Software\Microsoft\Windows\CurrentVersion\Run";
                string value = "GarsaviaConnector";
                string filePath = $@"{Registry.CurrentUser.Name ?? ""}\{subKeyPath}";
                bool writeNewEntry = false;
                try
                {
                    using (RegistryKey key = Registry.CurrentUser.OpenSubKey(subKeyPath, true))
                    {
                        // Get the current value
                        string currentValue = (string)Registry.GetValue(filePath, value, string.Empty);
                        // Are we undergoing a Dev to Master name change? 
                        if (!string.IsNullOrWhiteSpace(currentValue) && currentValue != applicationPath)
                        {
                            // Yes, be-zen all entries
                            writeNewEntry = true;
                        }

                        // Is this the case where no entry exists or we are being asked to change an entry?
                        if (string.IsNullOrWhiteSpace(currentValue) || (writeNewEntry == true))
                        {
                            if (writeNewEntry)
                            {
                                key.DeleteValue(value);
                            }

                            using (RegistryKey key2 = Registry.CurrentUser.CreateSubKey($@"{subKeyPath}"))
                            {
                                key2.SetValue(value, applicationPath);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    log.Error(_n($"Failed with Registry {e.Message}."));
                }
            }
        }

        /// <summary>
        /// Thread-pool entry point that starts the server; WaitForServiceToBeActive watches its
        /// progress.
        /// </summary>
        private static void StartService(object stateInfo)
        {
            server.StartServer();
        }

        private static void StopService()
        {
            if (server != null)
            {
                server.StopServer();
                server = null;
            }
        }

        private static void StopMemoryMap()
        {
            if (memoryMap != null)
            {
                memoryMap.Stop();
                memoryMap = null;
            }
        }

        private static void StopExitInstance()
        {
            if (exitInstance != null)
            {
                exitInstance.Stop();
                exitInstance = null;
            }
        }

        private static void LaunchUI()
        {
            // OnExplicitShutdown keeps the process running with no window open. Run blocks this
            // thread until Shutdown is called, so StartApplication returns only then.
            MainApplication.Value = new App()
            {
                ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown,
            };
            MainApplication.Value.Run();
        }

        /// <summary>
        /// Stops work in roughly the reverse of start order. The notification loop is cancelled
        /// first, the timers stop before the memory map, and the memory map stops before the server
        /// it was built from. The tray view is cleared before the WPF application, if any, is shut
        /// down. The Stop helpers skip parts already stopped.
        /// </summary>
        internal static void StopApplication()
        {
            log.Info("Stopping Garsavia Connector...");

            notificationCancellationTokenSource.Cancel();
            ActivityLogger.Stop();
            StopExitInstance();
            StopSessionUpdateTimer();
            StopAccessTokenUpdateTimer();
            StopSystemInformationTimer();
            StopSoftwareUpdateAndNotificationTimer();
            StopComplianceTimer();
            StopLicenseChangeCheckTimer();
            StopRemoveClosedAppLicensesTimer();
            StopMemoryMap();
            StopService();

            ClearUI();

            if (System.Windows.Application.Current != null)
            {
                System.Windows.Application.Current.Shutdown();
            }
        }

        /// <summary>
        /// Hides the tray icon and drops both the view and the presenter held in the shared holder.
        /// </summary>
        private static void ClearUI()
        {
            if (systemTrayIconView != null)
            {
                systemTrayIconView.Hide();
                systemTrayIconView = null;
            }
            SystemTrayIconPresenter.Value = null;
        }

        /// <summary>
        /// Translates text into the current language; used for everything shown to the user.
        /// </summary>
        private static string _(string text)
        {
            return Translate.TranslateString(
                text,
                Translate.GetCurrentLanguage());
        }

        /// <summary>
        /// Same for interpolated strings, so the format and its arguments both reach Translate.
        /// </summary>
        public static string _f(FormattableString text)
        {
            return Translate.TranslateFormattableString(
                text,
                Translate.GetCurrentLanguage());
        }

        /// <summary>
        /// Returns the text unchanged; log messages are wrapped in it so they are written
        /// untranslated.
        /// </summary>
        private static string _n(string text)
        {
            return text;
        }
    }
}
