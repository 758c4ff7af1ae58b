/*
 * Turns remote object-file records and blob URL maps into transfer items, then opens a progress
 * bar whose success, retry and cancel callbacks depend on the direction of the transfer. When an
 * upload ends, the publish event is finished, per-object metadata is saved as the upload status,
 * and an activity is queued. A download only queues the activity. When a progress bar reports
 * errors, a cancelled transfer that may be retried leads to a connection check and a fresh
 * progress bar. Otherwise the user is notified, the error status is saved and the publish event is
 * deleted. All user-facing work goes through the tray presenter and happens only while it exists
 * and is connected.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using QualeRo.Controls;
using QualeRo.Models;
using QualeRo.Presenters;
using QualeRo.Properties;
using QualeRo.Translation;
using log4net;
using Garsavia.Evo.Client.API;
using Ixritra.Id.Client.API;

namespace QualeRo.Utils.Evo
{
    /// <summary>
    /// Evo project progress support
    /// </summary>
    class EvoProgressUtils
    {
        /// <summary>
        /// Makes one item per remote object file, copying its remote path, workspace, object ID and
        /// HTTP method, and sharing one transfer delegate across all items. For example, an upload
        /// of three files where one local path is missing returns two items and logs one error.
        /// </summary>
        internal static List<EvoTransferItem> GetTransferItemsFromObjectFiles(bool upload, IEnumerable<EvoTransferFileRemoteDetail> files, EvoFileTransfer.TransferObjectFile transferFunc)
        {
            var fileDetails = new List<EvoTransferItem>();
            foreach (var file in files)
            {
                var item = new EvoTransferItem
                {
                    FileName = file.Name,
                    Folder = file.RemotePath,
                    WorkspaceUUID = file.WorkspaceUUID,
                    TransferType = EvoTransferItemType.ObjectFile,
                    TransferFunction = transferFunc,
                    HttpMethod = file.MethodType,
                    ObjectID = file.ObjectID
                };

                // The existence check applies only to uploads, because only an upload reads the
                // local file. A download item is kept even when nothing exists at its name yet.
                if (upload && !File.Exists(item.FileName))
                {
                    LogManager.GetLogger(typeof(EvoProgressUtils)).Error(item.FileName + " doesn't exist");
                    continue;
                }

                // A download has no local length to read, so its Size stays 0. An upload takes the
                // byte length of the file on disk.
                item.Size = upload ? new FileInfo(item.FileName).Length : 0;
                fileDetails.Add(item);
            }
            return fileDetails;
        }

        /// <summary>
        /// Each dictionary key is a local file name and each value is its transfer URL. The HTTP
        /// method is Create for uploads and Get for downloads. Nothing is checked or skipped here, so
        /// when uploading, every key must name an existing file because its length is read
        /// directly.
        /// </summary>
        internal static List<EvoTransferItem> GetTransferItemsFromBlobFiles(bool upload,
            Dictionary<string, string> files, EvoFileTransfer.TransferBlobFile transferFunc)
        {
            var fileDetails = new List<EvoTransferItem>();
            foreach (var file in files)
            {
                var item = new EvoTransferItem()
                {
                    FileName = file.Key,
                    TransferUrl = file.Value,
                    TransferType = EvoTransferItemType.BlobFile,
                    TransferFunction = transferFunc,
                    HttpMethod = upload ? EvoHttpMethodType.Create : EvoHttpMethodType.Get,
                };
                item.Size = upload ? new FileInfo(item.FileName).Length : 0;
                fileDetails.Add(item);
            }
            return fileDetails;
        }

        /// <summary>
        /// Upload bars get the publish completion handler and the cancel handler. Download bars get
        /// the download completion handler and no cancel handler. Every bar gets
        /// CheckForFileErrorsAndRetryTransfer as its retry handler. The retry flag is passed on to
        /// the bar unchanged.
        /// </summary>
        internal static void CreateAndShowProgressBar(Models.EvoTransaction transaction, IEnumerable<EvoTransferItem> files,
            EvoTransferDetails details, bool retry = false)
        {
            EvoFileTransfer.CompleteFileTransfer successCallback;
            EvoFileTransfer.RetryProjectFileTransfer retryCallback = 
                new EvoFileTransfer.RetryProjectFileTransfer(CheckForFileErrorsAndRetryTransfer);
            EvoFileTransfer.CancelFileTransfer cancelCallback = null;
            if (details.TransferOperation == EvoOperationType.Upload)
            {
                successCallback = new EvoFileTransfer.CompleteFileTransfer(CompleteProjectPublishTransfers);
                cancelCallback = new EvoFileTransfer.CancelFileTransfer(CancelPublishEvent);
            }
            else
            {
                successCallback = new EvoFileTransfer.CompleteFileTransfer(CompleteProjectDownloadTransfers);
            }

            // If the tray presenter is missing or disconnected, or the application is null, no bar
            // is created and the call returns silently.
            SystemTrayPresenter trayPresenter = QualeRoApplication.SystemTrayIconPresenter.Value;
            if (trayPresenter != null && trayPresenter.IsConnected)
            {
                App app = QualeRoApplication.MainApplication.Value;
                if (app == null)
                    return;

                // Create and show new ProgressBarControl
                EvoProgressBar progressBarControl = app.Dispatcher.Invoke(() =>
                {
                    return new EvoProgressBar(trayPresenter, transaction, files, details,
                        retryCallback, successCallback, cancelCallback, retry);
                });
                trayPresenter.AddProgressBar(progressBarControl);
            }
        }

        /// <summary>
        /// Steps run in order: finish the publish event on the server, save the publish history,
        /// then queue an activity. The status argument is saved, and decides whether an activity is
        /// queued and what it is named.
        /// </summary>
        internal static async Task CompleteProjectPublishTransfers(EvoTransferDetails details, Models.EvoTransaction transaction,
            GeoscienceObjectTransferCompletionStatus status, IDictionary<string, ITransferDetails> transferDetails)
        {
            await transaction.FinishPublishEvent(new EvoPublishEvent
            {
                self_link = new EvoLink { href = details.PublishEventLink }
            });

            // Save the status for publish history
            var objectMetadata = transferDetails.Where(detail => detail.Value is IUploadObjectfileDetails)
                .Select(detail => new KeyValuePair<string, GeoscienceObjectMetadata>(detail.Key,
                    Conversion.FromEvoClientObjectInfo((detail.Value as IUploadObjectfileDetails).ObjectInfo)));
            EvoTransferStatusInfo.UpdateUploadStatus(details.Directory, new GeoscienceObjectTransferStatus
            {
                Status = status,
                Error = string.Empty,
                ObjectMetadata = objectMetadata.ToDictionary(kvp => kvp.Key, kvp => kvp.Value)
            });

            // Only Success and Error queue an activity, named Upload or UploadError. Any other
            // status, such as Abort, queues nothing.
            if (status == GeoscienceObjectTransferCompletionStatus.Success
                || status == GeoscienceObjectTransferCompletionStatus.Error)
            {
                ActivityLogger.AddActivtyToQueue(@"Activity", @"Process", 
                    status == GeoscienceObjectTransferCompletionStatus.Success ? @"Upload" : @"UploadError",
                    null, 1, new Dictionary<string, string>()
                    {
                        { @"ProductName", details.ClientProductName },
                        { @"ProductVersion", details.ClientProductVersion },
                    });
            }
        }

        /// <summary>
        /// The transaction and transfer details are not used. Awaiting a completed task keeps the
        /// signature that the completion delegate needs.
        /// </summary>
        internal static async Task CompleteProjectDownloadTransfers(EvoTransferDetails details, Models.EvoTransaction _,
            GeoscienceObjectTransferCompletionStatus status, IDictionary<string, ITransferDetails> __)
        {
            if (status == GeoscienceObjectTransferCompletionStatus.Success
                || status == GeoscienceObjectTransferCompletionStatus.Error)
            {
                ActivityLogger.AddActivtyToQueue(@"Activity", @"Process",
                     status == GeoscienceObjectTransferCompletionStatus.Success ? @"Download" : @"DownloadError",
                     null, 1, new Dictionary<string, string>()
                     {
                        { @"ProductName", details.ClientProductName },
                        { @"ProductVersion", details.ClientProductVersion },
                     });
            }

            await Task.CompletedTask;
        }

        /// <summary>
        /// Returns true only after the user answers Yes. The Abort status is then saved with the
        /// prompt text as its error, and the event is rolled back as a user cancellation. When no
        /// connected tray presenter exists, DisplayMessage returns No, so the cancellation is
        /// refused and false is returned.
        /// </summary>
        internal static async Task<bool> CancelPublishEvent(Models.EvoTransaction transaction, EvoTransferDetails details)
        {
            string message = 
                "Canceling the publish event would stop all active file uploads." +
                    "\n\n" +
                "Are you sure you want to cancel?";
            // The Yes/No dialog is opened on the calling thread, not through the dispatcher.
            MessagePresenter.ResultTypes cancelResult = DisplayMessage(TranslateText("Publish to Evo"), TranslateText(message), true);

            if (cancelResult == MessagePresenter.ResultTypes.Yes)
            {
                EvoTransferStatusInfo.UpdateUploadStatus(details.Directory, new GeoscienceObjectTransferStatus
                {
                    Status = GeoscienceObjectTransferCompletionStatus.Abort,
                    Error = message
                });
                await RollBackPublishEvent(transaction, details, true, string.Empty);
                return true;
            }
            return false;
        }

        /// <summary>
        /// An empty or null result from DeletePublishEvent means the rollback succeeded. A delete
        /// error takes priority over both other messages. For example, if the delete returns
        /// "timeout" after the user cancels, the user sees the incomplete-event text with the event
        /// ID instead of the cancelled message.
        /// </summary>
        static async Task RollBackPublishEvent(Models.EvoTransaction transaction, EvoTransferDetails details, 
            bool userCancellation, string errors)
        {
            string deleteEventError = await transaction.DeletePublishEvent(details.PublishEventId);
            string message;
            if (!string.IsNullOrEmpty(deleteEventError))
            {
                message = "Error encountered while rolling back changes.\n\n " + deleteEventError + " \n\n";
                message += string.Format("Publish event {0} is incomplete. Please contact your administrator to resolve the issue.", details.PublishEventId);
            }
            else if (!userCancellation)
            {
                message = "Unable to complete the following publish:\n\n " + errors;
            }
            else
            {
                message = "Publish event cancelled successfully.";
            }
            DisplayMessage(TranslateText("Publish to Evo"), TranslateFormat($"{message}"), false);
        }

        /// <summary>
        /// Joins the key and text of every entry whose status is not OK, with no separator
        /// between entries. For example, {"a.csv": (Cancelled, "x"), "b.csv": (OK, "")} gives
        /// "a.csv-&gt; x". An empty dictionary gives an empty string.
        /// </summary>
        public static string GetAllErrorDetails(Dictionary<string, Tuple<FileTransferStatus, string>> fileTransferErrors)
        {
            var errors = string.Empty;
            foreach (var file in fileTransferErrors)
            {
                if (file.Value.Item1 != FileTransferStatus.OK)
                {
                    errors += $"{file.Key}-> {file.Value.Item2}";
                }
            }
            return errors;
        }

        /// <summary>
        /// Runs as the progress bar's retry callback when transfers end. There are three outcomes:
        /// reconnect and restart, report errors and roll back, or report success. Nothing happens
        /// unless the tray presenter is connected and the application exists.
        /// </summary>
        static async Task CheckForFileErrorsAndRetryTransfer(Models.EvoTransaction transaction, 
            IEnumerable<EvoTransferItem> files, EvoTransferDetails details, bool retry)
        {
            SystemTrayPresenter trayPresenter = QualeRoApplication.SystemTrayIconPresenter.Value;
            if (trayPresenter != null && trayPresenter.IsConnected)
            {
                App app = QualeRoApplication.MainApplication.Value;
                if (app != null)
                {
                    // Any entry at all sends control into the error branch, even one whose status
                    // is OK.
                    if (transaction.FileTransferErrors.Any())
                    {
                        var errors = transaction.FileTransferErrors.Values;
                        bool handledByRetry = false;
                        if (retry)
                        {
                            // check if cancel() was called for blob upload/download
                            if (errors.Any(x => x.Item1 == FileTransferStatus.Cancelled))
                            {
                                if (!errors.Any(x => x.Item1 == FileTransferStatus.Failed))
                                {
                                    handledByRetry = true;
                                    trayPresenter.ShowCentralServerConnectionStatus(false);
                                    var connectPingResults = await transaction.CheckEvoConnection();
                                    if (connectPingResults.Item2)
                                    {
                                        trayPresenter.ShowCentralServerConnectionStatus(true);
                                        // This call omits the retry argument, so the new bar
                                        // receives false. It restarts with the same transfer items
                                        // and details.
                                        CreateAndShowProgressBar(transaction, files, details);
                                    }
                                }
                            }
                        }

                        // A failure that no retry handled is notified, saved as Error with every
                        // non-OK error from GetAllErrorDetails, and rolled back. This happens
                        // for downloads as well as uploads.
                        if (!handledByRetry)
                        {
                            // emit notification for error
                            var notification = GetErrorNotification(details.FileName, details.TransferOperation);
                            trayPresenter.AddLocalNotification(notification);
                            app.Dispatcher.Invoke(() => trayPresenter.ShowNotificationWindow(true));

                            // Save the status for publish history                        
                            EvoTransferStatusInfo.UpdateUploadStatus(details.Directory, new GeoscienceObjectTransferStatus
                            {
                                Status = GeoscienceObjectTransferCompletionStatus.Error,
                                Error = GetAllErrorDetails(transaction.FileTransferErrors)
                            });

                            // Only Failed entries reach the rollback message, each as
                            // "file name: text" separated by a blank line. For example,
                            // "C:\p\a.grd" with "bad name" becomes "a.grd: bad name". Other errors
                            // appear only in the saved status and in the per-file messages below.
                            var errorDetails = string.Join(Environment.NewLine + Environment.NewLine,
                                transaction.FileTransferErrors
                                .Where(x => x.Value.Item1 == FileTransferStatus.Failed)
                                .Select(x => Path.GetFileName(x.Key) + ": " + x.Value.Item2));
                            await RollBackPublishEvent(transaction, details, false, errorDetails);
                        }

                        // Every recorded error is shown per file, both after a rollback and after
                        // a retry.
                        foreach (var error in transaction.FileTransferErrors)
                        {
                            trayPresenter.ShowEvoServerFileUploadError(Path.GetFileName(error.Key) + ": " + error.Value.Item2);
                        }
                    }
                    else
                    {
                        // With no recorded errors, a completion notification linking to the portal
                        // URL is shown.
                        var notification = GetProgressNotification(details.FileName, details.TransferOperation, details.PortalUrl);
                        trayPresenter.AddLocalNotification(notification);
                        app.Dispatcher.Invoke(() => trayPresenter.ShowNotificationWindow(true));
                    }
                }
            }
        }

        /// <summary>
        /// Returns No whenever no dialog could be shown: when the tray presenter is missing or
        /// disconnected, or when the application is null for an OK dialog. OK dialogs go through
        /// the dispatcher, whose Invoke returns object, so the result must be cast back.
        /// </summary>
        private static MessagePresenter.ResultTypes DisplayMessage(string title, string message, 
           bool yesNoDialog = false)
        {
            SystemTrayPresenter trayPresenter = QualeRoApplication.SystemTrayIconPresenter.Value;
            if (trayPresenter != null && trayPresenter.IsConnected)
            {
                if (yesNoDialog)
                {
                    // Show Yes/No dialog
                    return trayPresenter.ShowMessageBoxOverExistingView(
                        title, message, MessagePresenter.Buttons.YesNo);
                }
                else
                {
                    Func<string, string, MessagePresenter.Buttons, MessagePresenter.ResultTypes> showMsgBox;
                    showMsgBox = trayPresenter.ShowMessageBoxOverExistingView;
                    App app = QualeRoApplication.MainApplication.Value;
                    if (app != null)
                    {
                        return (MessagePresenter.ResultTypes)app.Dispatcher
                            .Invoke(showMsgBox, title, message, MessagePresenter.Buttons.OK);
                    }
                }
            }
            return MessagePresenter.ResultTypes.No;
        }

        /// <summary>
        /// Only Download counts as a download. Every other operation type gets the publish topic
        /// and the upload-failed text. Each call creates a new GUID, so repeated failures give
        /// separate notifications.
        /// </summary>
        private static NotificationMessage GetErrorNotification(string projectName, EvoOperationType type)
        {
            return new NotificationMessage
            {
                status = StatusIndicatorStates.Error.ToString(),
                read = false,
                content = new NotificationContent
                {
                    title = TranslationManager.Instance.Translate(Resources.OasisMontaj).ToString(),
                    message = $"{projectName} {(type == EvoOperationType.Download ? 
                        TranslationManager.Instance.Translate(Resources.DownloadFromEvoFailed) :
                        TranslationManager.Instance.Translate(Resources.UploadToEvolFailed))}",
                    link = new NotificationLink()
                },
                topic = type == EvoOperationType.Download ?
                    QualeRo.Utils.Evo.EvoFileTransfer.DownloadNotificationTopic :
                    QualeRo.Utils.Evo.EvoFileTransfer.PublishNotificationTopic,
                resource = string.Empty,
                uuid = Guid.NewGuid().ToString(),
                created_at = DateTime.Now,
                modified_at = DateTime.Now,
                priority = 99,
            };
        }

        /// <summary>
        /// Unlike the error notification, this one sets no status indicator and carries a link to
        /// the project URL.
        /// </summary>
        private static NotificationMessage GetProgressNotification(string projectName, 
            EvoOperationType type, string projectUrl)
        {
            return new NotificationMessage
            {
                read = false,
                content = new NotificationContent
                {
                    message = $"{projectName} {(type == EvoOperationType.Download ?
                        TranslationManager.Instance.Translate(Resources.DownloadFromEvoComplete) :
                        TranslationManager.Instance.Translate(Resources.UploadToEvoComplete))}",
                    title = TranslationManager.Instance.Translate(Resources.OasisMontaj).ToString(),
                    link = new NotificationLink
                    {
                        url = projectUrl,
                        label = TranslationManager.Instance.Translate(Resources.ProjectLink).ToString(),
                    }
                },
                topic = type == EvoOperationType.Download ?
                    QualeRo.Utils.Evo.EvoFileTransfer.DownloadNotificationTopic :
                    QualeRo.Utils.Evo.EvoFileTransfer.PublishNotificationTopic,
                resource = string.Empty,
                uuid = Guid.NewGuid().ToString(),
                created_at = DateTime.Now,
                modified_at = DateTime.Now,
                priority = 99,
            };
        }

        /// <summary>
        /// Translates into the language that is current when this is called.
        /// </summary>
        private static string TranslateText(string text)
        {
            return Translate.TranslateString(text, Translate.GetCurrentLanguage());
        }

        /// <summary>
        /// Translates a formattable string into the language that is current when this is called.
        /// </summary>
        private static string TranslateFormat(FormattableString text)
        {
            return Translate.TranslateFormattableString(text, Translate.GetCurrentLanguage());
        }
    }
}
