/*
 * Signs out a session through the XID client service, then asks the service whether that session
 * is still signed in. The local session is cleared only when it is not; failures are recorded in
 * CurrentError.
 */
using System;
using System.Windows;
using System.ServiceModel;
using QualeRo.Services;
using QualeRo.XIDServiceReference;



namespace QualeRo.Models
{
	internal class SignOutTransactionImplementation : SignOutTransaction
	{
		private IXIDClientService client;



		public SignOutTransactionImplementation()
		{
			// Starts true, so a transaction that was never run reads as signed out.
			IsSignedOut = true;
		}



		internal IXIDClientService Client
		{
			private get
			{
				if (client == null)
				{
					client = XIDClientFactory.MakeClient();
				}
				return client;
			}
			set
			{
				client = value;
			}
		}

		~SignOutTransactionImplementation()
		{
			XIDClientServiceClient c = client as XIDClientServiceClient;
			if (c != null)
			{
				try
				{
					c.Close();
				}
				catch (Exception)
				{
					c.Abort();
				}
			}
		}



		public override void SignOut(Guid sessionGuid)
		{
			CurrentError = string.Empty;

			try
			{
				Client.SignOut(sessionGuid);
				IsSignedOut = !Client.IsSignedIn(sessionGuid);

				if (!IsSignedOut)
				{
					CurrentError = @_("Sign-out failed with no reason.");
				}
				else
				{
					IxritraIDUtil.ClearSession();
				}
			}
			catch (Exception exception)
			{
				// An exception from either service call marks the sign-out as failed and reports
				// the exception's message.
				IsSignedOut = false;
				CurrentError = String.Format(@_("Sign-out failed because {0}."), exception.Message);
			}
		}

		#region Called to translate messages...

		private String @_(String text)
		{
			return Translate.TranslateString(text, Translate.GetCurrentLanguage());
		}

		#endregion
	}
}
