/*
 * Runs a batch of cloud file uploads or downloads on a BackgroundWorker and mirrors their progress
 * in a tray progress bar. The constructor stores the batch and callbacks, builds the label and
 * starts the worker. DoWork transfers files one at a time, with one progress handler per started
 * file, and records each result in the shared transaction. Progress reports are turned into
 * percentages and status text on the worker's reporting thread. When the batch ends, the
 * completion handler chooses a final status and hands it to the completion callback, while Cancel
 * asks the cancel callback before cancelling every started handler.
 */
using QualeRo.Controls;
using QualeRo.Models;
using QualeRo.Presenters;
using QualeRo.Properties;
using QualeRo.Services;
using QualeRo.Translation;
using Garsavia.Evo.Client.API;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;


namespace QualeRo.Utils.Evo
{
    class EvoProgressBar : ProgressBarControl
    {
        protected EvoTransaction _transaction;
        protected EvoTransferDetails _details;
        protected IEnumerable<EvoTransferItem> _files;
        /// <summary>
        /// The three callbacks are stored untyped and cast to their specific EvoFileTransfer
        /// delegate types only at use, so a delegate of another type throws InvalidCastException
        /// there.
        /// </summary>
        protected Delegate _successCallback;
        protected Delegate _retryCallback;
        protected Delegate _cancelCallback;
        /// <summary>
        /// Not read here; passed unchanged to the retry callback.
        /// </summary>
        protected bool _retry;
        /// <summary>
        /// Recreated on each DoWork run with one entry per file that has started, so progress and
        /// Cancel only cover files reached so far.
        /// </summary>
        protected List<EvoFileProgressHandler> _evoProgressHandlers;
        /// <summary>
        /// Set up front for uploads; for downloads CalculateProgress overwrites it on every call
        /// with the sum of the started handlers' TotalSize.
        /// </summary>
        protected long _progressTotal;
        private readonly object _handlersLock = new object();
        internal EvoProgressBar(SystemTrayPresenter presenter, EvoTransaction transaction, IEnumerable<EvoTransferItem> files, EvoTransferDetails details, Delegate retryCallback, Delegate successCallback, Delegate cancelCallback, bool retry) : base(presenter)
        {
            _transaction = transaction;
            _files = files;
            _details = details;
            _successCallback = successCallback;
            _retryCallback = retryCallback;
            _cancelCallback = cancelCallback;
            _retry = retry;
            // The label reads _details, so it must be built after the fields are assigned.
            LabelName = CreateProgressBarLabel();
            Run();
        }

