/*
 * Base for one sign-out attempt; SignOut sets IsSignedOut and CurrentError for callers to read.
 */
using System;
using System.Windows;
using QualeRo.Services;



namespace QualeRo.Models
{
	internal abstract class SignOutTransaction
	{
		public virtual bool IsSignedOut { get; protected set; }
		public virtual string CurrentError { get; protected set; }

		public abstract void SignOut(Guid sessionGuid);
	}
}
