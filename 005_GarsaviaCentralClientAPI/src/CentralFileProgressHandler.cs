using System.Threading;

namespace Garsavia.Central.Client.API
{
    /// <summary>
    /// CentralFileProgressHandler holds the progress and cancellation state of one file transfer.
    /// The client calls ReportProgress as bytes move; the caller cancels through
    /// CancellationTokenSource.
    /// </summary>
    public class CentralFileProgressHandler : ICentralFileProgressHandler
    {
        /// <summary>
        /// FileProgress invokes a callback that reports current progress for a file transfer
        /// </summary>
        public event OnFileProgress FileProgress;

        /// <summary>
        /// CurrentProgress represent the last progress information delivered. Progress is in bytes.
        /// </summary>
        public long CurrentProgress { get; set; }

        public CancellationTokenSource CancellationTokenSource { get; set; }

        public CentralFileProgressHandler()
        {
            CancellationTokenSource = new CancellationTokenSource();
        }

        public CancellationToken CancellationToken { get => CancellationTokenSource.Token; }

        /// <summary>
        /// TotalSize is the total file size to be transferred, in bytes.
        /// </summary>
        public long TotalSize { get; set; }

        public void ReportProgress(long progress)
        {
            CurrentProgress = progress;
            FileProgress?.Invoke(progress);
        }

        public void ReportProgress(long progress, long totalSize)
        {
            TotalSize = totalSize;
            ReportProgress(progress);
        }
    }
}
