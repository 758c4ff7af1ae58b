/*
 * One transfer's progress in the notification window: a label, a status indicator, a bar with its
 * percentage, a status line and a cancel button. Subclasses build the BackgroundWorker that does
 * the transfer (CreateWorker) and decide whether a cancel request goes ahead (Cancel); Run starts
 * the worker, and the cancel button asks Cancel before it asks the worker to stop.
 */
using QualeRo.Presenters;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using log4net;

namespace QualeRo.Controls
{
    /// <summary>
    /// Interaction logic for ProgressBarControl.xaml
    /// </summary>
    internal partial class ProgressBarControl : UserControl
    {
        private static ILog log = LogManager.GetLogger(typeof(ProgressBarControl));

        protected SystemTrayPresenter _presenter;

        /// <summary>
        /// Made by CreateWorker the first time Run is called.
        /// </summary>
        protected BackgroundWorker _worker;

        internal ProgressBarControl(SystemTrayPresenter presenter)
        {
            InitializeComponent();
            _presenter = presenter;
        }

        /// <summary>
        /// The text shown above the bar.
        /// </summary>
        internal string LabelName
        {
            get { return labelNameText.Text; }
            set { labelNameText.Text = value; }
        }

        /// <summary>
        /// Starts the worker; a worker that is still busy is left running.
        /// </summary>
        internal void Run()
        {
            var worker = CreateWorker();
            if (!worker.IsBusy)
            {
                worker.RunWorkerAsync();
            }
        }

        internal virtual BackgroundWorker CreateWorker()
        {
            if (_worker == null)
            {
                _worker = new BackgroundWorker();
                _worker.WorkerReportsProgress = true;
                _worker.WorkerSupportsCancellation = true;
            }
            return _worker;
        }

        /// <summary>
        /// Returns whether the transfer may be cancelled; the base always agrees.
        /// </summary>
        internal virtual Task<bool> Cancel()
        {
            return Task.FromResult(true);
        }

        private async void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (await Cancel() && _worker != null && _worker.IsBusy && _worker.WorkerSupportsCancellation)
                {
                    _worker.CancelAsync();
                }
            }
            catch (System.Exception ex)
            {
                log.Error($"Error cancelling transfer: {ex.Message}");
            }
        }
    }
}