        internal virtual void DoWork(object sender, DoWorkEventArgs e)
        {
            var fileTransferErrors = new Dictionary<string, Tuple<FileTransferStatus, string>>();
            var remainingFiles = new List<EvoTransferItem>();
            _evoProgressHandlers = new List<EvoFileProgressHandler>();
            if(_details.TransferOperation == EvoOperationType.Upload)
            {
                _progressTotal = _files.Sum(x => x.Size);
                // An empty upload batch or one of only zero-size files reports 100% and returns
                // without transferring anything or recording errors.
                if (_progressTotal <= 0)
                {
                    _worker.ReportProgress(100);
                    return;
                }
            }
            else
            {
                _progressTotal = 0;
            }
            foreach (var file in _files)
            {
                // Each file is listed as remaining before its transfer and removed only on
                // OK, so failed and cancelled files are what the retry callback receives.
                remainingFiles.Add(file);
                var evoProgressHandler = new EvoFileProgressHandler();
                if (_details.TransferOperation == EvoOperationType.Upload)
                {
                    evoProgressHandler.TotalSize = file.Size;
                }

                // Checks for cancellation on every progress tick, so a running transfer stops
                // mid-file through its own token.
                evoProgressHandler.FileProgress += delegate (long bytes)
                {
                    if (_worker.CancellationPending)
                    {
                        evoProgressHandler.CancellationTokenSource.Cancel();
                        e.Cancel = true;
                        return;
                    }

                    var percent = CalculateProgress();

                    _worker.ReportProgress(percent);
                };

                // Stops before the handler is registered and before the next file starts, so later
                // files are never added to remainingFiles.
                if (_worker.CancellationPending)
                {
                    evoProgressHandler.CancellationTokenSource.Cancel();
                    e.Cancel = true;
                    return;
                }
                lock (_handlersLock)
                {
                    _evoProgressHandlers.Add(evoProgressHandler);
                }
                System.Threading.Tasks.Task<ITransferDetails> transferTask = null;
                if(file.TransferType == EvoTransferItemType.BlobFile)
                {
                    var transferFunction = (EvoFileTransfer.TransferBlobFile)file.TransferFunction;
                    transferTask = System.Threading.Tasks.Task.Run(() => transferFunction.Invoke(file.HttpMethod, file.TransferUrl, file.FileName, evoProgressHandler));
                }
                else if (file.TransferType == EvoTransferItemType.ObjectFile)
                {
                    var transferFunction = (EvoFileTransfer.TransferObjectFile)file.TransferFunction;
                    transferTask = System.Threading.Tasks.Task.Run(() => transferFunction.Invoke(file.HttpMethod, file.WorkspaceUUID, file.Folder, file.FileName, file.ObjectID, evoProgressHandler));
                }

                // Blocking on Result keeps transfers sequential on the worker thread: each file
                // finishes before the next starts.
                var transferDetails = transferTask.Result;
                _transaction.FileTransferDetails[file.FileName] = transferDetails;
                // Only an OK result counts as success; Cancelled results are neither retried
                // as errors nor reported, and any other status becomes an error.
                if (transferDetails.Status == FileTransferStatus.OK)
                {
                    remainingFiles.Remove(file);
                    var percent = CalculateProgress();

                    _worker.ReportProgress(percent);
                    if (file.TransferType == EvoTransferItemType.ObjectFile)
                    {
                        if (file.OnFileTransfer != null)
                        {
                            // Post-transfer callbacks run only when the result carries downloaded
                            // content; object files also receive the transaction and batch
                            // details, blob files only directory, name and content.
                            if(transferDetails is IDownloadFileDetails objectDetails)
                            {
                                var TransferFunction = (EvoFileTransfer.OnDownloadObjectFile)file.OnFileTransfer;
                                TransferFunction.Invoke(_details.Directory, file.FileName, objectDetails.Content, _transaction, _details);
                            }
                        }
                    }
                    else if (file.TransferType == EvoTransferItemType.BlobFile)
                    {
                        if (file.OnFileTransfer != null)
                        {
                            if(transferDetails is IDownloadFileDetails blobDetails)
                            {
                                var TransferFunction = (EvoFileTransfer.OnDownloadBlobFile)file.OnFileTransfer;
                                TransferFunction.Invoke(_details.Directory, file.FileName, blobDetails.Content);
                            }
                        }
                    }
                }
                else if (transferDetails.Status != FileTransferStatus.Cancelled)
                {
                    // Errors are keyed by file name, and Dictionary.Add throws on a name that has
                    // already failed in this batch.
                    fileTransferErrors.Add(file.FileName, new Tuple<FileTransferStatus, string>(transferDetails.Status, transferDetails.Error));
                }
            }

            // Stored before the worker completes so ProgressComplete can tell a partial failure
            // from full success.
            _transaction.FileTransferErrors = fileTransferErrors;
            if (fileTransferErrors.Any() && _retryCallback != null)
            {
                var retryFileTransfer = (EvoFileTransfer.RetryProjectFileTransfer)_retryCallback;
                // The retry is started without waiting, so DoWork returns and the completion
                // handler can run while the retry is still going.
                System.Threading.Tasks.Task.Run(async () =>
                {
                    await retryFileTransfer(_transaction, remainingFiles, _details, _retry);
                });
            }
        }

        /// <summary>
        /// Percent of bytes done, truncated to an int. For uploads the total covers the whole
        /// batch; for downloads it covers started files only. Example for a download: 50 of a
        /// 100-byte first file gives 50/100 = 50%, even if a later 300-byte file is still to come.
        /// Once both have started, 50 of 400 gives 12%.
        /// </summary>
        protected int CalculateProgress()
        {
            var currentProgress = _evoProgressHandlers.Sum(x => x.CurrentProgress);
            if (_details.TransferOperation != EvoOperationType.Upload)
            {
                _progressTotal = _evoProgressHandlers.Sum(x => x.TotalSize);
            }
            return _progressTotal != 0 ? (int)(((double)currentProgress / _progressTotal) * 100) : 0;
        }

