/*
 * Abstract factory for the transaction objects the app runs, reached through the static Instance
 * property. On first read, Instance creates the private TransactionFactoryImplementation, which
 * returns a new concrete transaction on every Make call. Assigning Instance replaces that factory
 * for all later callers.
 */
namespace QualeRo.Models
{
	internal abstract class TransactionFactory
	{
		private static TransactionFactory theInstance;



		public static TransactionFactory Instance
		{
			get
			{
				// The default factory is built lazily on the first read, and again after Instance
				// has been set to null.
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



		/// <summary>
		/// Each Make method shown returns a new object, so transaction state such as errors is not
		/// carried between calls.
		/// </summary>
		public abstract SignInTransaction MakeSignInTransaction();
		public abstract OfflineSignInTransaction MakeOfflineSignInTransaction();
		public abstract OfflineSignOutTransaction MakeOfflineSignOutTransaction();
		public abstract NotificationTransaction MakeNotificationTransaction();
		public abstract QualeRoUpdateTransaction MakeQualeRoUpdateTransaction();
		public abstract SoftwareUpdateTransaction MakeSoftwareUpdateTransaction();
		public abstract LogTransaction MakeLogTransaction();
		public abstract CentralTransaction MakeCentralTransaction();
		public abstract EvoTransaction MakeEvoTransaction();



		/// <summary>
		/// Private and nested, so code outside TransactionFactory reaches these constructors only
		/// through Instance.
		/// </summary>
		private class TransactionFactoryImplementation : TransactionFactory
		{
			public override SignInTransaction MakeSignInTransaction()
			{
				return new SingleSignOnTransactionImplementation();
			}



			public override OfflineSignInTransaction MakeOfflineSignInTransaction()
			{
				return new OfflineSignInTransactionImplementation();
			}



			public override OfflineSignOutTransaction MakeOfflineSignOutTransaction()
			{
				return new OfflineSignOutTransactionImplementation();
			}



			public override NotificationTransaction MakeNotificationTransaction()
			{
				return new NotificationTransactionImplementation();
			}



			public override QualeRoUpdateTransaction MakeQualeRoUpdateTransaction()
			{
				return new QualeRoUpdateTransactionImplementation();
			}



			public override SoftwareUpdateTransaction MakeSoftwareUpdateTransaction()
			{
				return new SoftwareUpdateTransactionImplementation();
			}



			public override LogTransaction MakeLogTransaction()
			{
				return new LogTransactionImplementation();
			}



			public override CentralTransaction MakeCentralTransaction()
			{
				return new CentralTransactionImplementation();
			}



			public override EvoTransaction MakeEvoTransaction()
			{
				return new EvoTransactionImplementation();
			}
		}
	}
}
