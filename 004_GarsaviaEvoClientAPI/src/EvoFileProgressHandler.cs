/*
 * Holds the progress and cancellation state of one file transfer. The client calls ReportProgress
 * as bytes move; this stores the running byte count and raises FileProgress for any subscribers.
 * The caller cancels through the owned CancellationTokenSource, whose token the transfer observes.
 */
using System;
using System.Threading;

namespace Garsavia.Evo.Client.API
{
    /// <summary>
    /// EvoFileProgressHandler is a class that encapsulates progress reporting and cancellation for an operation of a file. This is useful for exposing progress reporting
    /// and cancellation through Unity.
    /// </summary>
    public class EvoFileProgressHandler : IEvoFileProgressHandler
    {
        /// <summary>
        /// FileProgress invokes a callback that reports current progress for a file transfer
        /// </summary>
        public event OnFileProgress FileProgress;

        /// <summary>
        /// CurrentProgress represent the last progress information delivered. Progress is in bytes.
        /// </summary>
        public long CurrentProgress { get; set; }
        /// <summary>
        /// CancellationTokenSource is a CancellationTokenSource that invokes a callback to cancel an operation
        /// </summary>
        public CancellationTokenSource CancellationTokenSource { get; set; }
        /// <summary>
        /// Each handler starts with its own new CancellationTokenSource, so CancellationToken can
        /// be read straight away. If the property is replaced, CancellationToken reads the new
        /// source's token from then on.
        /// </summary>
        public EvoFileProgressHandler()
        {
            CancellationTokenSource = new CancellationTokenSource();
        }

        /// <summary>
        /// CancellationToken is a cancellation token used to abort a transfer
        /// </summary>
        public CancellationToken CancellationToken { get => CancellationTokenSource.Token; }

        /// <summary>
        /// TotalSize is the total file size to be transferred, in bytes.
        /// </summary>
        public long TotalSize { get; set; }

        /// <summary>
        /// ReportProgress is a method that may be called by EvoClient during a transfer to report progress. This should not be called by Unity.
        /// </summary>
        /// <param name="progress">Progress is the progress measured in total bytes transferred</param>
        public void ReportProgress(long progress)
        {
            CurrentProgress = progress;
            // The stored value is updated before the event fires, so a subscriber that reads
            // CurrentProgress inside the callback sees the same number it was passed. With no
            // subscribers, the null-conditional skips the call.
            FileProgress?.Invoke(progress);
        }

        /// <summary>
        /// Also records the total, so a listener can relate the two: after ReportProgress(250,
        /// 1000) the handler holds 250 of 1000 bytes, a quarter. The event itself still carries
        /// only the byte count.
        /// </summary>
        public void ReportProgress(long progress, long totalSize)
        {
            CurrentProgress = progress;
            TotalSize = totalSize;
            FileProgress?.Invoke(progress);
        }
    }
}
