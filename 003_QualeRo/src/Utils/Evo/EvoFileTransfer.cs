/*
 * The delegate shapes that link transfer items and progress bars to the Evo transaction and to the
 * handlers in EvoProgressUtils and EvoClientUtils, and the notification topics of Evo transfers.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Garsavia.Evo.Client.API;

namespace QualeRo.Utils.Evo
{
    internal static class EvoFileTransfer
    {
        /// <summary>
        /// The transfer topics that NotificationPresenter.IsLocal knows, so Evo transfer notifications stay local too.
        /// </summary>
        public static readonly string PublishNotificationTopic = Central.CentralFileTransfer.PublishNotificationTopic;
        public static readonly string DownloadNotificationTopic = Central.CentralFileTransfer.DownloadNotificationTopic;

        public delegate Task<ITransferDetails> TransferObjectFile(EvoHttpMethodType methodType, string workspaceID, string folder,
            string fileName, string objectID, IEvoFileProgressHandler progressHandler);

        public delegate Task<ITransferDetails> TransferBlobFile(EvoHttpMethodType methodType, string url, string fileName,
            IEvoFileProgressHandler progressHandler);

        public delegate Task CompleteFileTransfer(EvoTransferDetails details, Models.EvoTransaction transaction,
            GeoscienceObjectTransferCompletionStatus status, IDictionary<string, ITransferDetails> transferDetails);

        public delegate Task RetryProjectFileTransfer(Models.EvoTransaction transaction, IEnumerable<EvoTransferItem> files,
            EvoTransferDetails details, bool retry);

        public delegate Task<bool> CancelFileTransfer(Models.EvoTransaction transaction, EvoTransferDetails details);

        public delegate void OnDownloadObjectFile(string cacheDirectory, string fileName, byte[] contents,
            Models.EvoTransaction transaction, EvoTransferDetails details);

        public delegate void OnDownloadBlobFile(string cacheDirectory, string fileName, byte[] contents);
    }
}
