using System.Collections.Generic;
using System.Threading.Tasks;
using QualeRo.Settings;



namespace QualeRo.Models
{
	/// <summary>
	/// Sign-in without a connection: a request goes out by e-mail, and the reply the user pastes
	/// back is applied. Callers read Email, CurrentSessionToken and CurrentError afterwards.
	/// </summary>
	internal abstract class OfflineSignInTransaction
	{
		public virtual string Email { get; protected set; }
		public virtual SessionToken CurrentSessionToken { get; protected set; }
		/// <summary>
		/// Empty after a successful step, otherwise holds a translated message.
		/// </summary>
		public virtual string CurrentError { get; protected set; }

		public abstract void SendEmailSignIn(string product, string version, List<string> listOfLicenseKeysToSurrender, string requestIdentifier);

		public abstract Task<bool> SignInFromEmail(string product, string version, string requestIdentifier, string emailContent);
	}
}
