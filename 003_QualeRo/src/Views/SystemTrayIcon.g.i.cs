using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace QualeRo.Views {
    /// <summary>
    /// SystemTrayIcon
    /// </summary>
    internal class SystemTrayIcon : SystemTrayView {
        
        private QualeRo.Presenters.SystemTrayPresenter presenter;
        
        internal System.Windows.Forms.NotifyIcon notifyIcon;
        
        internal System.Windows.Forms.MenuItem aboutMenuItem;
        
        internal System.Windows.Forms.MenuItem signInMenuItem;
        
        internal System.Windows.Forms.MenuItem signOutMenuItem;
        
        internal System.Windows.Forms.MenuItem languageMenuItem;
        
        internal System.Windows.Forms.MenuItem exitMenuItem;

        internal SystemTrayIcon(bool signedIn) {
            this.CreateNotifyIcon(signedIn);
        }
        
        internal QualeRo.Presenters.SystemTrayPresenter Presenter {
            get {
                return this.presenter;
            }
            set {
                this.presenter = value;
            }
        }
        
        public void ShowConnectedState() {
            this.signInMenuItem.Enabled = false;
            this.signOutMenuItem.Enabled = true;
            this.notifyIcon.BalloonTipTitle = this._("QualeRo: Connected");
            this.notifyIcon.BalloonTipText = Settings.Store.Instance.Email;
            this.SafeSetNotifyIconText(string.Format("{0} ({1})", this.notifyIcon.BalloonTipTitle, 
                            this.notifyIcon.BalloonTipText));
        }
        
        public void ShowDisconnectedState() {
            this.signInMenuItem.Enabled = true;
            this.signOutMenuItem.Enabled = false;
            this.notifyIcon.BalloonTipTitle = this._("QualeRo: Disconnected");
            this.notifyIcon.BalloonTipText = this._("Click here to sign in...");
            this.SafeSetNotifyIconText(this.notifyIcon.BalloonTipTitle);
        }
        
        public void SafeSetNotifyIconText(string text) {
            if ((text.Length <= 63)) {
                this.notifyIcon.Text = text;
            }
            else {
                this.notifyIcon.Text = (text.Substring(0, 62) + '…');
            }
        }
        
        public void DisplayBalloonTip() {
            this.notifyIcon.ShowBalloonTip(int.MaxValue);
        }
        
        private void CreateNotifyIcon(bool signedIn) {
            this.notifyIcon = new System.Windows.Forms.NotifyIcon();
            this.notifyIcon.Visible = true;
            this.notifyIcon.Icon = Properties.Resources.app;
            this.notifyIcon.ContextMenu = this.GetContextMenu();
            this.notifyIcon.ContextMenu.Popup += new System.EventHandler(this.ContextMenu_Popup);
            this.notifyIcon.DoubleClick += new System.EventHandler(this.icon_DoubleClick);
            this.notifyIcon.BalloonTipClicked += new System.EventHandler(this.notifyIcon_BalloonTipClicked);
            this.notifyIcon.MouseUp += new System.Windows.Forms.MouseEventHandler(this.notifyIcon_Clicked);
            if (signedIn) {
                this.ShowConnectedState();
            }
            else {
                this.ShowDisconnectedState();
            }
            this.DisplayBalloonTip();
        }
        
        private void notifyIcon_Clicked(object sender, System.Windows.Forms.MouseEventArgs e) {
            if ((e.Button == System.Windows.Forms.MouseButtons.Left)) {
                // Get the method information using reflection.
                MethodInfo notifyIconClickMethod = typeof(System.Windows.Forms.NotifyIcon).GetMethod("ShowContextMenu", System.Reflection.BindingFlags.NonPublic|System.Reflection.BindingFlags.Instance);
                // Invoke the notify icon's context menu.
                notifyIconClickMethod.Invoke(this.notifyIcon, null);
            }
        }
        
        private void ContextMenu_Popup(object sender, System.EventArgs e) {
            foreach (System.Windows.Forms.MenuItem menuItem in this.notifyIcon.ContextMenu.MenuItems) {
                if ((menuItem.Tag is string)) {
                    menuItem.Text = Translate.TranslateString(menuItem.Tag as string, Translate.GetCurrentLanguage());
                }
            }
        }
        
        private System.Windows.Forms.ContextMenu GetContextMenu() {
            return new System.Windows.Forms.ContextMenu() {
                    MenuItems = {
                            this.GetSignInMenuItem(),
                            this.GetSignOutMenuItem(),
                            this.GetLanguageMenuItem(),
                            new System.Windows.Forms.MenuItem("-"),
                            this.GetAboutMenuItem(),
                            new System.Windows.Forms.MenuItem("-"),
                            this.GetExitMenuItem()}};
        }
        
        private System.Windows.Forms.MenuItem GetAboutMenuItem() {
            System.Windows.Forms.MenuItem menuItem = new System.Windows.Forms.MenuItem();
            menuItem.Text = this._("About QualeRo");
            menuItem.Tag = this._n("About QualeRo");
            menuItem.Name = "aboutWin";
            menuItem.Click += new System.EventHandler(this.aboutMenuItem_Click);
            this.aboutMenuItem = menuItem;
            return menuItem;
        }
        
        private System.Windows.Forms.MenuItem GetSignInMenuItem() {
            System.Windows.Forms.MenuItem menuItem = new System.Windows.Forms.MenuItem();
            menuItem.Text = this._("Sign In");
            menuItem.Tag = this._n("Sign In");
            menuItem.Name = "signIn";
            menuItem.Click += new System.EventHandler(this.signInMenuItem_Click);
            this.signInMenuItem = menuItem;
            return menuItem;
        }
        
        private System.Windows.Forms.MenuItem GetSignOutMenuItem() {
            System.Windows.Forms.MenuItem menuItem = new System.Windows.Forms.MenuItem();
            menuItem.Text = this._("Sign Out");
            menuItem.Tag = this._n("Sign Out");
            menuItem.Name = "signOut";
            menuItem.Click += new System.EventHandler(this.signOutMenuItem_Click);
            this.signOutMenuItem = menuItem;
            return menuItem;
        }
        
        private System.Windows.Forms.MenuItem GetLanguageMenuItem() {
            System.Windows.Forms.MenuItem menuItem = new System.Windows.Forms.MenuItem();
            menuItem.Text = this._("Language Options");
            menuItem.Tag = this._n("Language Options");
            menuItem.Name = "languageOptions";
            menuItem.Popup += new System.EventHandler(this.languageMenuOption_Popup);
            this.AddLanguageMenuItems(menuItem);
            this.languageMenuItem = menuItem;
            return menuItem;
        }
        
        private void AddLanguageMenuItems(System.Windows.Forms.MenuItem languageMenuItem) {
            List<KeyValuePair<string, string>> languageList = Translate.GetListOfLanguages();
            foreach (KeyValuePair<string, string> loc in languageList) {
                System.Windows.Forms.MenuItem menuItem = new System.Windows.Forms.MenuItem();
                menuItem.Name = Translate.GetLanguageCodeFromString(loc.Key);
                menuItem.Text = loc.Value;
                menuItem.Click += new System.EventHandler(this.languageOption_Click);
                languageMenuItem.MenuItems.Add(menuItem);
            }
        }
        
        private System.Windows.Forms.MenuItem GetExitMenuItem() {
            System.Windows.Forms.MenuItem menuItem = new System.Windows.Forms.MenuItem();
            menuItem.Text = this._("Exit");
            menuItem.Tag = this._n("Exit");
            menuItem.Name = "exit";
            menuItem.Click += new System.EventHandler(this.exitMenuItem_Click);
            this.exitMenuItem = menuItem;
            return menuItem;
        }
        
        private void aboutMenuItem_Click(object sender, System.EventArgs e) {
            this.presenter.ShowAbout();
        }
        
        private void signInMenuItem_Click(object sender, System.EventArgs e) {
            this.presenter.SignIn();
        }
        
        private void signOutMenuItem_Click(object sender, System.EventArgs e) {
            this.presenter.SignOut();
        }
        
        private void exitMenuItem_Click(object sender, System.EventArgs e) {
            this.presenter.Exit();
        }
        
        private void languageMenuOption_Popup(object sender, System.EventArgs e) {
            System.Windows.Forms.MenuItem menuItem = ((System.Windows.Forms.MenuItem)(sender));
            foreach (System.Windows.Forms.MenuItem childMenuItem in menuItem.MenuItems) {
                childMenuItem.Checked = Translate.IsLanguageCurrentlySet(childMenuItem.Name);
            }
        }
        
        private void languageOption_Click(object sender, System.EventArgs e) {
            System.Windows.Forms.MenuItem menuItem = ((System.Windows.Forms.MenuItem)(sender));
            Translate.SetCurrentLanguage(menuItem.Name);
        }
        
        private void icon_DoubleClick(object sender, System.EventArgs e) {
            if ((this.signInMenuItem.Enabled == true)) {
                this.presenter.SignIn();
            }
        }
        
        private void notifyIcon_BalloonTipClicked(object sender, System.EventArgs e) {
            // Show SignIn form if the left mouse button in clicked on the connect ballon tip.
            if ((((Control.MouseButtons & MouseButtons.Left) 
                        == MouseButtons.Left) 
                        && (this.presenter.IsConnected == false))) {
                this.presenter.SignIn();
            }
        }
        
        public void Hide() {
            if (this.notifyIcon.Visible) {
                this.notifyIcon.Visible = false;
            }
        }
        
        private string _n(string text) {
            return text;
        }
        
        private string _(string text) {
            return Translate.TranslateString(text, Translate.GetCurrentLanguage());
        }
    }
}
