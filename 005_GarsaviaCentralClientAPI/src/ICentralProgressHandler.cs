using System.Threading;

namespace Garsavia.Central.Client.API
{
    /// <summary>
    /// ICentralProgressHandler lets a transfer report bytes sent and learn of cancellation.
    /// </summary>
    public interface ICentralProgressHandler
    {
        CancellationToken CancellationToken { get; }

        void ReportProgress(long progress, long totalSize);
    }
}
