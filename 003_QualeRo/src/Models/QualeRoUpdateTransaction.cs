using System.Threading.Tasks;



namespace QualeRo.Models
{
	/// <summary>
	/// Checks for a newer version of this program, downloads its installer and starts it.
	/// </summary>
	internal abstract class QualeRoUpdateTransaction : InstallerTransaction
	{
		public abstract Task<bool> CheckForUpdate();
		public abstract Task<bool> DownloadUpdate();
	}
}
