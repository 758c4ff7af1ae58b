/*
 * Runs a batch of Central project file and artifact blob transfers on a BackgroundWorker and shows
 * their progress in a tray progress bar, the Central twin of EvoProgressBar. Files go one at a time,
 * each with its own CentralFileProgressHandler; downloaded contents are handed to the item's
 * OnFileTransfer. At the end the errors go to the retry callback and the final status to the
 * completion callback; Cancel asks the cancel callback before cancelling the started handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Garsavia.Central.Client.API;
using QualeRo.Controls;
using QualeRo.Models;
using QualeRo.Presenters;
using QualeRo.Services;

namespace QualeRo.Utils.Central
{
    class CentralProgressBar : ProgressBarControl
    {
        protected CentralTransaction _transaction;
        protected CentralTransferDetails _details;
        protected IEnumerable<CentralTransferItem> _files;
        /// <summary>
        /// Called from DoWork on a separate task, and only when the run leaves file errors; it
        /// receives just the files that did not complete.
        /// </summary>
        protected CentralFileTransfer.RetryProjectFileTransfer _retryCallback;
        protected CentralFileTransfer.CompleteFileTransfer _successCallback;
        protected CentralFileTransfer.CancelFileTransfer _cancelCallback;
        /// <summary>
        /// Passed unchanged to the retry callback, which retries a cancelled batch only when this
        /// is true.
        /// </summary>
        protected bool _retry;
        /// <summary>
        /// One handler per started file, so progress and Cancel cover the files reached so far.
        /// </summary>
        protected List<CentralFileProgressHandler> _progressHandlers = new List<CentralFileProgressHandler>();
        /// <summary>
        /// Failed files of the last run, keyed by local path.
        /// </summary>
        protected Dictionary<string, Tuple<FileTransferStatus, string>> _fileTransferErrors = new Dictionary<string, Tuple<FileTransferStatus, string>>();

        internal CentralProgressBar(SystemTrayPresenter presenter, CentralTransaction transaction, IEnumerable<CentralTransferItem> files, CentralTransferDetails details, CentralFileTransfer.RetryProjectFileTransfer retryCallback, CentralFileTransfer.CompleteFileTransfer successCallback, CentralFileTransfer.CancelFileTransfer cancelCallback, bool retry) : base(presenter)
        {
            _transaction = transaction;
            // Copied to a list so that the files DoWork walks are fixed, even if the caller's
            // sequence is lazy or changes later.
            _files = files.ToList();
            _details = details;
            _retryCallback = retryCallback;
            _successCallback = successCallback;
            _cancelCallback = cancelCallback;
            _retry = retry;
            LabelName = string.Format(details.TransferOperation == CentralOperationType.Upload ? _("Publishing {0} to {1}") : _("Downloading {0} from {1}"), details.ProjectName, details.ServerName);
            Run();
        }

        /// <summary>
        /// Transfers the files one at a time and blocks on each result, so a file starts only after
        /// the one before it has finished.
        /// </summary>
        internal virtual void DoWork(object sender, DoWorkEventArgs e)
        {
            // Both are reset so that a second run starts with no errors and no handlers left from
            // the last one; CalculateProgress and Cancel read the new list.
            _fileTransferErrors = new Dictionary<string, Tuple<FileTransferStatus, string>>();
            _progressHandlers = new List<CentralFileProgressHandler>();
            // Files not completed in this run. A failed or cancelled file stays here, and this
            // list is what the retry callback receives.
            var remainingFiles = new List<CentralTransferItem>();
            foreach (var file in _files)
            {
                var handler = new CentralFileProgressHandler { TotalSize = file.Size };
                // Runs as bytes move during a transfer. If the worker has a cancel request, it
                // cancels this file's token and marks the run cancelled instead of reporting
                // progress.
                handler.FileProgress += delegate (long bytes)
                {
                    if (_worker.CancellationPending)
                    {
                        handler.CancellationTokenSource.Cancel();
                        e.Cancel = true;
                        return;
                    }
                    _worker.ReportProgress(CalculateProgress());
                };
                // Checked before each file starts, so a cancel between files stops the loop before
                // this file's handler is added.
                if (_worker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                // Added before the transfer starts, so from now on CalculateProgress counts this
                // file's TotalSize in its total.
                _progressHandlers.Add(handler);
                remainingFiles.Add(file);

                // The item's function is one of the transaction's transfer methods, bound either
                // through a CentralFileTransfer delegate or as a plain method group.
                object key = file.TransferType == CentralTransferItemType.ProjectFile ? file.FileId : file.TransferUrl;
                // The key's runtime type must match the delegate's first parameter: an int id for
                // a project file and a string URL for an artifact. Result blocks the worker thread
                // until the transfer task completes.
                var result = Task.Run(() => (Task<Tuple<FileTransferStatus, string, byte[]>>)file.TransferFunction.DynamicInvoke(key, file.File, handler)).Result;
                // A completed file leaves the retry list, its contents go to OnFileTransfer when
                // that is set, and progress is reported.
                if (result.Item1 == FileTransferStatus.Complete)
                {
                    remainingFiles.Remove(file);
                    file.OnFileTransfer?.Invoke(file, result.Item3);
                    _worker.ReportProgress(CalculateProgress());
                }
                else if (result.Item1 != FileTransferStatus.Cancelled)
                {
                    // Cancelled files are not recorded as errors. Any other status is stored under
                    // the file's full path, so a repeated path keeps only its last result.
                    _fileTransferErrors[file.File.FullName] = Tuple.Create(result.Item1, result.Item2);
                }
            }

            if (_fileTransferErrors.Any() && _retryCallback != null)
            {
                // Copied to a local so that the callback's task keeps this run's dictionary even
                // if a later run replaces the field.
                var errors = _fileTransferErrors;
                // Not awaited, so the worker can finish and ProgressComplete can run while the
                // retry callback is still going.
                Task.Run(() => _retryCallback(_transaction, remainingFiles, _details, _retry, errors));
            }
        }

        /// <summary>
        /// Percent of bytes done across the started files.
        /// </summary>
        protected int CalculateProgress()
        {
            var total = _progressHandlers.Sum(x => x.TotalSize);
            // Example: handlers of 200 and 300 bytes with 100 and 150 done give 250 * 100.0 / 500
            // = 50. With no handlers, or only zero sizes, the result is 0 and there is no division
            // by zero.
            return total != 0 ? (int)(_progressHandlers.Sum(x => x.CurrentProgress) * 100.0 / total) : 0;
        }

        /// <summary>
        /// The online check is awaited before the UI changes. When offline, only the status text
        /// changes, so the last percentage stays on screen.
        /// </summary>
        protected async void ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (!await IxritraIDUtil.IsSiteOnlineAsync())
            {
                qualeRoStatusText.Text = _("Paused - No Internet Connection");
                return;
            }
            percentageText.Text = $"{e.ProgressPercentage}%";
            qualeRoStatus.Value = e.ProgressPercentage;
            qualeRoStatusIndicator.State = StatusIndicatorStates.InProgress;
            qualeRoStatusText.Text = _("Transferring Files");
        }

        /// <summary>
        /// A cancel takes precedence over errors. A run with no exception and no recorded file
        /// errors counts as Success.
        /// </summary>
        protected void ProgressComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            var status = CentralTransferCompletionStatus.Success;
            if (e.Cancelled)
            {
                status = CentralTransferCompletionStatus.Abort;
                qualeRoStatusIndicator.State = StatusIndicatorStates.Info;
                qualeRoStatusText.Text = _("Transfer Cancelled");
            }
            else if (e.Error != null || _fileTransferErrors.Any())
            {
                status = CentralTransferCompletionStatus.Error;
                qualeRoStatusIndicator.State = StatusIndicatorStates.Error;
                qualeRoStatusText.Text = _("Error Transferring one or more files") + (e.Error != null ? ": " + e.Error.Message : "");
            }
            else
            {
                qualeRoStatusIndicator.State = StatusIndicatorStates.Checked;
                qualeRoStatusText.Text = _("Transfer Complete");
            }
            cancelButton.Visibility = System.Windows.Visibility.Hidden;

            if (_successCallback != null)
            {
                // The completion callback gets the status on a separate task that is not awaited.
                Task.Run(() => _successCallback(_details, _transaction, status));
            }
        }

        /// <summary>
        /// Builds the worker only once and wires its three events, so every later call returns the
        /// same worker.
        /// </summary>
        internal override BackgroundWorker CreateWorker()
        {
            if (_worker == null)
            {
                _worker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
                _worker.DoWork += DoWork;
                _worker.ProgressChanged += ProgressChanged;
                _worker.RunWorkerCompleted += ProgressComplete;
            }
            return _worker;
        }

        internal override async Task<bool> Cancel()
        {
            // With no cancel callback the cancel is allowed. Otherwise it goes ahead only when the
            // callback returns true.
            var result = _cancelCallback == null || await _cancelCallback(_transaction, _details);
            if (result)
            {
                // Cancels the token of every handler started so far.
                _progressHandlers.ForEach(x => x.CancellationTokenSource.Cancel());
            }
            return result;
        }

        /// <summary>
        /// Translates the text into the current language.
        /// </summary>
        protected static string _(string text)
        {
            return Translate.TranslateString(text, Translate.GetCurrentLanguage());
        }
    }
}
