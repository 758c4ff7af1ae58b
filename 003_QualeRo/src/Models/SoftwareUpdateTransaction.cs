using System;
using System.Threading.Tasks;



namespace QualeRo.Models
{
	/// <summary>
	/// Checks for a newer version of an installed product, downloads its installer and starts
	/// it.
	/// </summary>
	internal abstract class SoftwareUpdateTransaction : InstallerTransaction
	{
		/// <summary>
		/// Returns whether an update exists, with the name and address of its release notes.
		/// </summary>
		public abstract Task<Tuple<bool, string, string>> CheckForUpdate(string product, string version);
		public abstract Task<bool> DownloadUpdate(string product, string version);
	}
}
