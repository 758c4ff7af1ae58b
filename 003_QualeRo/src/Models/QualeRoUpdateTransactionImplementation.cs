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

        private static string InstallerPath => Path.Combine(Path.GetTempPath(), _n("IxritraConnInstaller.exe"));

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

        public override async Task<bool> DownloadUpdate()
        {
            CurrentError = string.Empty;
            if (update == null && !await CheckForUpdate())
            {
                CurrentError = string.IsNullOrEmpty(CurrentError) ? _("No update is available.") : CurrentError;
                return false;
            }

            downloading = true;
            try
            {
                UpdateSize = update.Length;
                DownloadProgressInBytes = 0;
                using (var client = XIDClientFactory.MakeClient())
                {
                    var downloaded = await InstallerDownload.DownloadAsync(InstallerPath, update.NumberOfBlocks,
                        block => client.DownloadQualeRoBlockAsync(update.DownloadKey, block),
                        bytes => { DownloadProgressInBytes = bytes; OnDownloadProgressUpdated(); });
                    if (!downloaded)
                    {
                        CurrentError = _("The update could not be downloaded.");
                    }
                    return downloaded;
                }
            }
            catch (Exception exception)
            {
                log.Error(_n("Failed to download the update of the program."), exception);
                CurrentError = string.Format(_("Downloading the update failed because {0}."), exception.Message);
                return false;
            }
            finally
            {
                downloading = false;
            }
        }

        public override void Update()
        {
            try
            {
                InstallerDownload.Start(InstallerPath);
            }
            catch (Exception exception)
            {
                log.Error(_n("Failed to start the update of the program."), exception);
                CurrentError = string.Format(_("Starting the update failed because {0}."), exception.Message);
            }
        }

        private static string _(string text)
        {
            return Translate.TranslateString(text, Translate.GetCurrentLanguage());
        }

        private static string _n(string text)
        {
            return text;
        }
    }
}
