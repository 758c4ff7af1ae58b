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



		public abstract SignInTransaction MakeSignInTransaction();
		public abstract SignOutTransaction MakeSignOutTransaction();
		public abstract UpdateTransaction MakeUpdateTransaction();
		public abstract CentralTransaction MakeCentralTransaction();



		private class TransactionFactoryImplementation : TransactionFactory
		{
			public override SignInTransaction MakeSignInTransaction()
			{
				return new SignInTransactionImplementation();
			}



			public override SignOutTransaction MakeSignOutTransaction()
			{
				return new SignOutTransactionImplementation();
			}



			public override UpdateTransaction MakeUpdateTransaction()
			{
				return new UpdateTransactionImplementation();
			}



			public override CentralTransaction MakeCentralTransaction()
			{
				return new CentralTransactionImplementation();
			}
		}
	}
}
