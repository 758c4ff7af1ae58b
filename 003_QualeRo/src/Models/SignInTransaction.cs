using System;
using System.Windows;
using System.ServiceModel;
using QualeRo.Settings;
using QualeRo.Services;
using QualeRo.XIDServiceReference;
using QualeRo.Utils;



namespace QualeRo.Models
{
	/// <summary>
	/// One sign-in attempt; callers read IsSignedIn, CurrentError and CurrentSessionGuid after
	/// SignIn returns.
	/// </summary>
	internal abstract class SignInTransaction
	{
		public virtual bool IsSignedIn { get; protected set; }
		/// <summary>
		/// Empty after a successful attempt, otherwise holds a translated message.
		/// </summary>
		public virtual string CurrentError { get; protected set; }
		public virtual Guid CurrentSessionGuid { get; protected set; }

		public abstract void SignIn(string email, string password, bool keepSession);
	}
}
