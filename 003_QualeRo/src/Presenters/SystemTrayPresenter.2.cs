/*
 * Drives the tray icon's view from the connection state held in IsConnected, IxritraID and
 * SessionGuid. Connect and Disconnect update that state, then refresh the view and show a balloon
 * tip. Handlers called by view events open the About box or the sign-in window through
 * WindowViewLoader with a one-second fade-in, and sign out through a transaction. Exit signs out
 * first unless the stored KeepSession setting is on, then stops the application.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;
using QualeRo.Views;
using QualeRo.Models;
using QualeRo.Settings;
using QualeRo.Services;
using QualeRo.Loaders;
using QualeRo.Utils;



namespace QualeRo.Presenters
{
	internal class SystemTrayPresenter
	{
		private SystemTrayView view;

		/// <summary>
		/// Guards SignIn against re-entry while its checks run; it is cleared as soon as the
		/// modeless window is shown, not when that window closes.
		/// </summary>
		private bool isSigningIn;



		internal SystemTrayPresenter(SystemTrayView view, bool signedIn)
		{
			this.view = view;

			this.IsConnected = signedIn;
			this.IxritraID = String.Empty;
			this.SessionGuid = Guid.Empty;
		}



		internal bool IsConnected { get; private set; }
		internal string IxritraID { get; private set; }
		internal Guid SessionGuid { get; set; }



		internal void Connect(String id, Guid sessionGuid)
		{
			this.IsConnected = true;
			this.IxritraID = id;
			this.SessionGuid = sessionGuid;
			this.UpdateView();
		}



		internal void Disconnect()
		{
			this.IsConnected = false;
			this.IxritraID = String.Empty;
			this.SessionGuid = Guid.Empty;
			this.UpdateView();
		}



		internal void UpdateView()
		{
			if (this.IsConnected)
		    {
				this.view.ShowConnectedState();
		    }
			else
			{
				this.view.ShowDisconnectedState();
			}
			this.view.DisplayBalloonTip();
		}



		private DoubleAnimation CreateFadeInAnimation()
		{
			return new DoubleAnimation()
			{
				From = 0.00,
				To = 1.00,
				Duration = new Duration(TimeSpan.FromSeconds(1.0))
			};
		}



		private void ShowModelessWithFadeIn(Window window)
		{
			var fade = this.CreateFadeInAnimation();
			// The fade is started before Show, so the window begins at opacity 0 rather than
			// appearing fully opaque first.
			window.BeginAnimation(Window.OpacityProperty, fade);
			window.Show();
			window.Activate();
		}



		private void ShowModalWithFadeIn(Window window)
		{
			var fade = this.CreateFadeInAnimation();
			window.BeginAnimation(Window.OpacityProperty, fade);
			window.ShowDialog();
		}



		#region Called by the view events...

		internal virtual void ShowAbout()
		{
			var aboutBox = WindowViewLoader.LoadAboutBox(this.IsConnected);
			this.ShowModalWithFadeIn(aboutBox);
		}



		internal virtual void SignInAndWaitForClose()
		{
			if (IxritraIDUtil.IsSiteOnlineWithErrorMessageIfOffline())
			{
				SignInWindow signIn = WindowViewLoader.LoadSignInView(this);
				// ShowDialog blocks here until the sign-in window closes, unlike SignIn's modeless
				// Show.
				this.ShowModalWithFadeIn(signIn);
			}
		}



		internal virtual void SignIn()
		{
			if (!this.isSigningIn)
			{
				this.isSigningIn = true;
				if (IxritraIDUtil.IsSiteOnlineWithErrorMessageIfOffline())
				{
					SignInWindow signIn = WindowViewLoader.LoadSignInView(this);
					this.ShowModelessWithFadeIn(signIn);
				}
				this.isSigningIn = false;
			}
		}



		internal virtual void SignOut()
		{
			var trans = TransactionFactory.Instance.MakeSignOutTransaction();
			trans.SignOut(this.SessionGuid);
			// If sign-out fails, the tray stays in the connected state and no balloon tip is
			// shown.
			if (trans.IsSignedOut)
				this.Disconnect();
		}



		internal virtual void Exit()
		{
			// Check settings...
			if (!Store.Instance.KeepSession && this.IsConnected)
			{
				this.SignOut();
			}

			// Shut down the system tray host application...
			QualeRoApplication.StopApplication();
		}

		#endregion
	}
}
