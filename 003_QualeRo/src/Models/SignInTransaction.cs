using System;
using System.Threading.Tasks;
using QualeRo.Settings;



namespace QualeRo.Models
{
	/// <summary>
	/// One sign-in attempt; callers read IsSignedIn, Email, CurrentError and CurrentSessionToken
	/// after SingleSignOnAsync returns.
	/// </summary>
	internal abstract class SignInTransaction
	{
		public virtual bool IsSignedIn { get; protected set; }
		public virtual string Email { get; protected set; }
		/// <summary>
		/// Empty after a successful attempt, otherwise holds a translated message.
		/// </summary>
		public virtual string CurrentError { get; protected set; }
		public virtual Guid CurrentSessionGuid { get; protected set; }
		public virtual SessionToken CurrentSessionToken { get; protected set; }

		/// <summary>
		/// Completes the browser sign-in with the code and state its callback carries. A
		/// transaction that cannot sign in leaves its state as it is.
		/// </summary>
		public virtual Task SingleSignOnAsync(string code, string state)
		{
			return Task.CompletedTask;
		}
	}
}
