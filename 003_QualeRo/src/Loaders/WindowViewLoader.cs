/*
 * Static factory for the tray's windows. Each Load method builds a window, attaches its presenter
 * and any starting data, records the window as the last loaded view and returns it to the caller
 * without showing it. Most loaders first close the previously recorded window, so normally only
 * one of these windows is open at a time. The loaders for a message over an existing view and for
 * the terms and conditions skip that step, so they appear over the current window. The shared
 * lastLoadedView field is the only state, every loader writes it, and IsViewVisible reports on it.
 */
using System.Collections.Generic;
using System.Windows;
using Ixritra.Id.Client.API;
using QualeRo.Models;
using QualeRo.Presenters;
using QualeRo.Utils;
using QualeRo.Views;
using Ixritra.Id.Client.API.DataContracts;
using QualeRo.Controls;
using Garsavia.Evo.Client.API;
using System.Linq;
using System;

namespace QualeRo.Loaders
{
    using CentralServer = Ixritra.Id.Client.API.DataContracts.CentralServer;
    static class WindowViewLoader
    {
        /// <summary>
        /// Holds only the most recent window; a window replaced without being closed is no longer
        /// tracked.
        /// </summary>
        private static Window lastLoadedView;

        private static void EnsureLastLoadedViewIsClosed()
        {
            if (lastLoadedView != null)
            {
                // Close runs on the window's own dispatcher, so a loader called from another
                // thread can still close it, and Invoke waits until the close has happened.
                lastLoadedView.Dispatcher.Invoke(() => { lastLoadedView.Close(); });
            }
            // Cleared even when nothing was recorded, so the field stays null until the new window
            // is assigned.
            lastLoadedView = null;
        }

        public static bool IsViewVisible
        {
            // False when no window is recorded or the recorded one is not visible.
            get { return lastLoadedView != null && lastLoadedView.IsVisible; }
        }

        public static NotificationWindow LoadNotificationWindow(bool isConnected, Presenters.SystemTrayPresenter systemTrayPresenter)
        {
            EnsureLastLoadedViewIsClosed();

            var view = new NotificationWindow(isConnected, systemTrayPresenter);
            lastLoadedView = view;

            return view;
        }

        public static SoftwareUpdatesWindow LoadSoftwareUpdatesWindow(bool isConnected, bool closeOnDeactivate, SystemTrayPresenter systemTrayPresenter)
        {
            EnsureLastLoadedViewIsClosed();

            var view = new SoftwareUpdatesWindow(isConnected, closeOnDeactivate, systemTrayPresenter);
            lastLoadedView = view;

            return view;
        }

        public static OfflineSignInWindow LoadOfflineSignInView(Presenters.SystemTrayPresenter systemTrayPresenter,
            string productName, string productVersion, List<string> listOfLicenseKeysToSurrender)
        {
            EnsureLastLoadedViewIsClosed();

            var view = new OfflineSignInWindow();

            // The tray presenter must be attached before UpdateView fills the view with product
            // name, version and the licence keys to surrender.
            var presenter = new Presenters.OfflineSignInPresenter(view);
            view.Presenter = presenter;
            view.Presenter.SystemTrayPresenter  = systemTrayPresenter;
            view.Presenter.UpdateView(productName, productVersion, listOfLicenseKeysToSurrender);

            lastLoadedView = view;

            return view;
        }

        public static SelectSubscriptionWindow LoadSelectSubscriptionView(List<string> listOfPools)
        {
            EnsureLastLoadedViewIsClosed();

            // The pool list goes to the window itself, while the presenter only receives the view.
            var view = new SelectSubscriptionWindow(listOfPools);

            var presenter = new SelectSubscriptionPresenter(view);
            view.Presenter = presenter;

            lastLoadedView = view;

            return view;
        }

        public static CheckoutSubscriptionWindow LoadCheckoutSubscriptionView(List<SubscriptionGet> licenses)
        {
            EnsureLastLoadedViewIsClosed();

            var view = new CheckoutSubscriptionWindow();

            // Here the licence list goes to the presenter rather than to the window.
            var presenter = new CheckoutSubscriptionPresenter(view, licenses);
            view.Presenter = presenter;

            lastLoadedView = view;

            return view;
        }

        public static CheckinSubscriptionWindow LoadCheckinSubscriptionView(List<System.Tuple<string, string, string, bool, System.DateTime>> licenses)
        {
            EnsureLastLoadedViewIsClosed();

            var view = new CheckinSubscriptionWindow();

            var presenter = new CheckinSubscriptionPresenter(view, licenses);
            view.Presenter = presenter;

            lastLoadedView = view;

            return view;
        }

