/*
 * Coordinates the tray icon's sign-in state and the modal dialogs it opens, and it tracks local
 * notifications. Connect and Disconnect change the sign-in state and redraw the tray view. A
 * manual-reset wait handle lets a sign-in started in the browser be awaited until Connect is
 * called. Every dialog is opened through one fade-in helper. The caller then reads the dialog
 * presenter's IsValid (or a similar flag) and returns that presenter's data, or null or an empty
 * value when the dialog was not completed. Sign-out first reports each open application as closed
 * to the ID service, then signs out online or locally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Animation;
using Ixritra.Id.Client.API;
using Ixritra.Id.Client.API.DataContracts;
using QualeRo.Controls;
using QualeRo.Loaders;
using QualeRo.Models;
using QualeRo.Services;
using QualeRo.Settings;
using QualeRo.Utils;
using QualeRo.Views;
using log4net;
using SessionToken = QualeRo.Settings.SessionToken;
using MachineIdentification = QualeRo.Utils.MachineIdentification;

namespace QualeRo.Presenters
{
    using CentralServer = Ixritra.Id.Client.API.DataContracts.CentralServer;
    internal class SystemTrayPresenter
    {
        private SystemTrayView view;

        internal List<ProgressBarControl> ProgressBars { get; set; } = new List<ProgressBarControl>();

        /// <summary>
        /// Manual reset keeps the handle signalled after Connect until the next Reset, so a waiter
        /// that arrives late still passes through at once.
        /// </summary>
        internal EventWaitHandle WaitForSignInCallback = new EventWaitHandle(false, EventResetMode.ManualReset);

        private static ILog log = LogManager.GetLogger(typeof(SystemTrayPresenter));

        /// <summary>
        /// Stops a second SignInAsync from starting a sign-in while one is still running.
        /// </summary>
        private bool isSigningIn = false;

        private List<NotificationMessage> LocalNotifications { get; set; } = new List<NotificationMessage>();

        internal SystemTrayPresenter(SystemTrayView view, bool signedIn)
        {
            this.view = view;

            IsConnected = signedIn;
            IxritraID = string.Empty;
            SessionToken = null;
            HasNotifications = false;
            NotificationUrl = string.Empty;
        }

        internal bool IsConnected { get; private set; }
        internal string IxritraID { get; private set; }
        internal SessionToken SessionToken { get; set; }
        internal string NotificationUrl { get; set; }
        internal bool HasNotifications { get; set; }

        /// <summary>
        /// Setting the handle here is what releases SignInAndWaitForCloseAsync after the browser
        /// sign-in calls back.
        /// </summary>
        internal void Connect(string id, SessionToken sessionToken)
        {
            IsConnected = true;
            IxritraID = id;
            SessionToken = sessionToken;
            WaitForSignInCallback.Set();
            UpdateView();
        }

        /// <summary>
        /// Clears the id and token but leaves the wait handle as it is; only the next sign-in wait
        /// resets it.
        /// </summary>
        internal void Disconnect()
        {
            IsConnected = false;
            IxritraID = string.Empty;
            SessionToken = null;
            UpdateView();
        }

        /// <summary>
        /// The balloon tip is shown after either state change, so every Connect and Disconnect also
        /// pops a tray message.
        /// </summary>
        internal void UpdateView()
        {
            if (IsConnected)
            {
                view.ShowConnectedState();
            }
            else
            {
                view.ShowDisconnectedState();
            }
            view.DisplayBalloonTip();
        }

        /// <summary>
        /// Opacity goes from 0 to 1 over one second; each window gets a new animation instance.
        /// </summary>
        DoubleAnimation CreateFadeInAnimation()
        {
            var fadeIn = new DoubleAnimation
            {
                From = 0.0,
                To = 1.0,
                Duration = new Duration(TimeSpan.FromSeconds(1))
            };
            return fadeIn;
        }

        /// <summary>
        /// Show returns at once, so the caller continues while the window stays open; Activate
        /// brings it to the front.
        /// </summary>
        private void ShowModelessWithFadeIn(Window window)
        {
            var fadeIn = CreateFadeInAnimation();
            window.BeginAnimation(UIElement.OpacityProperty, fadeIn);

            window.Show();
            window.Activate();
        }

        /// <summary>
        /// ShowDialog blocks until the window closes. Any exception is logged and swallowed, so
        /// callers still go on to read the window's presenter, which then holds whatever state it
        /// had when the failure happened.
        /// </summary>
        private void ShowModalWithFadeIn(Window window)
        {
            try
            {
                var fadeIn = CreateFadeInAnimation();
                window.BeginAnimation(UIElement.OpacityProperty, fadeIn);

                window.ShowDialog();
            }
            catch (Exception e)
            {
                log.Error($"Error in method: ShowModalWithFadeIn: {e.Message}. Inner exception {e.InnerException?.Message}");
            }
        }

        internal virtual void ShowNotificationWindow(bool modeless = false)
        {
            var notificationWindow = WindowViewLoader.LoadNotificationWindow(IsConnected, this);

            if (modeless)
            {
                ShowModelessWithFadeIn(notificationWindow);
            }
            else
            {
                ShowModalWithFadeIn(notificationWindow);
            }
        }

        internal virtual void ShowSoftwareUpdateWindow(bool closeOnDeactivate)
        {
            var updatesWindow = WindowViewLoader.LoadSoftwareUpdatesWindow(IsConnected, closeOnDeactivate, this);
            ShowModalWithFadeIn(updatesWindow);
        }

        /// <summary>
        /// Returns without checking anything when this is a startup check and the stored postpone
        /// day count is above zero. Otherwise it checks installed products one at a time. The first
        /// product with an update opens the update window and ends the loop, so at most one window
        /// appears. For example, with applicationVersion "9.10", an install at "9.10.1" is checked
        /// and one at "9.9.2" is skipped.
        /// </summary>
        internal async Task ShowSoftwareUpdateWindowIfUpdatesAreAvailableAsync(string applicationVersion = null, bool startupCheck = false)
        {
            if (startupCheck && Store.Instance.NumberOfDaysToPostponeSoftwareUpdateCheck > 0)
            {
                // User asked to postpone check, so postpone.
                return;
            }

            var softwareSet = ProductSearch.GetInstalledProductsWithVersions();
            var transaction = TransactionFactory.Instance.MakeSoftwareUpdateTransaction();
            foreach (var software in softwareSet)
            {
                var product = software.Key;
                var version = software.Value.Item2;
                if (applicationVersion != null && !version.StartsWith(applicationVersion))
                {
                    // Some applications, when there are multiple installations, we only select the
                    // current version of the application.
                    continue;
                }

                var updates = await transaction.CheckForUpdate(product, version);
                if (updates.Item1)
                {
                    if (QualeRoApplication.MainApplication.Value is App app)
                    {
                        // The window is opened through the application's Dispatcher, the thread
                        // that owns WPF windows. closeOnDeactivate is true for user-requested
                        // checks and false for startup checks.
                        await app.Dispatcher.BeginInvoke(new Action(() => ShowSoftwareUpdateWindow(!startupCheck)));
                    }

                    return;
                }
            }
        }

        /// <summary>
        /// Does nothing if already connected. When the ID site is online, it opens the browser
        /// sign-in and waits up to five minutes for Connect to set the handle. When offline, only
        /// the two listed client types get the offline sign-in dialog; any other type returns
        /// without signing in.
        /// </summary>
        internal virtual async Task SignInAndWaitForCloseAsync(ClientApplicationType clientApplication)
        {
            if (IsConnected)
            {
                return;
            }

            if (await IxritraIDUtil.IsSiteOnlineAsync())
            {
                var cancellationToken = new CancellationToken();
                // Reset has to come before LaunchSignIn; otherwise a handle still set from an
                // earlier Connect would end the wait straight away.
                WaitForSignInCallback.Reset();
                LaunchSignIn();
                await WaitForSignInCallback.WaitOneAsync(new TimeSpan(0, 5, 0), cancellationToken);
            }
            else if (clientApplication == ClientApplicationType.Oasismontaj || clientApplication == ClientApplicationType.Geoslope)
            {
                var offlineSignInWindow = WindowViewLoader.LoadOfflineSignInView(this, string.Empty, string.Empty, null);
                ShowModalWithFadeIn(offlineSignInWindow);
            }
        }

        internal virtual void GarsaviaViewUnsupportedMessage()
        {
            ShowMessageBox(Properties.Resources.LFViewUnsupportedTitle, Properties.Resources.LFViewUnsupportedMessage, MessagePresenter.Buttons.OK);
        }

        internal virtual void OfflineSignInAndWaitForClose(string productName, string productVersion, List<string> listOfLicenseKeys)
        {
            var offlineSignInWindow = WindowViewLoader.LoadOfflineSignInView(this, productName, productVersion, listOfLicenseKeys);
            ShowModalWithFadeIn(offlineSignInWindow);
        }

        /// <summary>
        /// Unlike SignInAndWaitForCloseAsync, this starts the sign-in and returns without waiting
        /// for Connect. When offline, unsupported client types get an explanatory message box
        /// instead.
        /// </summary>
        internal virtual async Task SignInAsync(ClientApplicationType clientApplication)
        {
            if (isSigningIn)
            {
                return;
            }

            isSigningIn = true;

            if (await IxritraIDUtil.IsSiteOnlineAsync())
            {
                LaunchSignIn();
            }
            else if (clientApplication == ClientApplicationType.Oasismontaj || clientApplication == ClientApplicationType.Geoslope)
            {
                var offlineSignInWindow = WindowViewLoader.LoadOfflineSignInView(this, string.Empty, string.Empty, null);
                ShowModalWithFadeIn(offlineSignInWindow);
            }
            else
            {
                ShowMessageBox(Properties.Resources.SignInOfflineNotSupportedTitle, Properties.Resources.SignInOfflineNotSupportedTitleMessage, MessagePresenter.Buttons.OK);
            }

            isSigningIn = false;
        }

        private void LaunchSignIn()
        {
            // The client is disposed when the method ends, after the sign-on URL has been built
            // and passed to OpenUri.Navigate.
            using var client = XIDClientFactory.MakeClient();
            OpenUri.Navigate(client.GenerateSignOnUrl());
        }

        /// <summary>
        /// Local notifications and progress bars are cleared before any network call, so they are
        /// gone even if sign-out stops partway. When online, compliance records are closed before
        /// the token check. A valid access token leads to the browser sign-out page, and this
        /// method does not call Disconnect in that case. Otherwise the stored session is cleared
        /// and the presenter disconnects at once.
        /// </summary>
        internal virtual async Task SignOutAsync(ClientApplicationType clientApplication)
        {
            ClearLocalNotifications();
            if (await IxritraIDUtil.IsSiteOnlineAsync())
            {
                using (var client = XIDClientFactory.MakeClient())
                {
                    await CloseOpenComplianceRecords();
                    var (accessTokenValid, refreshTokenValid) = await client.CheckAccessTokenValidAsync(SessionToken);
                    if (accessTokenValid)
                    {
                        OpenUri.Navigate(client.GenerateSignOutUrl());
                    }
                    else
                    {
                        IxritraIDUtil.ClearSession();
                        Disconnect();
                    }
                }
            }
            else
            {
                // The offline sign-out message is sent only for the two client types that support
                // offline sign-in; every offline path then disconnects locally.
                if (clientApplication == ClientApplicationType.Oasismontaj || clientApplication == ClientApplicationType.Geoslope)
                {
                    var transaction = TransactionFactory.Instance.MakeOfflineSignOutTransaction();
                    transaction.SendEmailSignOut(SessionToken);
                }

                Disconnect();
            }
        }

        /// <summary>
        /// Takes a copy of the open-application list under the lock, so the awaits below never run
        /// while the lock is held and other threads can change the list meanwhile. Tuple items are
        /// used as pid (Item1), name (Item2), version (Item3), a flag that must be true for the
        /// entry to be closed (Item4), and extra data passed to ComplianceStore.Add (Item5).
        /// </summary>
        private async Task CloseOpenComplianceRecords()
        {
            SortedList<string, Tuple<int, string, string, bool, Dictionary<string, string>>> listOfOpenApplications;
            lock (ComplianceStore.OpenApplications)
            {
                listOfOpenApplications =
                    new SortedList<string, Tuple<int, string, string, bool, Dictionary<string, string>>>(ComplianceStore.OpenApplications.ListOfOpenApplications);
            }
            using (var client = XIDClientFactory.MakeClient())
            {
                var machineIdentifier = MachineIdentification.SingleIdentifierAsBase64();
                var machineName = Environment.MachineName;
                foreach (var openApp in listOfOpenApplications)
                {
                    var applicationName = openApp.Value.Item2;
                    var applicationVersion = openApp.Value.Item3;
                    var pid = openApp.Value.Item1;
                    try
                    {
                        if (openApp.Value.Item4 == false)
                        {
                            continue;
                        }

                        // Counts entries with this name that come after this one in the copy; the
                        // final entry with a given name is reported as the last instance.
                        var isTheLastAppInstance = 
                            listOfOpenApplications.Skip(listOfOpenApplications.IndexOfKey(openApp.Key) + 1)
                                .Count(x => x.Value.Item2 == applicationName) == 0;

                        // Each application is closed in its own call, so one failure is logged and
                        // the loop moves on to the next entry.
                        await client.ComplianceCloseAsync(Store.Instance.Token, machineIdentifier, machineName,
                            new List<Tuple<string, int, bool>>
                            { Tuple.Create(applicationName, pid, isTheLastAppInstance)});
                    
                        ComplianceStore.Add(new List<ComplianceApplication>{ new ComplianceApplication
                        {
                            Pid = pid,
                            ApplicationName = applicationName,
                            ApplicationVersion = applicationVersion
                        }}, openApp.Value.Item5, false);
                    }
                    catch (Exception e)
                    {
                        log.Error($"Failed to delete compliance entry: {applicationName}-{pid}", e);
                    }
                }

                // The clear call runs even when individual closes failed, and its own failure is
                // only logged.
                try
                {
                    // Delete remaining open apps, there should not be any left.
                    await client.ComplianceClearAsync(Store.Instance.Token, machineIdentifier);
                }
                catch (Exception e)
                {
                    log.Error($"Failed to delete all compliance entries", e);
                }

            }
        }

        /// <summary>
        /// Returns the chosen pool, or null when the dialog was not completed. Ticking "remember"
        /// saves the pool as the default and writes the settings out before returning.
        /// </summary>
        internal virtual string SelectSubscription(List<string> listOfPools)
        {
            var selectSubscriptionWindow = WindowViewLoader.LoadSelectSubscriptionView(listOfPools);
            ShowModalWithFadeIn(selectSubscriptionWindow);

            if (selectSubscriptionWindow.Presenter.IsValid)
            {
                if (selectSubscriptionWindow.Presenter.RememberDefault)
                {
                    Store.Instance.DefaultSubscriptionPoolSelection = selectSubscriptionWindow.Presenter.Pool;
                    Store.Save();
                }

                return selectSubscriptionWindow.Presenter.Pool;
            }

            return null;
        }

        /// <summary>
        /// The tuple comes straight from the dialog presenter; null means the user did not confirm
        /// a selection.
        /// </summary>
        internal virtual Tuple<string, List<SubscriptionGet>, TimeSpan> CheckoutSubscriptions(List<SubscriptionGet> licenses)
        {
            var checkoutSubscriptionWindow = WindowViewLoader.LoadCheckoutSubscriptionView(licenses);
            ShowModalWithFadeIn(checkoutSubscriptionWindow);
            if (checkoutSubscriptionWindow.Presenter.IsValid)
            {
                return checkoutSubscriptionWindow.Presenter.UserSelection;
            }

            return null;
        }

        /// <summary>
        /// Returns the dialog's publish and download cache paths, or null when the dialog was not
        /// confirmed.
        /// </summary>
        internal virtual Tuple<string, string> SetCachePath(string cachePublishPath, string cacheDownloadPath)
        {
            var cachePathWindow = WindowViewLoader.LoadCachePathView(cachePublishPath, cacheDownloadPath);
            ShowModalWithFadeIn(cachePathWindow);
            if (cachePathWindow.Presenter.IsValid)
            {
                return cachePathWindow.Presenter.CachePaths;
            }

            return null;
        }

        internal virtual Tuple<CentralServer, Garsavia.Central.Client.API.DataContracts.CentralProject, bool, bool, Garsavia.Central.Client.API.DataContracts.CentralPublishRequest> PublishCentralProject(CentralTransaction transaction, 
            ClientApplication clientApplication,
            string? instanceUUID, 
            string? projectUUID, 
            string? projectName,
            List<CentralServer> servers, 
            string? coordinateSystem, 
            string parentEventId = "")
        {
            // Nullable arguments are passed unchanged to the dialog loader, which receives the
            // parent event id too; the result is the upload presenter's PublishReady tuple.
            var uploadProjectWindow = WindowViewLoader.LoadUploadProjectView(transaction, clientApplication,
                instanceUUID, projectUUID, projectName, servers, coordinateSystem, parentEventId);

            ShowModalWithFadeIn(uploadProjectWindow);

            if (uploadProjectWindow.Presenter.IsValid)
            {
                return uploadProjectWindow.Presenter.PublishReady;
            }

            return null;
        }

        /// <summary>
        /// A dialog that was not completed gives (null, "", ""), so callers can test the revision
        /// for null instead of checking a flag.
        /// </summary>
        internal virtual (CentralRevision, string, string) DownloadProject(CentralTransaction transaction, ClientApplication clientApplication, List<CentralServer> servers, string instanceUUID, string projectUUID)
        {
            var downloadProjectWindow = WindowViewLoader.LoadDownloadProjectView(transaction, clientApplication, servers, instanceUUID, projectUUID);
            ShowModalWithFadeIn(downloadProjectWindow);
            if (downloadProjectWindow.Presenter.IsValid)
            {
                return (downloadProjectWindow.Presenter.DownloadedRevision, downloadProjectWindow.Presenter.EventId, downloadProjectWindow.Presenter.DownloadPath);
            }
            return (null, string.Empty, string.Empty);
        }

        /// <summary>
        /// Get file(s) to publish to Evo goose hub
        /// </summary>
        /// <param name="transaction">an <see cref="EvoTransaction"/></param>
        /// <param name="gooseInfo"><see cref="Garsavia.Evo.Client.API.GooseInfo"/></param>
        /// <param name="organizationId">The id of the organization</param>
        /// <param name="files">A list of <see cref="GeoscienceObjectDataset"/> where <seealso cref="GeoscienceObjectDataset.selected"/> should be set to true by default.</param>
        /// <returns>Returns a <see cref="TransferDialogSetupResult"/></returns>
        internal virtual TransferDialogSetupResult GetEvoFileTransferFileDetailForPublish(EvoTransaction transaction, Garsavia.Evo.Client.API.GooseInfo gooseInfo, string organizationId, IEnumerable<GeoscienceObjectDataset> files)
        {
            // The result is built however the dialog closed; Status tells the caller whether the
            // chosen files should be transferred.
            var publishGeoscienceObjectsWindow = WindowViewLoader.LoadPublishGeoscienceObjectsView(transaction, gooseInfo, organizationId, files);
            ShowModalWithFadeIn(publishGeoscienceObjectsWindow);
            return new TransferDialogSetupResult(publishGeoscienceObjectsWindow.Presenter.Status, publishGeoscienceObjectsWindow.Presenter.TransferFiles);
        }

        /// <summary>
        /// Get a list of Evo goose hub geoscience objects to download to local disk
        /// </summary>
        internal virtual TransferDialogSetupResult GetDownloadInfoFromGooseHub(EvoTransaction transaction, Garsavia.Evo.Client.API.GooseInfo gooseInfo, string organizationId, List<string> preselectedObjectIds)
        {
            // Preselected object ids are passed to the dialog; as with publishing, Status and the
            // chosen files are returned whether or not the user confirmed.
            var importEvoGeoscienceObjectsWindow = WindowViewLoader.LoadImportGeoscienceObjectsView(transaction, gooseInfo, organizationId, preselectedObjectIds);
            ShowModalWithFadeIn(importEvoGeoscienceObjectsWindow);
            return new TransferDialogSetupResult(importEvoGeoscienceObjectsWindow.Presenter.Status, importEvoGeoscienceObjectsWindow.Presenter.TransferFiles);
        }

        /// <summary>
        /// The returned value is the button result stored by the message presenter after the modal
        /// window closes.
        /// </summary>
        internal virtual MessagePresenter.ResultTypes ShowMessageBox(string title, string message, MessagePresenter.Buttons buttons)
        {
            var messageWindow = WindowViewLoader.LoadMessageView(title, message, buttons);
            ShowModalWithFadeIn(messageWindow);
            return messageWindow.Presenter.Result;
        }

        internal virtual MessagePresenter.ResultTypes ShowMessageBoxOverExistingView(string title, string message, MessagePresenter.Buttons buttons)
        {
            var messageWindow = WindowViewLoader.LoadMessageOverExistingView(title, message, buttons);
            ShowModalWithFadeIn(messageWindow);
            return messageWindow.Presenter.Result;
        }

        internal virtual bool ShowAcceptCentralTermsAndConditions()
        {
            var dialog = WindowViewLoader.LoadCentralAcceptTermsAndConditions();
            ShowModalWithFadeIn(dialog);
            return dialog.Presenter.Accepted;
        }

        internal virtual void Exit()
        {
            QualeRoApplication.StopApplication();
        }

        /// <summary>
        /// Does nothing when product or version is null or empty. A silent check is skipped while
        /// the current time is at or before the stored LastSoftwareUpdateCheck, so that value acts
        /// as the earliest time of the next silent check. When an update exists, the window opens
        /// and closes on deactivate only for non-silent checks. With no update, an "up to date"
        /// balloon is shown only when the check was not silent.
        /// </summary>
        internal virtual async Task CheckForSoftwareUpdatesAsync(string product, string version, bool silent)
        {
            var transaction = TransactionFactory.Instance.MakeSoftwareUpdateTransaction();
            if (!string.IsNullOrEmpty(product) && !string.IsNullOrEmpty(version))
            {
                if (silent)
                {
                    if (DateTime.Now <= (Store.Instance.LastSoftwareUpdateCheck))
                    {
                        return;
                    }
                }

                var updates = await transaction.CheckForUpdate(product, version);
                if (updates.Item1)
                {
                    ShowSoftwareUpdateWindow(silent == false);
                }
                else
                {
                    if (silent == false)
                    {
                        var productName = ProductSearch.GetProductName(product);
                        view.ShowSoftwareIsUpToDate(productName);
                        view.DisplayBalloonTip();
                    }
                }
            }
        }

        internal virtual async Task<bool> RefreshSubscription()
        {
            // Returns the entitlement manager's refresh result unchanged.
            return await EntitlementManager.Instance.Refresh();
        }

        internal virtual void ShowApplicationStartupCheckErrors(string text)
        {
            view.ShowApplicationStartCheckError(text);
        }

        internal virtual void EnableReleaseSeatsMenuItem()
        {
            view.EnableReleaseSeatsMenuItem();
        }

        /// <summary>
        /// Builds one row per licence in use from its "Default" pool entitlement: serial, licence
        /// key, entitlement name, whether it is sharable, and cache expiry. Returns (closed by
        /// user, released): a user close gives (true, false), a confirmed selection gives (false,
        /// result of releasing the selected licences), and anything else gives (false, false).
        /// </summary>
        internal virtual async Task<Tuple<bool, bool>> ReleaseSeats(Dictionary<string, EntitlementSet> licensesInUse)
        {
            var lic = new List<Tuple<string, string, string, bool, DateTime>>();
            foreach (var license in licensesInUse)
            {
                var entitlement = license.Value.Pools.FirstOrDefault(x => x.Name == "Default")!.Entitlement;
                lic.Add(Tuple.Create(entitlement.Serial, license.Key, entitlement.Name, license.Value.IsSharable, entitlement.CacheExpiryDate));
            }

            var checkinSubscriptionWindow = WindowViewLoader.LoadCheckinSubscriptionView(lic);
            ShowModalWithFadeIn(checkinSubscriptionWindow);
            if (checkinSubscriptionWindow.Presenter.IsClosedByUser)
            {
                return Tuple.Create(true, false);
            }

            if (checkinSubscriptionWindow.Presenter.IsValid)
            {
                var hasReleasedInUse = await EntitlementManager.Instance.ReleaseLicensesInUse(
                    checkinSubscriptionWindow.Presenter.SelectedLicenses);

                return Tuple.Create(false, hasReleasedInUse);
            }

            return Tuple.Create(false, false);
        }

        internal virtual void AddLocalNotification(NotificationMessage msg)
        {
            LocalNotifications.Add(msg);
        }

        /// <summary>
        /// Returns the live list itself, so changes a caller makes show up in the presenter's
        /// notifications.
        /// </summary>
        internal List<NotificationMessage> GetLocalNotifications()
        {
            return LocalNotifications;
        }

        /// <summary>
        /// Removes every notification with this uuid; an unknown uuid leaves the list unchanged.
        /// </summary>
        internal void DeleteLocalNotification(string uuid)
        {
            LocalNotifications.RemoveAll(x => x.uuid == uuid);
        }

        /// <summary>
        /// Also empties ProgressBars, so sign-out drops progress displays along with notifications.
        /// </summary>
        internal virtual void ClearLocalNotifications()
        {
            LocalNotifications.Clear();
            ProgressBars.Clear();
        }

        /// <summary>
        /// The remaining methods only pass their arguments to the matching tray view methods.
        /// </summary>
        internal virtual void ShowSubscriptionCacheExpiryWarning(DateTime expiryDate)
        {
            view.ShowSubscriptionCacheExpiryWarning(expiryDate);
        }

        internal virtual void ShowCachePathMessage()
        {
            view.ShowCachePathMessage();
        }

        internal virtual void ShowCentralServerConnectionStatus(bool isConnected)
        {
            view.ShowCentralServerConnectionStatus(isConnected);
        }

        internal virtual void ShowCentralServerFileUploadError(string error)
        {
            view.ShowCentralServerFileUploadError(error);
        }

        internal virtual void ShowEvoServerFileUploadError(string error)
        {
            view.ShowEvoServerFileUploadError(error);
        }
    }
}
