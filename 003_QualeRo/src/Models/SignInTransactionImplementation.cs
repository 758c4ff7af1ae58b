/*
 * Signs in with an email and password against the XID client service and records the outcome in
 * the inherited IsSignedIn, CurrentError and CurrentSessionGuid. On success it also stores the
 * session, email and identifier in the settings Store. The service client is created lazily
 * through Client or assigned from outside. After every attempt that reaches the try block, the
 * client is closed, or aborted if closing throws.
 */
using System;
using System.ServiceModel;
using QualeRo.Settings;
using QualeRo.Services;
using QualeRo.XIDServiceReference;
using QualeRo.Utils;



namespace QualeRo.Models
{
	internal class SignInTransactionImplementation : SignInTransaction
	{
		private IXIDClientService client;

		/// <summary>
		/// Assigning a client replaces the lazily made one; the getter is private, so only this
		/// class reads it.
		/// </summary>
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

		~SignInTransactionImplementation()
		{
			XIDClientServiceClient c = client as XIDClientServiceClient;
			if (c != null)
				c.Abort();
		}

		public override void SignIn(string email, string password, bool keepSession)
		{
			// Default error messages...
			CurrentError = string.Empty;
			CurrentSessionGuid = Guid.Empty;
			IsSignedIn = false;

			if (!IxritraIDUtil.IsSiteOnline())
			{
				CurrentError = IxritraIDUtil.OfflineErrorMessage;
				return;
			}

			try
			{
				string ixritraId = string.Format(_n("email:{0}"), email);

				Guid sessionGuid = Client.SignIn(ixritraId, password, SystemID.GlobalID);
				IsSignedIn = Client.IsSignedIn(sessionGuid);

				var needToSave = false;
				// A changed KeepSession is saved even when sign-in fails; Store.Save runs only
				// when this setting or the session data changed.
				if (Store.Instance.KeepSession != keepSession)
				{
					Store.Instance.KeepSession = keepSession;
					needToSave = true;
				}

				if (IsSignedIn)
				{
					CurrentSessionGuid = sessionGuid;
					Store.Instance.SessionGuid = sessionGuid;
					Store.Instance.Email = email;
					Store.Instance.ExternalId = Client.GetIdentifier(sessionGuid);
					needToSave = true;
				}
				else
				{
					CurrentError = @_("Sign-in failed with no reason.");
				}

				if (needToSave)
				{
					Store.Save();
				}
			}
			catch (FaultException exception)
			{
				// Fault messages are matched exactly; any other fault text falls to the generic
				// fatal message, which carries the full exception.
				if (exception.Message == "XIDDoesNotExistException")
				{
					CurrentError = @_("Sign-in failed because this Ixritra ID does not exist.");
				}
				else if (exception.Message == "XIDPasswordMisMatchException")
				{
					CurrentError = @_("Sign-in failed because your password is incorrect.");
				}
				else if (exception.Message == "XIDNotActivatedException")
				{
					CurrentError = @_("Sign-in failed because your Ixritra ID has not been activated.");
				}
				else
				{
					CurrentError = string.Format(@_("Fatal sign-in error:\r\n{0}"), exception.ToString());
				}
			}
			catch (Exception exception)
			{
				CurrentError = string.Format(@_("Fatal sign-in error:\r\n{0}"), exception.ToString());
			}
			finally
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
					// Clearing the field makes the next Client access build a new client.
					client = null;
				}
			}
		}

		#region Translation...

		public string @_(string text)
		{
			return Translate.TranslateString(text, Translate.GetCurrentLanguage());
		}

		public string _n(string text)
		{
			return text;
		}

		#endregion

	}
}
