using System.Threading.Tasks;



namespace QualeRo.Models
{
	/// <summary>
	/// Records this machine's system and licence information with the identity service.
	/// </summary>
	internal abstract class LogTransaction
	{
		public abstract Task RecordSystemInformationAsync();
	}
}
