using System;
using System.IO;
using System.Threading.Tasks;
using Ixritra.Id.Client.API;
using QualeRo.Services;
using QualeRo.Settings;
using log4net;



namespace QualeRo.Models
{
	/// <summary>
	/// Asks the identity service, with the stored session, whether a newer version of a product
	/// exists and fetches its installer.
	/// </summary>
	internal class SoftwareUpdateTransactionImplementation : SoftwareUpdateTransaction
	{
		private static readonly ILog log = LogManager.GetLogger(typeof(SoftwareUpdateTransactionImplementation));

		/// <summary>
		/// Shared by all instances, so only one product downloads at a time.
		/// </summary>
		private static bool downloading = false;

		public override bool IsInUpdate()
		{
			return downloading;
		}

		public override async Task<Tuple<bool, string, string>> CheckForUpdate(string product, string version)
		{
			CurrentError = string.Empty;
			if (!await IxritraIDUtil.IsSiteOnlineAsync())
			{
				CurrentError = IxritraIDUtil.OfflineErrorMessage;
				return Tuple.Create(false, string.Empty, string.Empty);
			}

			try
			{
				using (var client = XIDClientFactory.MakeClient())
				{
					var update = await client.IsSoftwareUpdateAvailableAsync(Store.Instance.Token, product, version);
					if (update != null)
					{
						return Tuple.Create(true, update.ReleaseNotesName, update.ReleaseNotesUrl);
					}
				}
			}
			catch (Exception exception)
			{
				log.Error(_n($"Failed to check for an update of {product}."), exception);
				CurrentError = string.Format(_("Checking for updates failed because {0}."), exception.Message);
			}

			return Tuple.Create(false, string.Empty, string.Empty);
		}

		/// <summary>
		/// Asks again for the update and fetches its blocks by the version it names.
		/// </summary>
		public override async Task<bool> DownloadUpdate(string product, string version)
		{
			CurrentError = string.Empty;
			downloading = true;
			try
			{
				using (var client = XIDClientFactory.MakeClient())
				{
					var update = await client.IsSoftwareUpdateAvailableAsync(Store.Instance.Token, product, version);
					if (update == null)
					{
						CurrentError = _("No update is available.");
						return false;
					}

					return await DownloadInstallerAsync(Path.Combine(Path.GetTempPath(), _n($"{product}-{update.Version}.exe")), update.Length, update.NumberOfBlocks,
						block => client.DownloadBlockAsync(Store.Instance.Token, product, update.Version, block));
				}
			}
			catch (Exception exception)
			{
				log.Error(_n($"Failed to download the update of {product}."), exception);
				CurrentError = string.Format(_("Downloading the update failed because {0}."), exception.Message);
				return false;
			}
			finally
			{
				downloading = false;
			}
		}
	}
}
