/*
 * Defines the common result shape of every transfer: a status plus error text. It also provides
 * factories for results created on the client side. The download, blob upload and object upload
 * results all implement ITransferDetails, so callers can test Status the same way whatever the
 * transfer was.
 */
namespace Garsavia.Evo.Client.API
{
    /// <summary>
    /// ITransferDetails contains information that is returned from <see cref="IEvoClient.TransferBlobFile"/> invocation  with a <see cref="EvoHttpMethodType.Get"/> methodType
    /// </summary>
    public interface ITransferDetails
    {
        /// <summary>
        /// A status describing the result of the file transfer
        /// </summary>
        FileTransferStatus Status { get; }

        /// <summary>
        /// In case of error, detail about the source of the error
        /// </summary>
        string Error { get; }
    }

    /// <summary>
    /// Immutable: both values are fixed by the internal constructor, which only the factories below
    /// call.
    /// </summary>
    internal class TransferDetailsImpl : ITransferDetails
    {
        public FileTransferStatus Status { get; }
        public string Error { get; }

        internal TransferDetailsImpl(FileTransferStatus status, string error)
        {
            Status = status;
            Error = error;
        }
    }

    /// <summary>
    /// TransferDetails provides utility to create client side transfer method results
    /// </summary>
    public static class TransferDetails
    {
        /// <summary>
        /// Produces a client side result indicating failure of a transfer
        /// </summary>
        /// <param name="error">A description of the error</param>
        /// <returns>A client ITransferDetails result</returns>
        public static ITransferDetails Failed(string error)
        {
            // Always uses the Failed status. A caller that needs Cancelled or Disconnected must
            // use one of the other factories, such as DownloadFileDetails.Failure, which take the
            // reason as an argument.
            return new TransferDetailsImpl(FileTransferStatus.Failed, error);
        }

        /// <summary>
        /// Produces a client side result indicating an unknown operation
        /// </summary>
        /// <returns>A client ITransferDetails result</returns>
        public static ITransferDetails UnknownOperation()
        {
            // Carries an empty error string, so only Status distinguishes this result from the
            // others.
            return new TransferDetailsImpl(FileTransferStatus.UnknownOperation, string.Empty);
        }
    }
}