        /// <summary>
        /// Raised by the BackgroundWorker on the thread that started it; because it awaits the
        /// online check, the bar and text update only after that check returns.
        /// </summary>
        protected async void ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            var online = await IxritraIDUtil.IsSiteOnlineAsync();
            if(!online)
            {
                qualeRoStatusText.Text = _("Paused - No Internet Connection");
            }

            var percent = e.ProgressPercentage;
            percentageText.Text = $"{percent}%";
            qualeRoStatus.Value = percent;
            qualeRoStatusIndicator.State = StatusIndicatorStates.InProgress;
            if (online)
            {
                qualeRoStatusText.Text = _("Transferring Files");
            }
        }

        protected void ProgressComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            // Cancellation is checked first, then an unhandled exception from DoWork, then
            // recorded per-file errors; only when none apply is the batch a success.
            var fileStatus = GeoscienceObjectTransferCompletionStatus.Success;

            if (e.Cancelled)
            {
                qualeRoStatusIndicator.State = StatusIndicatorStates.Info;
                qualeRoStatusText.Text = _("Transfer Cancelled");
                fileStatus = GeoscienceObjectTransferCompletionStatus.Abort;
            }
            else if (e.Error != null)
            {
                qualeRoStatusIndicator.State = StatusIndicatorStates.Error;
                qualeRoStatusText.Text = _("Error Transferring one or more files: " + e.Error.Message);
                fileStatus = GeoscienceObjectTransferCompletionStatus.Error;
            }
            else if(_transaction.FileTransferErrors != null && _transaction.FileTransferErrors.Any())
            {
                qualeRoStatusIndicator.State = StatusIndicatorStates.Error;
                qualeRoStatusText.Text = _("Error Transferring one or more files");
                fileStatus = GeoscienceObjectTransferCompletionStatus.Error;
            }
            else
            {
                qualeRoStatusText.Text = _("Transfer Complete");
                qualeRoStatusIndicator.State = StatusIndicatorStates.Checked;
            }

            // The transfer is over in every case, so cancelling is no longer offered.
            cancelButton.Visibility = System.Windows.Visibility.Hidden;

            // The completion callback runs for every outcome, not only success, and gets the
            // chosen status; it is started without waiting.
            if (_successCallback != null)
            {
                var successCallback = (EvoFileTransfer.CompleteFileTransfer)_successCallback;
                System.Threading.Tasks.Task.Run(async () =>
                {
                    await successCallback(_details, _transaction, fileStatus, _transaction.FileTransferDetails);
                });
            }
        }

        internal override BackgroundWorker CreateWorker()
        {
            // Built once and reused, so the event handlers are attached only once however often
            // this is called.
            if (_worker == null)
            {
                _worker = new BackgroundWorker();
                _worker.WorkerReportsProgress = true;
                _worker.DoWork += DoWork;
                _worker.ProgressChanged += ProgressChanged;
                _worker.RunWorkerCompleted += ProgressComplete;

                _worker.WorkerSupportsCancellation = true;
            }
            return _worker;
        }

        internal override async System.Threading.Tasks.Task<bool> Cancel()
        {
            bool result = true;
            if (_cancelCallback != null)
            {
                var cancelCallback = (EvoFileTransfer.CancelFileTransfer)_cancelCallback;
                // A false answer from the cancel callback leaves every transfer running and is
                // returned to the caller.
                result = await cancelCallback(_transaction, _details);
            }
            if(result)
            {
                // Cancels the token of every handler started so far, including those already
                // finished.
                lock (_handlersLock)
                {
                    _evoProgressHandlers?.ForEach(x => x.CancellationTokenSource.Cancel());
                }
            }
            return result;
        }

        protected string CreateProgressBarLabel()
        {
            string text;
            if(_details.TransferOperation == EvoOperationType.Upload)
            {
                text = TranslationManager.Instance.Translate(Properties.Resources.UploadingToEvo).ToString();
            }
            else
            {
                text = TranslationManager.Instance.Translate(Properties.Resources.DownloadingFromEvo).ToString();
            }
            // The translated text is used as a format string: {0} takes the file name and {1} the
            // server name.
            return string.Format(text, _details.FileName, _details.ServerName);
        }

        protected string _n(string text)
        {
            // Returns the text unchanged, with no translation.
            return text;
        }

        protected static string _(string text)
        {
            // Translates into whatever language is current at the moment of the call.
            return Translate.TranslateString(text, Translate.GetCurrentLanguage());
        }
    }
}
