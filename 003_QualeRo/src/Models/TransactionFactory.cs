namespace QualeRo.Models
{
	/// <summary>
	/// Lazily created singleton; the setter lets another factory replace it, and setting null
	/// brings back the default on next use.
	/// </summary>
	internal abstract class TransactionFactory
	{
		private static TransactionFactory theInstance;



		public static TransactionFactory Instance
		{
			get
			{
				if (theInstance == null)
				{
					theInstance = new TransactionFactoryImplementation();
				}
				return theInstance;
			}
			set
			{
				theInstance = value;
			}
		}



		public virtual SignInTransaction MakeSignInTransaction() => new SingleSignOnTransactionImplementation();
		public virtual OfflineSignInTransaction MakeOfflineSignInTransaction() => new OfflineSignInTransactionImplementation();
		public virtual OfflineSignOutTransaction MakeOfflineSignOutTransaction() => new OfflineSignOutTransactionImplementation();
		public virtual NotificationTransaction MakeNotificationTransaction() => new NotificationTransactionImplementation();
		public virtual QualeRoUpdateTransaction MakeQualeRoUpdateTransaction() => new QualeRoUpdateTransactionImplementation();
		public virtual SoftwareUpdateTransaction MakeSoftwareUpdateTransaction() => new SoftwareUpdateTransactionImplementation();
		public virtual LogTransaction MakeLogTransaction() => new LogTransactionImplementation();
		public virtual CentralTransaction MakeCentralTransaction() => new CentralTransactionImplementation();
		public virtual EvoTransaction MakeEvoTransaction() => new EvoTransactionImplementation();



		/// <summary>
		/// The makers above give the program's own transactions; a replacement factory overrides
		/// those it changes.
		/// </summary>
		private class TransactionFactoryImplementation : TransactionFactory
		{
		}
	}
}
