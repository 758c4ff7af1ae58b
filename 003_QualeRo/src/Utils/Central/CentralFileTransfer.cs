/*
 * Holds the notification topics used for finished Central publish and download batches, and the
 * delegate shapes that tie a batch together. A transfer function returns a status, a message and
 * the contents, and OnDownloadFile receives those contents. The progress bar calls the retry,
 * completion and cancel callbacks when a batch ends or when Cancel is asked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Garsavia.Central.Client.API;
using QualeRo.Models;

namespace QualeRo.Utils.Central
{
    /// <summary>
    /// Notification topics of Central transfers and the callbacks a Central progress bar runs.
    /// </summary>
    internal static class CentralFileTransfer
    {
        public static readonly string PublishNotificationTopic = "central.publish";
        public static readonly string DownloadNotificationTopic = "central.download";

        public delegate Task<Tuple<FileTransferStatus, string, byte[]>> TransferProjectFile(int id, FileInfo file, ICentralFileProgressHandler progressHandler);

        public delegate Task<Tuple<FileTransferStatus, string, byte[]>> TransferArtifactBlob(string url, FileInfo file, ICentralFileProgressHandler progressHandler);

        public delegate void OnDownloadFile(CentralTransferItem item, byte[] contents);

        public delegate Task CompleteFileTransfer(CentralTransferDetails details, CentralTransaction transaction, CentralTransferCompletionStatus status);

        public delegate Task RetryProjectFileTransfer(CentralTransaction transaction, IEnumerable<CentralTransferItem> files, CentralTransferDetails details, bool retry, Dictionary<string, Tuple<FileTransferStatus, string>> fileTransferErrors);

        /// <summary>
        /// A false result leaves the transfer running.
        /// </summary>
        public delegate Task<bool> CancelFileTransfer(CentralTransaction transaction, CentralTransferDetails details);
    }
}
