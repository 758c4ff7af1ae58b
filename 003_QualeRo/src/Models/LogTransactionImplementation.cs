using System;
using System.Threading.Tasks;
using Ixritra.Id.Client.API;
using QualeRo.Services;
using QualeRo.Settings;
using QualeRo.Utils;
using log4net;
using Newtonsoft.Json;



namespace QualeRo.Models
{
	/// <summary>
	/// Reads the installed products and system details, checks their licence keys against the
	/// compromised ones, and sends the details with the stored session.
	/// </summary>
	internal class LogTransactionImplementation : LogTransaction
	{
		private static readonly ILog log = LogManager.GetLogger(typeof(LogTransactionImplementation));

		public override async Task RecordSystemInformationAsync()
		{
			try
			{
				var information = await new SystemLicenseInformation().GetAsync();
				await CompromisedKeys.CheckAgainstLicenseKeysAsync(information);

				// The request carries the same members as the information read.
				var request = JsonConvert.DeserializeObject<LogSystemInformationRequest>(JsonConvert.SerializeObject(information));
				using (var client = XIDClientFactory.MakeClient())
				{
					await client.LogSystemInformationAsync(Store.Instance.Token, request);
				}
			}
			catch (Exception exception)
			{
				log.Error("Failed to record the system information.", exception);
			}
		}
	}
}
