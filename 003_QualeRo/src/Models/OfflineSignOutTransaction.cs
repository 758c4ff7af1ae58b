using QualeRo.Settings;



namespace QualeRo.Models
{
	/// <summary>
	/// Tells the service by e-mail that an offline session has ended.
	/// </summary>
	internal abstract class OfflineSignOutTransaction
	{
		public abstract void SendEmailSignOut(SessionToken sessionToken);
	}
}
