using System;
using System.Threading.Tasks;
using QualeRo.Services;
using QualeRo.Settings;
using log4net;



namespace QualeRo.Models
{
	/// <summary>
	/// Completes the browser sign-in: the identity service exchanges the code at its token
	/// address for the session, and the session with the user's e-mail, id and name is kept in
	/// the store.
	/// </summary>
	internal class SingleSignOnTransactionImplementation : SignInTransaction
	{
		private static readonly ILog log = LogManager.GetLogger(typeof(SingleSignOnTransactionImplementation));

		public override async Task SingleSignOnAsync(string code, string state)
		{
			CurrentError = string.Empty;
			IsSignedIn = false;
			CurrentSessionToken = null;

			if (!await IxritraIDUtil.IsSiteOnlineAsync())
			{
				CurrentError = IxritraIDUtil.OfflineErrorMessage;
				return;
			}

			try
			{
				using (var client = XIDClientFactory.MakeClient())
				{
					var sessionToken = await client.SingleSignOnAsync(code, state);
					if (sessionToken == null)
					{
						CurrentError = _("Sign-in failed with no reason.");
						return;
					}

					Email = client.GetEmail(sessionToken);
					Store.Instance.Token = sessionToken;
					Store.Instance.Email = Email;
					Store.Instance.ExternalId = client.GetIdentifier(sessionToken);
					Store.Instance.Name = client.GetName(sessionToken);
					Store.Save();

					CurrentSessionToken = sessionToken;
					IsSignedIn = true;
				}
			}
			catch (Exception exception)
			{
				log.Error(_n("Single sign-on failed."), exception);
				CurrentError = string.Format(_("Fatal sign-in error:\r\n{0}"), exception.Message);
			}
		}

		private static string _(string text)
		{
			return Translate.TranslateString(text, Translate.GetCurrentLanguage());
		}

		private static string _n(string text)
		{
			return text;
		}
	}
}
