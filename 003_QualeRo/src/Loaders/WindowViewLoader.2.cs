/*
 * Creates the app's windows so that at most one loaded window is tracked at a time. Each Load
 * method closes the previously loaded window, builds the new one, attaches a presenter where
 * sign-in needs one, and records the window for IsViewVisible.
 */
using System.Windows;
using QualeRo.Presenters;
using QualeRo.Views;



namespace QualeRo.Loaders
{
	internal static class WindowViewLoader
	{
		private static Window lastLoadedView;



		private static void EnsureLastLoadedViewIsClosed()
		{
			if (lastLoadedView != null) lastLoadedView.Close();
			// Clearing the reference makes IsViewVisible report false until the next Load method
			// records a new window.
			lastLoadedView = null;
		}



		public static bool IsViewVisible
		{
			get
			{
				return lastLoadedView != null &&
					   lastLoadedView.IsVisible;
			}
		}



		public static AboutBox LoadAboutBox(bool isConnected)
		{
			EnsureLastLoadedViewIsClosed();

			var aboutBox = new AboutBox(isConnected);
			lastLoadedView = aboutBox;

			return aboutBox;
		}



		public static SignInWindow LoadSignInView()
		{
			EnsureLastLoadedViewIsClosed();

			var signInView = new SignInWindow();
			var presenter = new SignInPresenter(signInView);
			signInView.Presenter = presenter;

			lastLoadedView = signInView;

			return signInView;
		}



		public static SignInWindow LoadSignInView(SystemTrayPresenter systemTrayPresenter)
		{
			EnsureLastLoadedViewIsClosed();
			SignInWindow signIn = LoadSignInView();
			// lastLoadedView now holds the window that LoadSignInView just created, so this cast
			// reaches the same presenter that then receives the tray presenter.
			var signInView = lastLoadedView as SignInWindow;
			signInView.Presenter.SystemTrayPresenter = systemTrayPresenter;

			return signIn;
		}
	}
}
