/*
 * Turns artifact blob maps and project data files into Central transfer items and opens a progress
 * bar for them on the tray, as EvoProgressUtils does for Evo. When an upload ends the publish event
 * is finished and its tracked status set; when a download ends its folder is marked complete. A
 * batch with errors is retried once the server answers again when it was cancelled by a lost
 * connection; otherwise the user is told, the status saved and the publish event deleted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Garsavia.Central.Client.API;
using Garsavia.Central.Client.API.DataContracts;
using Ixritra.Id.Client.API.DataContracts;
using log4net;
using QualeRo.Controls;
using QualeRo.Models;
using QualeRo.Presenters;

namespace QualeRo.Utils.Central
{
    /// <summary>
    /// Central project progress support
    /// </summary>
    class CentralProgressUtils
    {
        private static ILog log = LogManager.GetLogger(typeof(CentralProgressUtils));

        /// <summary>
        /// Each key is a local data file and each value the URL its blob goes to; a missing file
        /// is logged and skipped.
        /// </summary>
        internal static IEnumerable<CentralTransferItem> GetTransferItemsFromArtifactBlobs(Dictionary<string, string> blobs, CentralFileTransfer.TransferArtifactBlob transferFunc)
        {
            var items = new List<CentralTransferItem>();
            foreach (var blob in blobs)
            {
                var file = new FileInfo(blob.Key);
                if (!file.Exists)
                {
                    log.Error(blob.Key + " doesn't exist");
                    continue;
                }
                items.Add(new CentralTransferItem { TransferType = CentralTransferItemType.GenericArtifact, TransferUrl = blob.Value, File = file, Size = file.Length, TransferFunction = transferFunc });
            }
            return items;
        }

        /// <summary>
        /// One item per file id. On download the manifest item of the same id gives the size and
        /// the paths the contents are written to; on upload (no manifest) the local length is used.
        /// </summary>
        internal static List<CentralTransferItem> GetTransferItemsFromProjectFiles(Dictionary<int, FileInfo> files, CentralFileTransfer.TransferProjectFile transferFunc, List<CentralProjectManifestItem> manifestItems)
        {
            return files.Select(f =>
            {
                var manifestItem = manifestItems?.FirstOrDefault(m => m.file_id == f.Key);
                return new CentralTransferItem
                {
                    TransferType = CentralTransferItemType.ProjectFile,
                    FileId = f.Key,
                    File = f.Value,
                    Size = manifestItem?.file_size ?? f.Value.Length,
                    Filenames = manifestItem?.files ?? new List<string>(),
                    TransferFunction = transferFunc
                };
            }).ToList();
        }

        /// <summary>
        /// Uploads get the publish completion and cancel handlers, downloads the download
        /// completion handler; both get the retry handler. Nothing is shown without a connected
        /// tray presenter and the application.
        /// </summary>
        internal static void CreateAndShowProgressBar(CentralTransaction transaction, IEnumerable<CentralTransferItem> files, CentralTransferDetails details, bool retry = false)
        {
            var upload = details.TransferOperation == CentralOperationType.Upload;
            CentralFileTransfer.CompleteFileTransfer successCallback = upload ? CompleteProjectPublishTransfers : CompleteProjectDownloadTransfers;
            CentralFileTransfer.CancelFileTransfer cancelCallback = upload ? CancelPublishEvent : null;

            SystemTrayPresenter trayPresenter = QualeRoApplication.SystemTrayIconPresenter.Value;
            App app = QualeRoApplication.MainApplication.Value;
            if (trayPresenter == null || !trayPresenter.IsConnected || app == null)
                return;

            CentralProgressBar progressBar = app.Dispatcher.Invoke(() => new CentralProgressBar(trayPresenter, transaction, files, details, CheckForFileErrorsAndRetryTransfer, successCallback, cancelCallback, retry));
            trayPresenter.AddProgressBar(progressBar);
        }

        /// <summary>
        /// Finishes the publish event on the server and records the batch's status for
        /// checkCentralUploadComplete.
        /// </summary>
        internal static async Task CompleteProjectPublishTransfers(CentralTransferDetails details, CentralTransaction transaction, CentralTransferCompletionStatus status)
        {
            if (status == CentralTransferCompletionStatus.Success)
            {
                await transaction.FinishPublishEvent(new CentralPublishEvent { id = details.PublishEventId, self_link = new CentralLink { href = details.PublishEventLink } });
                Notify(details, true);
            }
            CentralUtils.UpdateUploadStatus(details.ServerUUID, details.PublishEventId, status);
        }

        /// <summary>
        /// Marks the download folder complete for checkCentralDownloadCompleted when the batch
        /// succeeded.
        /// </summary>
        internal static Task CompleteProjectDownloadTransfers(CentralTransferDetails details, CentralTransaction transaction, CentralTransferCompletionStatus status)
        {
            CentralUtils.TrackDownloadStatus(details.Directory, status == CentralTransferCompletionStatus.Success);
            if (status == CentralTransferCompletionStatus.Success)
            {
                Notify(details, true);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Returns true only when the user confirms; the upload is then marked aborted and its
        /// publish event deleted.
        /// </summary>
        internal static async Task<bool> CancelPublishEvent(CentralTransaction transaction, CentralTransferDetails details)
        {
            var message = _("Canceling the publish event would stop all active file uploads.\n\nAre you sure you want to cancel?");
            if (DisplayMessage(_("Publish to Central"), message, true) != MessagePresenter.ResultTypes.Yes)
                return false;

            CentralUtils.UpdateUploadStatus(details.ServerUUID, details.PublishEventId, CentralTransferCompletionStatus.Abort, message);
            await RollBackPublishEvent(transaction, details, _("Publish event cancelled successfully."));
            return true;
        }

        /// <summary>
        /// Deletes the publish event; a delete error replaces the message shown.
        /// </summary>
        static async Task RollBackPublishEvent(CentralTransaction transaction, CentralTransferDetails details, string message)
        {
            var deleteEventError = await transaction.DeletePublishEvent(details.PublishEventId);
            if (!string.IsNullOrEmpty(deleteEventError))
            {
                message = _f($"Error encountered while rolling back changes.\n\n {deleteEventError} \n\nPublish event {details.PublishEventId} is incomplete. Please contact your administrator to resolve the issue.");
            }
            DisplayMessage(_("Publish to Central"), message, false);
        }

        /// <summary>
        /// Runs when a batch ends with errors. A cancelled transfer (a lost connection) with no
        /// download error is retried on a new bar once CheckCentralConnection succeeds; any other
        /// failure is notified, saved as Error and, for uploads, rolled back.
        /// </summary>
        static async Task CheckForFileErrorsAndRetryTransfer(CentralTransaction transaction, IEnumerable<CentralTransferItem> files, CentralTransferDetails details, bool retry, Dictionary<string, Tuple<FileTransferStatus, string>> fileTransferErrors)
        {
            SystemTrayPresenter trayPresenter = QualeRoApplication.SystemTrayIconPresenter.Value;
            App app = QualeRoApplication.MainApplication.Value;
            if (trayPresenter == null || !trayPresenter.IsConnected || app == null || !fileTransferErrors.Any())
                return;

            var errors = fileTransferErrors.Values;
            if (retry && errors.Any(x => x.Item1 == FileTransferStatus.Cancelled) && !errors.Any(x => x.Item1 == FileTransferStatus.CentralServerDownloadError))
            {
                trayPresenter.ShowCentralServerConnectionStatus(false);
                if (transaction.CheckCentralConnection())
                {
                    trayPresenter.ShowCentralServerConnectionStatus(true);
                    CreateAndShowProgressBar(transaction, files, details);
                    return;
                }
            }

            Notify(details, false);

            var errorDetails = string.Join(Environment.NewLine, fileTransferErrors.Where(x => x.Value.Item1 != FileTransferStatus.None).Select(x => Path.GetFileName(x.Key) + ": " + x.Value.Item2));
            if (details.TransferOperation == CentralOperationType.Upload)
            {
                CentralUtils.UpdateUploadStatus(details.ServerUUID, details.PublishEventId, CentralTransferCompletionStatus.Error, errorDetails);
                await RollBackPublishEvent(transaction, details, _f($"Unable to complete the following publish:\n\n {errorDetails}"));
            }
            foreach (var error in fileTransferErrors)
            {
                trayPresenter.ShowCentralServerFileUploadError(Path.GetFileName(error.Key) + ": " + error.Value.Item2);
            }
        }

        /// <summary>
        /// Posts the end-of-batch notification and opens the notification window.
        /// </summary>
        static void Notify(CentralTransferDetails details, bool complete)
        {
            SystemTrayPresenter trayPresenter = QualeRoApplication.SystemTrayIconPresenter.Value;
            App app = QualeRoApplication.MainApplication.Value;
            if (trayPresenter == null || !trayPresenter.IsConnected || app == null)
                return;

            trayPresenter.AddLocalNotification(GetNotification(details, complete));
            app.Dispatcher.Invoke(() => trayPresenter.ShowNotificationWindow(true));
        }

        /// <summary>
        /// A notification for the end of a batch, on the Central publish or download topic; a
        /// completed one links to the project's portal page.
        /// </summary>
        internal static NotificationMessage GetNotification(CentralTransferDetails details, bool complete)
        {
            var download = details.TransferOperation == CentralOperationType.Download;
            var text = download
                ? (complete ? _("download from Central complete") : _("download from Central failed"))
                : (complete ? _("publish to Central complete") : _("publish to Central failed"));
            return new NotificationMessage
            {
                status = complete ? null : StatusIndicatorStates.Error.ToString(),
                read = false,
                content = new NotificationContent
                {
                    title = details.ClientProductName,
                    message = $"{details.ProjectName} {text}",
                    link = complete ? new NotificationLink { url = details.PortalUrl, label = _("Project Link") } : new NotificationLink()
                },
                topic = download ? CentralFileTransfer.DownloadNotificationTopic : CentralFileTransfer.PublishNotificationTopic,
                resource = string.Empty,
                uuid = Guid.NewGuid().ToString(),
                created_at = DateTime.Now,
                modified_at = DateTime.Now,
                priority = 99,
            };
        }

        /// <summary>
        /// Yes/No dialogs open on the calling thread, OK dialogs through the dispatcher; No comes
        /// back when nothing could be shown.
        /// </summary>
        private static MessagePresenter.ResultTypes DisplayMessage(string title, string message, bool yesNoDialog)
        {
            SystemTrayPresenter trayPresenter = QualeRoApplication.SystemTrayIconPresenter.Value;
            App app = QualeRoApplication.MainApplication.Value;
            if (trayPresenter == null || !trayPresenter.IsConnected)
                return MessagePresenter.ResultTypes.No;
            if (yesNoDialog)
                return trayPresenter.ShowMessageBoxOverExistingView(title, message, MessagePresenter.Buttons.YesNo);
            if (app == null)
                return MessagePresenter.ResultTypes.No;
            return app.Dispatcher.Invoke(() => trayPresenter.ShowMessageBoxOverExistingView(title, message, MessagePresenter.Buttons.OK));
        }

        private static string _(string text)
        {
            return Translate.TranslateString(text, Translate.GetCurrentLanguage());
        }

        private static string _f(FormattableString text)
        {
            return Translate.TranslateFormattableString(text, Translate.GetCurrentLanguage());
        }
    }
}
