using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using QualeRo.Services;
using QualeRo.Utils;
using log4net;
using Newtonsoft.Json;



namespace QualeRo.Models
{
	/// <summary>
	/// The request mail carries the machine, the product and version, the licence keys to
	/// surrender and the request identifier. A reply is a licence and sign-in grant that only the
	/// service can vouch for, and this program has no way to verify it, so every reply is refused.
	/// </summary>
	internal class OfflineSignInTransactionImplementation : OfflineSignInTransaction
	{
		private static readonly ILog log = LogManager.GetLogger(typeof(OfflineSignInTransactionImplementation));

		public override void SendEmailSignIn(string product, string version, List<string> listOfLicenseKeysToSurrender, string requestIdentifier)
		{
			CurrentError = string.Empty;

			try
			{
				var request = JsonConvert.SerializeObject(new
				{
					MachineId = MachineIdentification.SingleIdentifierAsBase64(),
					Product = product,
					Versions = string.IsNullOrWhiteSpace(version) ? new List<string>() : new List<string> { version },
					ListOfLicenseKeysToSurrender = listOfLicenseKeysToSurrender,
					RequestIdentifier = requestIdentifier
				});

				OpenUri.Navigate(string.Format(_n("mailto:?subject={0}&body={1}"), Uri.EscapeDataString(XIDClientFactory.EntitlementEmailSubject), Uri.EscapeDataString(request)));
			}
			catch (Exception exception)
			{
				log.Error(_n("Failed to send the sign-in request e-mail."), exception);
				CurrentError = string.Format(_("Sign-in request failed because {0}."), exception.Message);
			}
		}

		public override Task<bool> SignInFromEmail(string product, string version, string requestIdentifier, string emailContent)
		{
			Email = string.Empty;
			CurrentSessionToken = null;
			CurrentError = _("The sign-in reply cannot be verified without a connection to Garsavia online services. Please sign in when you are online.");
			log.Warn(_n($"Offline sign-in reply for request {requestIdentifier} refused."));
			return Task.FromResult(false);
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
