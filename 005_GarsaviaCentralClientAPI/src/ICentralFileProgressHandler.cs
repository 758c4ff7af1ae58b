using System.Threading;

namespace Garsavia.Central.Client.API
{
    /// <summary>
    /// Callback that reports the progress of a file transfer, in bytes
    /// </summary>
    /// <param name="progress">Total bytes transferred</param>
    public delegate void OnFileProgress(long progress);

    /// <summary>
    /// ICentralFileProgressHandler provides progress reporting and cancellation for a file transfer
    /// </summary>
    public interface ICentralFileProgressHandler : ICentralProgressHandler
    {
        void ReportProgress(long progress);

        event OnFileProgress FileProgress;

        long CurrentProgress { get; set; }

        CancellationTokenSource CancellationTokenSource { get; set; }

        long TotalSize { get; set; }
    }
}
