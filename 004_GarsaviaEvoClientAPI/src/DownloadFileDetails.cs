/*
 * Wraps the outcome of a download as a status, error text and the received bytes. Callers do not
 * build the result class themselves. The static Success and Failure factories create the internal
 * implementation, and consumers see only IDownloadFileDetails, which extends the common
 * ITransferDetails.
 */
namespace Garsavia.Evo.Client.API
{
    /// <summary>
    /// IDownloadFileDetails contains information that is returned from <see cref="IEvoClient.TransferObjectFile"/> invocation  with a <see cref="EvoHttpMethodType.Get"/> methodType
    /// </summary>
    public interface IDownloadFileDetails : ITransferDetails
    {
        /// <summary>
        /// Returns the content obtained by the transfer operation 
        /// </summary>
        byte[] Content { get; }
    }

    /// <summary>
    /// Every property is get-only and set once in the internal constructor, so a result cannot
    /// change after it is created.
    /// </summary>
    internal class DownloadFileDetailsImpl : IDownloadFileDetails
    {
        #region Implementation of ITransferDetails

        public FileTransferStatus Status { get; }
        public string Error { get; }
        public byte[] Content { get; }

        #endregion

        internal DownloadFileDetailsImpl(FileTransferStatus status, string error, byte[] content)
        {
            Status = status;
            Error = error;
            Content = content;
        }
    }

    /// <summary>
    /// DownloadFileDetails provide some details of the execution of a TransferObjectFile operation.
    /// </summary>
    public static class DownloadFileDetails
    {
        /// <summary>
        /// Produces a ITransferDetails object that indicating success of a transfer
        /// </summary>
        /// <param name="content">Represent the content received by the file transfer</param>
        /// <returns>A new ITransferDetails object with success status</returns>
        public static IDownloadFileDetails Success(byte[] content)
        {
            // A success carries an empty error string rather than null, so Error can be read
            // without a null check.
            return new DownloadFileDetailsImpl(FileTransferStatus.OK, string.Empty, content);
        }

        /// <summary>
        /// Produces a ITransferDetails object that indicates failure of a transfer
        /// </summary>
        /// <param name="reason">Mandatory, a failing status</param>
        /// <param name="error">Additional description of the error</param>
        /// <returns>A new ITransferDetails object with a failure status</returns>
        public static IDownloadFileDetails Failure(FileTransferStatus reason, string error)
        {
            // Failures get an empty byte array instead of null, so Content.Length is 0 for every
            // failure and Content can be read without a null check. The reason is stored exactly
            // as given.
            return new DownloadFileDetailsImpl(reason, error, new byte[0]);
        }
    }
}
