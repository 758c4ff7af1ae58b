/*
 * Builds a JSON body of the machine identifier and the stored user's e-mail and external id, then
 * opens a mailto link that carries it under the sign-out subject.
 */
using System;
using QualeRo.Services;
using QualeRo.Settings;
using QualeRo.Utils;
using log4net;
using Newtonsoft.Json;



namespace QualeRo.Models
{
	/// <summary>
	/// The sign-out mail names the user and the machine the session was on.
	/// </summary>
	internal class OfflineSignOutTransactionImplementation : OfflineSignOutTransaction
	{
		private static readonly ILog log = LogManager.GetLogger(typeof(OfflineSignOutTransactionImplementation));

		public override void SendEmailSignOut(SessionToken sessionToken)
		{
			try
			{
				var request = JsonConvert.SerializeObject(new
				{
					MachineId = MachineIdentification.SingleIdentifierAsBase64(),
					Store.Instance.Email,
					Store.Instance.ExternalId
				});

				// Subject and body are both percent-escaped, so braces, quotes and ampersands in
				// the JSON survive inside the mailto link.
				OpenUri.Navigate(string.Format(_n("mailto:?subject={0}&body={1}"), Uri.EscapeDataString(XIDClientFactory.SignOutEmailSubject), Uri.EscapeDataString(request)));
			}
			catch (Exception exception)
			{
				// A failure is only logged, because this class has no error property to report it
				// through.
				log.Error(_n("Failed to send the sign-out e-mail."), exception);
			}
		}

		private static string _n(string text)
		{
			return text;
		}
	}
}
