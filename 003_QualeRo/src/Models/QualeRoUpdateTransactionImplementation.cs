using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Ixritra.Id.Client.API;
using QualeRo.Services;
using log4net;



namespace QualeRo.Models
{
	/// <summary>
	/// Asks the identity service whether a newer version of this program exists and fetches its
	/// installer, which needs no session.
	/// </summary>
	internal class QualeRoUpdateTransactionImplementation : QualeRoUpdateTransaction
	{
		private static readonly ILog log = LogManager.GetLogger(typeof(QualeRoUpdateTransactionImplementation));

		/// <summary>
		/// Shared by all instances, so a second window does not start a second download.
		/// </summary>
		private static bool downloading = false;

		private QualeRoUpdateMessage update;

		public override bool IsInUpdate()
		{
			return downloading;
		}

		public override async Task<bool> CheckForUpdate()
		{
			CurrentError = string.Empty;
			if (!await IxritraIDUtil.IsSiteOnlineAsync())
			{
				CurrentError = IxritraIDUtil.OfflineErrorMessage;
				return false;
			}

			try
			{
				using (var client = XIDClientFactory.MakeClient())
				{
					var version = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
					update = await client.IsQualeRoUpdateAvailableAsync(version);
					return update != null;
				}
			}
			catch (Exception exception)
			{
				log.Error(_n("Failed to check for an update of the program."), exception);
				CurrentError = string.Format(_("Checking for updates failed because {0}."), exception.Message);
				return false;
			}
		}

		/// <summary>
		/// Downloads the update the last check found, checking first when there was none.
		/// </summary>
		public override async Task<bool> DownloadUpdate()
		{
			if (update == null && !await CheckForUpdate())
			{
				CurrentError = string.IsNullOrEmpty(CurrentError) ? _("No update is available.") : CurrentError;
				return false;
			}

			CurrentError = string.Empty;
			downloading = true;
			try
			{
				using (var client = XIDClientFactory.MakeClient())
				{
					return await DownloadInstallerAsync(Path.Combine(Path.GetTempPath(), _n("IxritraConnInstaller.exe")), update.Length, update.NumberOfBlocks,
						block => client.DownloadQualeRoBlockAsync(update.DownloadKey, block));
				}
			}
			finally
			{
				downloading = false;
			}
		}
	}
}