        public static CachePathWindow LoadCachePathView(string cachePublicPath, string cacheDownloadPath)
        {
            EnsureLastLoadedViewIsClosed();

            var view = new CachePathWindow();

            var presenter = new CachePathPresenter(view, cachePublicPath, cacheDownloadPath);
            view.Presenter = presenter;

            lastLoadedView = view;

            return view;
        }

        public static UploadProjectWindow LoadUploadProjectView(CentralTransaction transaction, ClientApplication clientApplication, string instanceUUID, string projectUUID, string projectName, List<CentralServer> servers, string coordinateSystem, string parentEventId)
        {
            EnsureLastLoadedViewIsClosed();

            var view = new UploadProjectWindow();

            var presenter = new UploadProjectPresenter(view, transaction, clientApplication, projectName, servers, parentEventId);
            view.Presenter = presenter;

            // Servers with a blank display name are left out; each option shows the display name
            // and carries the instance id as its value.
            var serverOptions = servers.Where(x => !string.IsNullOrWhiteSpace(x.display_name)).Select(x => new ComboboxObject(x.display_name, x.instance_id)).ToList();
            // Stages, Branches, IsNewProject and CurrentBranchName stay unset, so the window's
            // starting state comes only from servers, ids and coordinate system.
            var fields = new CentralProjectPublishDialogFields
            {
                Servers = serverOptions,
                ProjectUUID = projectUUID,
                InstanceUUID = instanceUUID,
                CoordinateSystem = coordinateSystem,
            };

            view.ShowInitialState(fields);

            lastLoadedView = view;

            return view;
        }

        public static DownloadProjectWindow LoadDownloadProjectView(CentralTransaction transaction, ClientApplication clientApplication, List<CentralServer> servers, string instanceUUID, string projectUUID)
        {
            EnsureLastLoadedViewIsClosed();

            var view = new DownloadProjectWindow();

            var presenter = new DownloadProjectPresenter(view, transaction, clientApplication, servers);
            view.Presenter = presenter;

            // Recorded before the dropdown is filled, whereas the upload loader fills the view
            // first.
            lastLoadedView = view;

            // The window receives the full server list, including unnamed servers, together with
            // both ids.
            view.PopulateServerDropdown(servers, instanceUUID, projectUUID);

            return view;
        }

        public static MessageWindow LoadMessageView(string title, string message, MessagePresenter.Buttons buttons)
        {
            EnsureLastLoadedViewIsClosed();

            var view = new MessageWindow(title, message, buttons);

            var presenter = new MessagePresenter();
            view.Presenter = presenter;

            lastLoadedView = view;

            return view;
        }

        /// <summary>
        /// Does not close the current window but still replaces the record, so later loaders will
        /// neither track nor close the window underneath.
        /// </summary>
        public static MessageWindow LoadMessageOverExistingView(string title, string message, MessagePresenter.Buttons buttons)
        {
            var view = new MessageWindow(title, message, buttons);

            var presenter = new MessagePresenter();
            view.Presenter = presenter;

            lastLoadedView = view;

            return view;
        }

        /// <summary>
        /// Like the message-over-existing loader, it leaves the current window open and replaces
        /// the record.
        /// </summary>
        public static AcceptCentralTermsAndConditionsWindow LoadCentralAcceptTermsAndConditions()
        {
            var view = new AcceptCentralTermsAndConditionsWindow();

            var presenter = new AcceptCentralTermsAndConditionsPresenter(view);
            view.Presenter = presenter;

            lastLoadedView = view;

            return view;
        }

        public static PublishGeoscienceObjectsWindow LoadPublishGeoscienceObjectsView(EvoTransaction transaction, GooseInfo gooseInfo, string organizationId, IEnumerable<GeoscienceObjectDataset> files)
        {
            EnsureLastLoadedViewIsClosed();

            var view = new PublishGeoscienceObjectsWindow();

            var presenter = new PublishGeoscienceObjectPresenter(view, gooseInfo, organizationId, transaction, files);
            view.Presenter = presenter;

            lastLoadedView = view;

            return view;
        }

        public static ImportGeoscienceObjectsWindow LoadImportGeoscienceObjectsView(EvoTransaction transaction, GooseInfo gooseInfo, string organizationId, List<string> preselectedObjectIds)
        {
            EnsureLastLoadedViewIsClosed();

            var view = new ImportGeoscienceObjectsWindow();

            var presenter = new ImportGeoscienceObjectsPresenter(view, gooseInfo, organizationId, transaction, preselectedObjectIds);
            view.Presenter = presenter;

            lastLoadedView = view;

            return view;
        }
    }
}
