/*
 * Drives the status panel for one product's update. On construction it shows a checking state and
 * queues an update check on the thread pool, and the check's outcome sets the bindable properties
 * the view shows. The update command queues a download on the thread pool, and progress events
 * from the shared transaction become percentages that ShowSoftwareDownloadingUpdate pushes to the
 * view. Every property change made from background work goes through RunOnUIThread, so bound
 * controls are only touched on the dispatcher thread. State, UpdateStatus and UpdateStatusToolTip
 * are always set together, so each branch leaves the indicator, message and tool tip consistent.
 */
using QualeRo.Controls;
using QualeRo.Models;
using QualeRo.Properties;
using QualeRo.Translation;
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace QualeRo.Views
{
    class UpdateViewModel : ViewModelBase
    {
        /// <summary>
        /// Made once per view model by the factory and used for the check, the download, the
        /// progress figures and the final Update call.
        /// </summary>
        private SoftwareUpdateTransaction softwareUpdateTransaction;

        /// <summary>
        /// Empty until a check finds an update, so the release notes link has nothing to show
        /// before then.
        /// </summary>
        private string _relNotesName = "";
        private string _relNotesUrl = "";
        private bool _hasUpdate = false;
        private bool _showProgress = false;
        private int _progress = 0;
        private string _updateStatus;
        private string _updateStatusToolTip;
        private StatusIndicatorStates _state;

        private ICommand _updateCmd;

        public UpdateViewModel(string productName, string productCode, string version)
        {
            ProductName = productName;
            ProductCode = productCode;
            Version     = version;

            // Must be assigned before the check is queued, because CheckForSoftwareUpdateAsync
            // reads it on a pool thread.
            softwareUpdateTransaction = TransactionFactory.Instance.MakeSoftwareUpdateTransaction();

            // Called last so that ProductName, ProductCode and Version are already set when the
            // status text is formatted and the check starts.
            QueueStartSoftwareUpdateActions();
        }

        public string ProductName { get; private set; }
        public string ProductCode { get; private set; }
        public string Version     { get; private set; }

        public string RelNotesName 
        {
            get { return _relNotesName; }
            private set { SetProperty(ref _relNotesName, value); }
        }
        public string RelNotesUrl
        {
            get { return _relNotesUrl; }
            private set { SetProperty(ref _relNotesUrl, value); }
        }
        public bool HasUpdate 
        {
            get { return _hasUpdate; }
            private set { SetProperty(ref _hasUpdate, value); }
        }
        public bool ShowProgress 
        {
            get { return _showProgress; }
            private set { SetProperty(ref _showProgress, value); }
        }
        public int Progress
        {
            get { return _progress; }
            private set { SetProperty(ref _progress, value); }
        }
        public string UpdateStatus 
        {
            get { return _updateStatus; }
            private set { SetProperty(ref _updateStatus, value); }
        }
        public string UpdateStatusToolTip 
        {
            get { return _updateStatusToolTip; }
            private set { SetProperty(ref _updateStatusToolTip, value); }
        }

        [Obfuscation(Exclude = true)]
        public StatusIndicatorStates State 
        {
            get { return _state; }
            set { SetProperty(ref _state, value); }
        }

        public ICommand UpdateCmd
        {
            get
            {
                if (_updateCmd == null)
                {
                    // Always executable; it does no work itself and hands the download to a pool
                    // thread so the UI thread is not blocked.
                    _updateCmd = new RelayCommand( p => { return true; },
                                                   p => { QueueUpdate(); return; });
                }

                return _updateCmd;
            }
        }

        private void QueueUpdate()
        {
            ThreadPool.QueueUserWorkItem(DownloadAndRunSoftwareUpdate);
        }

        private void QueueStartSoftwareUpdateActions()
        {
            // Set directly on the constructing thread rather than through RunOnUIThread, so the
            // first status exists before the background check starts.
            UpdateStatus = string.Format(CHECK_UPDATE_STR, ProductName);
            UpdateStatusToolTip = null;
            State = StatusIndicatorStates.InProgress;

            ThreadPool.QueueUserWorkItem(StartSoftwareUpdateActions);
        }

        /// <summary>
        /// async void matches the WaitCallback signature that QueueUserWorkItem takes, so the
        /// check's task is awaited here rather than returned.
        /// </summary>
        private async void StartSoftwareUpdateActions(object stateInfo)
        {
            await CheckForSoftwareUpdateAsync();
        }

        private async Task CheckForSoftwareUpdateAsync()
        {
            // While the transaction reports an update in progress, the checking state is kept and
            // no new check is made.
            if (softwareUpdateTransaction.IsInUpdate())
            {
                RunOnUIThread(() => {
                    UpdateStatus = string.Format(CHECK_UPDATE_STR, ProductName);
                    UpdateStatusToolTip = null;
                    State = StatusIndicatorStates.InProgress;
                });
                
                return;
            }

            var result = await softwareUpdateTransaction.CheckForUpdate(ProductCode, Version);

            // A non-empty CurrentError after the check takes precedence, and the result tuple is
            // then not read.
            if (!string.IsNullOrEmpty(softwareUpdateTransaction.CurrentError))
            {
                ReportError(softwareUpdateTransaction.CurrentError);
                return;
            }

            RunOnUIThread(() => {
                // Item1 says whether an update exists, Item2 gives the release notes name and
                // Item3 gives its URL.
                if (result.Item1)
                {
                    HasUpdate = true;
                    UpdateStatus = string.Format(UPDATE_AVAILABLE_STR, ProductName);
                    UpdateStatusToolTip = null;
                    State = StatusIndicatorStates.Info;
                    // A blank or whitespace-only name falls back to the translated release notes
                    // label, so " " shows RELEASE_NOTES_STR.
                    RelNotesName = string.IsNullOrWhiteSpace(result.Item2) ? RELEASE_NOTES_STR : result.Item2;
                    RelNotesUrl = result.Item3;
                }
                else
                {
                    HasUpdate = false;
                    // The release notes fields are left with whatever values they already had.
                    UpdateStatus = string.Format(UP_TO_DATE_STR, ProductName, Version);
                    UpdateStatusToolTip = null;
                    State = StatusIndicatorStates.Checked;
                }
            });
        }

        /// <summary>
        /// Hides both the update button and the progress bar and puts the raw error text in the
        /// tool tip, so the status line itself stays a short translated message.
        /// </summary>
        private void ReportError(string error)
        {
            RunOnUIThread(() => {
                HasUpdate = false;
                ShowProgress = false;
                UpdateStatus = string.Format(DOWNLOAD_ERROR_STR, ProductName);
                UpdateStatusToolTip = error;
                State = StatusIndicatorStates.Error;
            });
        }

        /// <summary>
        /// Marshalled to the UI thread, so it can be called from any thread; HasUpdate is cleared
        /// so the update button hides while a download is shown.
        /// </summary>
        public void ShowSoftwareDownloadingUpdate(int percentComplete)
        {
            RunOnUIThread(() => {
                HasUpdate = false;
                ShowProgress = true;
                Progress = percentComplete;
                UpdateStatus = string.Format(DOWNLOAD_PROGRESS_STR, ProductName);
                UpdateStatusToolTip = null;
                State = StatusIndicatorStates.InProgress;
            });
        }

        private async void DownloadAndRunSoftwareUpdate(object stateInfo)
        {
            // Shows a 0% bar at once, before any progress event arrives.
            ShowSoftwareDownloadingUpdate(0);

            // Subscribed before DownloadUpdate starts, so early progress events are not missed.
            softwareUpdateTransaction.DownloadProgressUpdated += SoftwareUpdateTransaction_DownloadProgressUpdated;

            bool downloaded = await softwareUpdateTransaction.DownloadUpdate(ProductCode, Version);
            softwareUpdateTransaction.DownloadProgressUpdated -= SoftwareUpdateTransaction_DownloadProgressUpdated;

            if (downloaded)
            {
                // The update is only run after a successful download.
                softwareUpdateTransaction.Update();
            }
            else
            {
                // A failed download with no error text leaves the progress display as it was.
                if (!string.IsNullOrEmpty(softwareUpdateTransaction.CurrentError))
                {
                    ReportError(softwareUpdateTransaction.CurrentError);
                }

                return;
            }
        }

        private void SoftwareUpdateTransaction_DownloadProgressUpdated(object sender, EventArgs e)
        {
            // Rounded percentage of bytes received, for example 3,500,000 of 7,000,000 gives 50
            // and 1 of 3 gives 33.
            ShowSoftwareDownloadingUpdate((int)Math.Round(100.0 * softwareUpdateTransaction.DownloadProgressInBytes / softwareUpdateTransaction.UpdateSize));
        }

        /// <summary>
        /// Translated once, at type initialisation, in the language current at that time; {0} is
        /// filled with ProductName and {1} with Version.
        /// </summary>
        public static readonly string RELEASE_NOTES_STR = _("Release Notes");
        public static readonly string UP_TO_DATE_STR = _("{0} is up to date (Ver {1})");
        public static readonly string UPDATE_AVAILABLE_STR = _("A new version of {0} is available.");
        public static readonly string CHECK_UPDATE_STR = _("Checking for {0} update.");
        public static readonly string DOWNLOAD_ERROR_STR = _("An error occurred downloading {0} update.");
        public static readonly string DOWNLOAD_PROGRESS_STR = _("Downloading {0}.");

        private static string _n(string text)
        {
            return text;
        }

        /// <summary>
        /// Translates a formattable string into the current language.
        /// </summary>
        public string _f(FormattableString text)
        {
            return Translate.TranslateFormattableString(text, Translate.GetCurrentLanguage());
        }

        /// <summary>
        /// Translates plain text into the current language.
        /// </summary>
        private static string _(string text)
        {
            return Translate.TranslateString(text, Translate.GetCurrentLanguage());
        }
    }
}
