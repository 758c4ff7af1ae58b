/*
 * Defines the callback type and the contract a transfer uses to publish byte counts and to learn
 * of cancellation. EvoFileProgressHandler implements it.
 */
using System.Threading;

namespace Garsavia.Evo.Client.API
{
    /// <summary>
    /// Callback that reports the progress of a file transfer, in bytes
    /// </summary>
    /// <param name="progress">Total bytes transferred</param>
    public delegate void OnFileProgress(long progress);

    /// <summary>
    /// IEvoFileProgressHandler provides progress reporting and cancellation for a file transfer
    /// </summary>
    public interface IEvoFileProgressHandler
    {
        CancellationToken CancellationToken { get; }

        void ReportProgress(long progress);

        event OnFileProgress FileProgress;

        long CurrentProgress { get; set; }

        CancellationTokenSource CancellationTokenSource { get; set; }

        long TotalSize { get; set; }

        /// <summary>
        /// Lets a transfer set TotalSize and the byte count in a single call, instead of assigning
        /// TotalSize separately.
        /// </summary>
        void ReportProgress(long progress, long totalSize);
    }
}
