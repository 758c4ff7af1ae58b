/*
 * Builds a Windows Forms tray icon with a context menu and balloon tips, and hands user actions to
 * a presenter, from which it also reads connection and notification state. The constructor builds
 * the icon and its menu. The menu factories store each item in a field that the connected and
 * disconnected state methods later enable or disable. Every status method writes a title and text
 * onto the shared NotifyIcon, and DisplayBalloonTip shows whatever was written last, so callers
 * set texts first and display second. When the user is signed in by file, the menu holds only the
 * exit item, the other item fields stay null, and the state methods skip them. The presenter is
 * assigned after construction and must be set before any menu click or icon click reaches a
 * handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

using log4net;
using Ixritra.Id.Client.API;

using Translate = QualeRo.Translate;
using MenuItem = System.Windows.Forms.ToolStripMenuItem;

namespace QualeRo.Views
{
    /// <summary>
    /// View side of a view–presenter pair: it owns the NotifyIcon and its menu and calls the
    /// presenter for sign-in, sign-out, subscriptions, updates and exit.
    /// </summary>
    class SystemTrayIcon : SystemTrayView
    {
        /// <summary>
        /// Set by the constructor to the most recently built icon, giving other code a static
        /// handle to it; stays null until one is constructed.
        /// </summary>
        internal static SystemTrayIcon QualeRoSystemTrayIcon = null;
        private static readonly ILog log = LogManager.GetLogger(typeof(QualeRoApplication));

        /// <summary>
        /// Not set by the constructor but through Presenter; click handlers and
        /// ShowNotificationIcon dereference it, so it must be assigned before the user can act on
        /// the icon.
        /// </summary>
        private QualeRo.Presenters.SystemTrayPresenter presenter;

        /// <summary>
        /// Shared by every Show method: each writes BalloonTipTitle and BalloonTipText here, and
        /// DisplayBalloonTip shows the pair last written.
        /// </summary>
        internal NotifyIcon notifyIcon;

        /// <summary>
        /// Each of these is assigned by its matching Get...MenuItem factory while GetContextMenu
        /// runs; in signed-in-by-file mode only exitMenuItem is created and the rest stay null.
        /// </summary>
        internal MenuItem signInMenuItem;
        internal MenuItem notificationMenuItem;
        internal MenuItem launchAtStartupMenuItem;
        internal MenuItem softwareUpdatesMenuItem;
        internal MenuItem softwareUpdateOptionsMenuItem;
        internal MenuItem genericChecksMenuItem;
        internal MenuItem workOfflineOverrideMenuItem;
        internal MenuItem subscriptionsMenuItem;
        internal MenuItem refreshSubscriptionsMenuItem;
        internal MenuItem releaseSeatsMenuItem;
        internal MenuItem setCachePathsMenuItem;
        internal MenuItem languageMenuItem;
        internal MenuItem gooseMenuItem;
        internal MenuItem signOutMenuItem;
        internal MenuItem exitMenuItem;

        /// <summary>
        /// Stored as the Tag of the "Never" update option and compared against the saved interval;
        /// DisplayBalloonTip also passes this value as its timeout.
        /// </summary>
        private const int SOFTWARE_UPDATE_CHECK_NEVER = Int32.MaxValue;

        /// <summary>
        /// These properties translate on every read, so a language change shows up the next time a
        /// status is displayed.
        /// </summary>
        private string ConnectedStatus { get { return _("Garsavia Connector: Signed In"); } }
        private string DisconnectedStatus { get { return _("Garsavia Connector: Not Signed In"); } }
        private string NotificationStatus { get { return _("Garsavia Connector: Notification"); } }
        private string UploadStatus { get { return _("Garsavia Connector: Uploading"); } }
        private string SoftwareUpdateStatus { get { return _("Software Updates"); } }
        private string SubscriptionCacheExpiryStatus { get { return _("Warning: Stale Subscription"); } }

        /// <summary>
        /// Registers itself as the static instance before building the icon. CreateNotifyIcon
        /// touches only the icon and menu, not the presenter, so it is safe to run before Presenter
        /// is assigned.
        /// </summary>
        internal SystemTrayIcon(bool signedIn)
        {
            QualeRoSystemTrayIcon = this;
            CreateNotifyIcon(signedIn);
        }

        internal QualeRo.Presenters.SystemTrayPresenter Presenter
        {
            get { return presenter; }
            set { presenter = value; }
        }

        /// <summary>
        /// The menu block is skipped in signed-in-by-file mode because those items were never
        /// built. Check-in stays disabled here; EnableReleaseSeatsMenuItem or a successful refresh
        /// turns it on. The tooltip reads "title (email)" and is cut to the tray limit by
        /// SafeSetNotifyIconText. Unlike the disconnected state, the icon image is left as it is.
        /// </summary>
        public void ShowConnectedState()
        {
            if(!Settings.Store.IsSignedInByFile)
            {
                signInMenuItem.Enabled = false;
                signOutMenuItem.Enabled = true;
                notificationMenuItem.Enabled = true;
                launchAtStartupMenuItem.Enabled = true;
                softwareUpdatesMenuItem.Enabled = true;
                softwareUpdateOptionsMenuItem.Enabled = true;
                genericChecksMenuItem.Enabled = true;
                workOfflineOverrideMenuItem.Enabled = true;
                subscriptionsMenuItem.Enabled = true;
                refreshSubscriptionsMenuItem.Enabled = true;
                releaseSeatsMenuItem.Enabled = false;
                setCachePathsMenuItem.Enabled = true;
            }
            notifyIcon.BalloonTipTitle = ConnectedStatus;
            notifyIcon.BalloonTipText = Settings.Store.Instance.Email;
            SafeSetNotifyIconText(string.Format("{0} ({1})", notifyIcon.BalloonTipTitle, notifyIcon.BalloonTipText));
        }

        /// <summary>
        /// After sign-out only sign-in remains among the account actions; launch at startup, update
        /// check, offline override and cache paths stay enabled. Resetting the icon to the plain
        /// image clears any notification badge.
        /// </summary>
        public void ShowDisconnectedState()
        {
            if (!Settings.Store.IsSignedInByFile)
            {
                signInMenuItem.Enabled = true;
                signOutMenuItem.Enabled = false;
                notificationMenuItem.Enabled = false;
                launchAtStartupMenuItem.Enabled = true;
                softwareUpdatesMenuItem.Enabled = true;
                softwareUpdateOptionsMenuItem.Enabled = false;
                genericChecksMenuItem.Enabled = false;
                workOfflineOverrideMenuItem.Enabled = true;
                subscriptionsMenuItem.Enabled = false;
                refreshSubscriptionsMenuItem.Enabled = false;
                releaseSeatsMenuItem.Enabled = false;
                setCachePathsMenuItem.Enabled = true;
            }
            notifyIcon.Icon = Properties.Resources.app;
            notifyIcon.BalloonTipTitle = DisconnectedStatus;
            notifyIcon.BalloonTipText = _("Click here to sign in...");
            SafeSetNotifyIconText(notifyIcon.BalloonTipTitle);
        }

        /// <summary>
        /// Sets the texts only; callers must call DisplayBalloonTip themselves. If content is null
        /// the balloon text becomes null. The topic is queued to the activity log under
        /// untranslated category names.
        /// </summary>
        public void ShowNotification(NotificationMessage message)
        {
            notifyIcon.BalloonTipTitle = NotificationStatus;
            notifyIcon.BalloonTipText = message.content?.message;
            SafeSetNotifyIconText(notifyIcon.BalloonTipTitle);
            Utils.ActivityLogger.AddActivtyToQueue(_n("Activity"), _n("Notification"), message.topic);
        }

        /// <summary>
        /// Sets the title and text but does not show them; the caller decides when the balloon
        /// appears.
        /// </summary>
        public void ShowSoftwareIsUpToDate(string product)
        {
            notifyIcon.BalloonTipTitle = SoftwareUpdateStatus;
            notifyIcon.BalloonTipText = string.Format(_("{0} is up to date."), product);
        }

        /// <summary>
        /// The date is formatted with ToShortDateString, so its layout follows the current culture.
        /// The balloon is shown at once.
        /// </summary>
        public void ShowSubscriptionCacheExpiryWarning(DateTime expiryDate)
        {
            notifyIcon.BalloonTipTitle = SubscriptionCacheExpiryStatus;
            notifyIcon.BalloonTipText = string.Format(_("Your subscription is stale and will lapse on {0}. Run 'Refresh Subscriptions' to update it."), expiryDate.ToShortDateString());
            DisplayBalloonTip();
        }

        public void ShowCachePathMessage()
        {
             notifyIcon.BalloonTipTitle = _("Cache Paths");
            notifyIcon.BalloonTipText = _("Your cache paths have been set.");
            DisplayBalloonTip();
        }

        /// <summary>
        /// One balloon title serves both outcomes; only the text reflects whether the connection is
        /// up.
        /// </summary>
        public void ShowCentralServerConnectionStatus(bool isConnected)
        {
            notifyIcon.BalloonTipTitle = _("Central Publish");
            notifyIcon.BalloonTipText = isConnected ? _("Connection established") : _("Connection lost");
            DisplayBalloonTip();
        }

        /// <summary>
        /// The error string goes through the translator before display, and the balloon is shown at
        /// once.
        /// </summary>
        public void ShowCentralServerFileUploadError(string error)
        {
            notifyIcon.BalloonTipTitle = _("Central File Upload Error");
            notifyIcon.BalloonTipText = _(error);
            DisplayBalloonTip();
        }

        public void ShowEvoServerFileUploadError(string error)
        {
            notifyIcon.BalloonTipTitle = _("Evo File Upload Error");
            notifyIcon.BalloonTipText = _(error);
            DisplayBalloonTip();
        }

        /// <summary>
        /// In .NET Framework, NotifyIcon.Text throws ArgumentException above 63 characters. A
        /// 70-character string becomes its first 62 characters plus "…", which is exactly 63. The
        /// text must not be null because Length is read first.
        /// </summary>
        public void SafeSetNotifyIconText(string text)
        {
            if (text.Length <= 63)
                notifyIcon.Text = text;
            else
                notifyIcon.Text = text.Substring(0, 62) + "…";
        }

        /// <summary>
        /// Shows the title and text currently stored on notifyIcon. The largest int is passed as
        /// the timeout; the constant is reused only for its value.
        /// </summary>
        public void DisplayBalloonTip()
        {
            notifyIcon.ShowBalloonTip(SOFTWARE_UPDATE_CHECK_NEVER);
        }

        public void ShowApplicationStartCheckError(string text)
        {
            notifyIcon.BalloonTipTitle = _("Test Web Services");
            notifyIcon.BalloonTipText = _(text);
            DisplayBalloonTip();
        }

        /// <summary>
        /// The null check lets callers use this in signed-in-by-file mode, where the item was never
        /// created.
        /// </summary>
        public void EnableReleaseSeatsMenuItem()
        {
            if (releaseSeatsMenuItem != null)
                releaseSeatsMenuItem.Enabled = true;
        }

        /// <summary>
        /// The flag is stored on the presenter because icon_Click and the balloon-click handler
        /// read it there to choose between the notification window and other actions.
        /// </summary>
        public void ShowNotificationIcon(bool hasNotifications)
        {
            presenter.HasNotifications = hasNotifications;
            if (hasNotifications)
            {
                notifyIcon.Icon = Properties.Resources.app_notification;
            }
            else
            {
                notifyIcon.Icon = Properties.Resources.app;
            }
        }

        /// <summary>
        /// Each message sets presenter.NotificationUrl to its link, or clears it, before its
        /// balloon is shown. Clearing it means a message without a link cannot reuse the previous
        /// message's URL when the balloon is clicked. Each balloon replaces the one before, so
        /// after the loop the URL belongs to the last message. An empty list changes nothing.
        /// </summary>
        public void ShowNotifications(List<NotificationMessage> notifications)
        {
            foreach (NotificationMessage message in notifications)
            {
                if (!string.IsNullOrWhiteSpace(message.content?.link?.url))
                {
                    presenter.NotificationUrl = message.content.link.url;
                }
                else
                {
                    presenter.NotificationUrl = null;
                }
                ShowNotification(message);
                DisplayBalloonTip();
            }
        }

        /// <summary>
        /// The menu must be built before ShowConnectedState or ShowDisconnectedState, because those
        /// methods write to the menu item fields it fills. The final DisplayBalloonTip shows the
        /// state's title and text at startup.
        /// </summary>
        private void CreateNotifyIcon(bool signedIn)
        {
            notifyIcon = new NotifyIcon();            
            notifyIcon.Visible = true;
            notifyIcon.Icon = Properties.Resources.app;
            notifyIcon.ContextMenuStrip = GetContextMenu();
            notifyIcon.ContextMenuStrip.Opening += new CancelEventHandler(ContextMenu_Popup);
            notifyIcon.BalloonTipClicked += new EventHandler(notifyIcon_BalloonTipClicked);
            notifyIcon.MouseUp += new MouseEventHandler(icon_Click);            
            if (signedIn)
                ShowConnectedState();
            else
                ShowDisconnectedState();

            DisplayBalloonTip();
        }

        /// <summary>
        /// On each opening, re-translates top-level items from the untranslated source text kept in
        /// their Tag. Separators have no Tag and are skipped. Submenu children are not visited
        /// here.
        /// </summary>
        private void ContextMenu_Popup(object sender, EventArgs e)
        {
            foreach (MenuItem menuItem in notifyIcon.ContextMenuStrip.Items.OfType<MenuItem>())
            {
                if(menuItem.Tag is string)
                {
                    menuItem.Text = Translate.TranslateString(
                        menuItem.Tag as string,
                        Translate.GetCurrentLanguage());
                }
            }
        }

        /// <summary>
        /// In signed-in-by-file mode the menu holds only Exit. Otherwise the items are grouped by
        /// "-" entries, which Windows Forms draws as separators. Each factory also stores its item
        /// in the matching field.
        /// </summary>
        private ContextMenuStrip GetContextMenu()
        {
            ContextMenuStrip cm = new ContextMenuStrip();

            if(Settings.Store.IsSignedInByFile)
            {
                cm.Items.Add(GetExitMenuItem());
            }
            else
            {
                cm.Items.Add(GetSignInMenuItem());
                cm.Items.Add(GetNotificationMenuItem());
                cm.Items.Add("-");
                cm.Items.Add(GetLaunchAtStartupMenuItem());
                cm.Items.Add(GetCachePathMenuItem());
                cm.Items.Add(GetCheckForSoftwareUpdatesMenuItem());
                cm.Items.Add(GetSoftwareUpdateOptionsMenuItem());
                cm.Items.Add(GetRunGenericChecksMenuItem());
                cm.Items.Add("-");
                cm.Items.Add(GetWorkOfflineOverrideMenuItem());
                cm.Items.Add(GetSubscriptionsMenuItem());
                cm.Items.Add(GetRefreshSubscriptionsMenuItem());
                cm.Items.Add(GetReleaseSeatsMenuItem());
                cm.Items.Add("-");
                cm.Items.Add(GetLanguageMenuItem());
                cm.Items.Add("-");
                cm.Items.Add(GetSignOutMenuItem());
                cm.Items.Add(GetExitMenuItem());
            }

            return cm;
        }

        /// <summary>
        /// Adds a second Click handler that queues the item's Name rather than its Text, so the log
        /// entry is the same in every language.
        /// </summary>
        private void RegisterMenuActivityLogger(MenuItem item)
        {
            item.Click += (sender, e) =>
            {
                Utils.ActivityLogger.AddActivtyToQueue(_n("Activity"),_n("Menu Item"), item.Name);
            };
        }

        /// <summary>
        /// Shared factory pattern: Text is translated now, Tag keeps the source string for
        /// ContextMenu_Popup to re-translate later, and Name identifies the item in the activity
        /// log.
        /// </summary>
        private MenuItem GetSignInMenuItem()
        {
            MenuItem retVal = new MenuItem
            {
                Text = _("Sign In with Garsavia ID"),
                Tag = _n("Sign In with Garsavia ID"),
            Name = "signIn"
            };
            retVal.Click += new EventHandler(signInMenuItem_Click);
            RegisterMenuActivityLogger(retVal);
            signInMenuItem = retVal;
            return retVal;
        }

        private MenuItem GetNotificationMenuItem()
        {
            MenuItem retVal = new MenuItem
            {
                Text = _("Notifications"),
                Tag = _n("Notifications"),
            Name = "notifications"
            };
            retVal.Click += new EventHandler(notificationMenuItem_Click);
            RegisterMenuActivityLogger(retVal);
            notificationMenuItem = retVal;
            return retVal;
        }

        /// <summary>
        /// Reads the startup state once when the menu is built; after that the checkmark is kept up
        /// to date only by the click handler.
        /// </summary>
        private MenuItem GetLaunchAtStartupMenuItem()
        {
            bool currentValue = LaunchGarsaviaConnector.GetStartupStatus();
            MenuItem retVal = new MenuItem
            {
                Text = _("Launch at Startup"),
                Tag = _n("Launch at Startup"),
                Name = "launchAtStartup"
            };
            retVal.Checked = currentValue;
            retVal.Click += new EventHandler(launchStartupMenuItem_Click);
            RegisterMenuActivityLogger(retVal);
            launchAtStartupMenuItem = retVal;
            return retVal;
        }

        /// <summary>
        /// Passes the current checkmark to toggleStatusValue and flips the checkmark only after
        /// that call returns. If it throws, the mark stays as it was and the error is logged.
        /// </summary>
        private void launchStartupMenuItem_Click(object sender, EventArgs e)
        {
            MenuItem item = sender as MenuItem;
            try
            {
                LaunchGarsaviaConnector.ResetStartupStatusWithGarsaviaConnector(LaunchGarsaviaConnector.toggleStatusValue(item.Checked));
                item.Checked = !item.Checked;
            }
            catch(Exception c)
            {
                log.Error(string.Format("Failed with changing Statup status {0}.", c.Message));
            }
        }


        private MenuItem GetCheckForSoftwareUpdatesMenuItem()
        {
            MenuItem retVal = new MenuItem
            {
                Text = _("Check for Updates"),
                Tag = _n("Check for Updates"),
                Name = "softwareUpdates"
            };
            retVal.Click += new EventHandler(softwareUpdatesMenuItem_Click);
            RegisterMenuActivityLogger(retVal);
            softwareUpdatesMenuItem = retVal;
            return retVal;
        }

        /// <summary>
        /// The parent item gets no Click handler or activity logger; its children carry those, and
        /// its Popup refreshes their checkmarks from settings on each opening.
        /// </summary>
        private MenuItem GetSoftwareUpdateOptionsMenuItem()
        {
            MenuItem retVal = new MenuItem
            {
                Text = _("Check for Update Options"),
                Tag = _n("Check for Update Options"),
            Name = "softwareUpdateOptions"
            };
            retVal.DropDownOpening += new EventHandler(softwareUpdateOptionsMenu_Popup);
            AddSoftwareUpdateOptionsMenuItems(retVal);
            softwareUpdateOptionsMenuItem = retVal;
            return retVal;
        }

        /// <summary>
        /// Created hidden, so it does not appear in the menu even though the state methods still
        /// toggle its Enabled flag.
        /// </summary>
        private MenuItem GetRunGenericChecksMenuItem()
        {
            MenuItem retVal = new MenuItem
            {
                Text = _("Test Web Services"),
                Tag = _n("Test Web Services"),
            Name = "testWebServices"
            };
            retVal.Click += new EventHandler(genericChecksMenuItem_Click);
            RegisterMenuActivityLogger(retVal);
            genericChecksMenuItem = retVal;
            retVal.Visible = false;
            return retVal;
        }

        /// <summary>
        /// Each tuple holds the translated text, the untranslated name and the number of days to
        /// postpone. Unlike top-level items, Tag holds the int and Name holds the source text, so
        /// ContextMenu_Popup never re-translates these.
        /// </summary>
        private void AddSoftwareUpdateOptionsMenuItems(MenuItem parentMenuItem)
        {
            List<Tuple<string, string, int>> menuItemList = new List<Tuple<string, string, int>>();
            menuItemList.Add(new Tuple<string, string, int>(_("At Application Startup"), _n("At Application Startup"), 0));
            menuItemList.Add(new Tuple<string, string, int>(_("Daily"), _n("Daily"), 1));
            menuItemList.Add(new Tuple<string, string, int>(_("Weekly"), _n("Weekly"), 7));
            menuItemList.Add(new Tuple<string, string, int>(_("Never"), _n("Never"), SOFTWARE_UPDATE_CHECK_NEVER));

            foreach (Tuple<string, string, int> tuple in menuItemList)
            {
                MenuItem subMenuItem = new MenuItem
                {
                    Text = tuple.Item1,
                    Name = tuple.Item2,
                    Tag = tuple.Item3
                };
                subMenuItem.Click += new EventHandler(softwareUpdateOptionsItem_Click);
                RegisterMenuActivityLogger(subMenuItem);
                parentMenuItem.DropDownItems.Add(subMenuItem);
            }
        }

        /// <summary>
        /// The checkmark starts from the saved setting so it matches across restarts.
        /// </summary>
        private MenuItem GetWorkOfflineOverrideMenuItem()
        {
            MenuItem retVal = new MenuItem
            {
                Text = _("Turn off Internet Connection Check"),
                Tag = _n("Turn off Internet Connection Check"),
                Name = "workOfflineOverride"
            };
            retVal.Checked = Settings.Store.Instance.WorkOfflineOverride;
            retVal.Click += new EventHandler(workOfflineOverrideMenuItem_Click);
            RegisterMenuActivityLogger(retVal);
            workOfflineOverrideMenuItem = retVal;
            return retVal;
        }

        /// <summary>
        /// The new value is the opposite of the current checkmark. It is saved before the checkmark
        /// is updated, so if saving throws, the mark shows the old state.
        /// </summary>
        private void workOfflineOverrideMenuItem_Click(object sender, EventArgs e)
        {
            MenuItem item = sender as MenuItem;
            try
            {
                bool statusValue = !item.Checked;
                Settings.Store.Instance.WorkOfflineOverride = statusValue;
                Settings.Store.Save();
                workOfflineOverrideMenuItem.Checked = statusValue;
            }
            catch (Exception c)
            {
                log.Error(string.Format("Failed to change Internet Connection Check status {0}.", c.Message));
            }
        }

        private MenuItem GetSubscriptionsMenuItem()
        {
            MenuItem retVal = new MenuItem
            {
                Text = _("Subscriptions"),
                Tag = _n("Subscriptions"),
                Name = "subscriptions"
            };
            retVal.Click += new EventHandler(subscriptionsMenuItem_Click);
            RegisterMenuActivityLogger(retVal);
            subscriptionsMenuItem = retVal;
            return retVal;
        }

        private MenuItem GetRefreshSubscriptionsMenuItem()
        {
            MenuItem retVal = new MenuItem
            {
                Text = _("Refresh Subscriptions"),
                Tag = _n("Refresh Subscriptions"),
                Name = "refreshsubscriptions"
            };
            retVal.Click += new EventHandler(refreshSubscriptionsMenuItem_Click);
            RegisterMenuActivityLogger(retVal);
            refreshSubscriptionsMenuItem = retVal;
            return retVal;
        }

        private MenuItem GetReleaseSeatsMenuItem()
        {
            MenuItem retVal = new MenuItem
            {
                Text = _("Check in License(s)"),
                Tag = _n("Check in License(s)"),
                Name = "releaseseats"
            };
            retVal.Click += new EventHandler(releaseSeatsMenuItem_Click);
            RegisterMenuActivityLogger(retVal);
            releaseSeatsMenuItem = retVal;
            return retVal;
        }

        /// <summary>
        /// Cache paths stay enabled whether or not the user is signed in.
        /// </summary>
        private MenuItem GetCachePathMenuItem()
        {
            MenuItem retVal = new MenuItem
            {
                Text = _("Set Cache Paths"),
                Tag = _n("Set Cache Paths"),
                Name = "cachepath"
            };
            retVal.Click += new EventHandler(setCachePathsMenuItem_click);
            RegisterMenuActivityLogger(retVal);
            setCachePathsMenuItem = retVal;
            return retVal;
        }

        /// <summary>
        /// The submenu is filled once at build time; its Popup only moves the checkmark.
        /// </summary>
        private MenuItem GetLanguageMenuItem()
        {
            MenuItem retVal = new MenuItem
            {
                Text = _("Language Options"),
                Tag = _n("Language Options"),
                Name = "languageOptions"
            };
            retVal.DropDownOpening += new EventHandler(languageMenuOption_Popup);
            AddLanguageMenuItems(retVal);
            languageMenuItem = retVal;
            return retVal;
        }

        /// <summary>
        /// Name holds the language code derived from the list key, and Text holds the list value as
        /// given, without going through _. No Tag is set, so these texts are never re-translated.
        /// </summary>
        private void AddLanguageMenuItems(MenuItem languageMenuItem)
        {
            foreach (KeyValuePair<string, string> kv in Translate.GetListOfLanguages())
            {
                MenuItem subMenuItem = new MenuItem
                {
                    Name = Translate.GetLanguageCodeFromString(kv.Key),
                    Text = kv.Value
                };
                subMenuItem.Click += new EventHandler(languageOption_Click);
                RegisterMenuActivityLogger(subMenuItem);
                languageMenuItem.DropDownItems.Add(subMenuItem);
            }
        }

        /// <summary>
        /// The click handler shows a confirmation before anything changes.
        /// </summary>
        private MenuItem GetSignOutMenuItem()
        {
            MenuItem retVal = new MenuItem
            {
                Text = _("Sign Out"),
                Tag = _n("Sign Out"),
                Name = "signOut"
            };
            retVal.Click += signOutMenuItem_Click;
            RegisterMenuActivityLogger(retVal);
            signOutMenuItem = retVal;
            return retVal;
        }

        /// <summary>
        /// The activity logger is subscribed before the exit handler, so, since handlers run in
        /// subscription order, the exit is queued to the log before presenter.Exit runs.
        /// </summary>
        private MenuItem GetExitMenuItem()
        {
            MenuItem retVal = new MenuItem
            {
                Text = _("Exit Garsavia Connector"),
                Tag = _n("Exit Garsavia Connector"),
                Name = "exit Garsavia Connector"
            };
            RegisterMenuActivityLogger(retVal);
            retVal.Click += (sender, e) => exitMenuItem_Click(sender, e);
            exitMenuItem = retVal;
            return retVal;
        }

        private async void signInMenuItem_Click(object sender, EventArgs e)
        {
            await presenter.SignInAsync(Utils.ClientApplicationType.Unknown);
        }

        private void notificationMenuItem_Click(object sender, EventArgs e)
        {
            ShowNotificationWindow();
        }
       
        /// <summary>
        /// After the presenter opens the window, the tooltip is rewritten as connected text plus
        /// email, but only when an email is stored; otherwise the existing tooltip stays.
        /// </summary>
        private void ShowNotificationWindow()
        {
            presenter.ShowNotificationWindow(false);
            if (!String.IsNullOrEmpty(Settings.Store.Instance.Email))
            {
                SafeSetNotifyIconText(string.Format("{0} ({1})", _("Garsavia Connector: Connected"), Settings.Store.Instance.Email));
            }
        }

        private void softwareUpdatesMenuItem_Click(object sender, EventArgs e)
        {
            presenter.ShowSoftwareUpdateWindow(true);
        }

        /// <summary>
        /// Passes straight through to the presenter so other code can reach it through the static
        /// instance.
        /// </summary>
        internal Task ShowSoftwareUpdateWindowIfUpdatesAreAvailableAsync()
        {
            return presenter.ShowSoftwareUpdateWindowIfUpdatesAreAvailableAsync();
        }

        /// <summary>
        /// Each time the submenu opens, checks the option whose int Tag equals the saved interval
        /// and unchecks the rest. The boxed int is read back through ToString and TryParse. A saved
        /// value matching no option, such as 3, leaves nothing checked.
        /// </summary>
        private void softwareUpdateOptionsMenu_Popup(object sender, EventArgs e)
        {
            MenuItem parentMenuItem = (MenuItem) sender;
            foreach (MenuItem m in parentMenuItem.DropDownItems)
            {
                object tag = m.Tag;
                int tagValue = 0;
                if (tag != null && Int32.TryParse(tag.ToString(), out tagValue) && tagValue == Settings.Store.Instance.NumberOfDaysToPostponeSoftwareUpdateCheck)
                {
                    m.Checked = true;
                }
                else
                {
                    m.Checked = false;
                }
            }
        }

        /// <summary>
        /// Saves the chosen interval and sets LastSoftwareUpdateCheck to now plus that many days;
        /// for example, Weekly gives 7 and a date a week ahead. "Never" uses DateTime.MaxValue
        /// instead, because AddDays(Int32.MaxValue) would go past the DateTime range and throw.
        /// </summary>
        private void softwareUpdateOptionsItem_Click(object sender, EventArgs e)
        {
            MenuItem item = (MenuItem)sender;
            object tag = item.Tag;
            int tagValue = 0;
            if (tag != null && Int32.TryParse(tag.ToString(), out tagValue))
            {   
                Settings.Store.Instance.NumberOfDaysToPostponeSoftwareUpdateCheck = tagValue;
                if (tagValue < SOFTWARE_UPDATE_CHECK_NEVER)
                {
                    Settings.Store.Instance.LastSoftwareUpdateCheck = DateTime.Now.AddDays(tagValue);
                }
                else
                {
                    Settings.Store.Instance.LastSoftwareUpdateCheck = DateTime.MaxValue;
                }
            }            
        }

        /// <summary>
        /// On failure the names of the failed checks are joined with commas, for example "Following
        /// checks failed: A, B", and the whole string is passed to the translator.
        /// </summary>
        private async void genericChecksMenuItem_Click(object sender, EventArgs e)
        {
            var checkResults = await Utils.ApplicationStartupChecks.RunGenericChecks();
            if (checkResults.IsFailed == false)
            {
                notifyIcon.BalloonTipTitle = _("Test Web Services");
                notifyIcon.BalloonTipText = _("All checks are successful");
                DisplayBalloonTip();
            }
            else
            {
                notifyIcon.BalloonTipTitle = _("Test Web Services");
                notifyIcon.BalloonTipText = _("Following checks failed: " + string.Join(", ", checkResults.FailedChecks.Select(x => x.name)));
                DisplayBalloonTip();
            }
        }

        /// <summary>
        /// The path is appended with no separator, so the base URL must end with a slash.
        /// </summary>
        private void subscriptionsMenuItem_Click(object sender, EventArgs e)
        {
            Utils.OpenUri.Navigate(string.Format("{0}subscriptions",Services.XIDClientFactory.MyIxritraUrl));
        }

        /// <summary>
        /// The guard repeats in this handler because signed-in-by-file users can still reach it
        /// from code, even though their menu lacks the item. After a successful refresh, licences
        /// in use are queried again so that check-in is enabled only when there are any.
        /// </summary>
        private async void refreshSubscriptionsMenuItem_Click(object sender, EventArgs e)
        {
            if(Settings.Store.IsSignedInByFile)
            {
                notifyIcon.BalloonTipTitle = _("Refresh Subscriptions");
                notifyIcon.BalloonTipText = _("This option is unavailable to you");
                DisplayBalloonTip();
                return;
            }

            if (await presenter.RefreshSubscription())
            {
                var inUse = await Utils.EntitlementManager.Instance.GetLicensesInUse(); // update release licences
                releaseSeatsMenuItem.Enabled = inUse.Any();

                notifyIcon.BalloonTipTitle = _("Refresh Subscriptions");
                notifyIcon.BalloonTipText = _("Your subscriptions have been updated");
                DisplayBalloonTip();
            }
            else
            {
                notifyIcon.BalloonTipTitle = _("Refresh Subscriptions");
                notifyIcon.BalloonTipText = _("An error occurred updating your subscriptions");
                DisplayBalloonTip();
            }
        }

        /// <summary>
        /// Signed-in-by-file users get a balloon and nothing else. When the presenter reports
        /// licences still in use, the handler returns with no balloon. Otherwise alreadyCheckedIn
        /// chooses between the success and error messages. At the end, licences are queried again
        /// so the item's Enabled flag matches what is left.
        /// </summary>
        private async void releaseSeatsMenuItem_Click(object sender, EventArgs e)
        {
            string title = _("Check in License(s)");

            if (Settings.Store.IsSignedInByFile)
            {
                notifyIcon.BalloonTipTitle = title;
                notifyIcon.BalloonTipText = _("This option is unavailable to you");
                DisplayBalloonTip();
                return;
            }

            var licencesInUse = await Utils.EntitlementManager.Instance.GetLicensesInUse();
            if (!licencesInUse.Any())
            {
                notifyIcon.BalloonTipTitle = title;
                notifyIcon.BalloonTipText = _("No subscriptions are checked out");
                DisplayBalloonTip();
                releaseSeatsMenuItem.Enabled = false;
                return;
            }

            var (hasLicesesInUse, alreadyCheckedIn) = await presenter.ReleaseSeats(licencesInUse);
            if(hasLicesesInUse)
            {
                return;
            }

            if (alreadyCheckedIn)
            {
                notifyIcon.BalloonTipTitle = title;
                notifyIcon.BalloonTipText = _("Your subscriptions have been checked in");
                DisplayBalloonTip();
            }
            else
            {
                notifyIcon.BalloonTipTitle = title;
                notifyIcon.BalloonTipText = _("An error occurred checking in your subscriptions");
                DisplayBalloonTip();
            }

            licencesInUse = await Utils.EntitlementManager.Instance.GetLicensesInUse();
            releaseSeatsMenuItem.Enabled = licencesInUse.Any();
        }

        private void setCachePathsMenuItem_click(object sender, EventArgs e)
        {
            Utils.Central.CentralUtils.DisplayCachePathDialog();            
        }

        /// <summary>
        /// Checks only the submenu item whose Name code is the current language.
        /// </summary>
        private void languageMenuOption_Popup(object sender, EventArgs e)
        {
            MenuItem parentMenuItem = (MenuItem)sender;
            foreach (MenuItem m in parentMenuItem.DropDownItems)
            {
                m.Checked = Translate.IsLanguageCurrentlySet(m.Name);
            }
        }

        /// <summary>
        /// Top-level texts pick up the new language the next time the menu opens, through
        /// ContextMenu_Popup.
        /// </summary>
        private void languageOption_Click(object sender, EventArgs e)
        {
            MenuItem item = (MenuItem)sender;
            Translate.SetCurrentLanguage(item.Name);
        }

        /// <summary>
        /// Continues only on an explicit SignOut answer. Recorded licences are cleared only after
        /// sign-out completes, using the ExternalId read at that point.
        /// </summary>
        private async void signOutMenuItem_Click(object sender, EventArgs e)
        {
            if (presenter.ShowMessageBox(
                    _("Sign Out"),
                    _("Are you sure you want to sign out?\n\rAny Garsavia ID enabled services will no longer be available."),
                    Presenters.MessagePresenter.Buttons.SignOutCancel) == Presenters.MessagePresenter.ResultTypes.SignOut)
            {
                await presenter.SignOutAsync(Utils.ClientApplicationType.Unknown);
                
                // clear any recorded licences
                await Utils.EntitlementManager.Instance.ClearAllAsync(Settings.Store.Instance.ExternalId);
            }
        }

        private void exitMenuItem_Click(object sender, EventArgs e)
        {
            presenter.Exit();
        }

        /// <summary>
        /// Ignores signed-in-by-file mode and any button but the left one. signInMenuItem.Enabled
        /// serves as the signed-out flag, set by the state methods. When signed in, a left click
        /// opens notifications if there are any, and the update window otherwise.
        /// </summary>
        private async void icon_Click(object sender, MouseEventArgs e)
        {
            if(Settings.Store.IsSignedInByFile)
            {
                return;
            }
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            if (signInMenuItem.Enabled)
            {
                await presenter.SignInAsync(Utils.ClientApplicationType.Unknown);
            }
            else
            {
                if (presenter.HasNotifications)
                {
                    ShowNotificationWindow();
                }
                else
                {
                    presenter.ShowSoftwareUpdateWindow(true);
                }
            }
        }

        /// <summary>
        /// Unlike icon_Click, this reads presenter.IsConnected. When connected, a link stored by
        /// ShowNotifications takes priority over the notification window; with neither available,
        /// the click does nothing.
        /// </summary>
        private async void notifyIcon_BalloonTipClicked(object sender, EventArgs e)
        {
            if (sender is NotifyIcon)
            {
                if (!presenter.IsConnected)
                {
                    await presenter.SignInAsync(Utils.ClientApplicationType.Unknown);
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(presenter.NotificationUrl))
                    {
                        Utils.OpenUri.Navigate(presenter.NotificationUrl);
                    }
                    else if (presenter.HasNotifications)
                    {
                        ShowNotificationWindow();
                    }
                }
            }
        }

        /// <summary>
        /// Only hides the icon; the NotifyIcon and its menu are kept.
        /// </summary>
        public void Hide()
        {
            if (notifyIcon.Visible)
            {
                notifyIcon.Visible = false;
            }
        }

        /// <summary>
        /// Marks text whose source form must be kept, such as Tags, names and log categories, and
        /// returns it unchanged.
        /// </summary>
        private string _n(string text)
        {
            return text;
        }

        /// <summary>
        /// Translates into the language current at call time, so Text captured at menu build stays
        /// in that language until ContextMenu_Popup re-translates it.
        /// </summary>
        private string _(string text)
        {
            return Translate.TranslateString(text, Translate.GetCurrentLanguage());
        }
    }
}
