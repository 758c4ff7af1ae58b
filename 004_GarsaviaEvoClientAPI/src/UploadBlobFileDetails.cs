/*
 * Produces results for blob uploads, which return no payload. The internal implementation holds
 * only a status and an error. Consumers receive it typed as ITransferDetails, so through that
 * interface it looks the same as a TransferDetails result.
 */
namespace Garsavia.Evo.Client.API
{
    /// <summary>
    /// ITransferDetails contains information that is returned from <see cref="IEvoClient.TransferBlobFile"/> invocation  with a <see cref="EvoHttpMethodType.Create"/> methodType
    /// </summary>
    internal class UploadBlobFileDetailsImpl : ITransferDetails
    {
        public FileTransferStatus Status { get; }
        public string Error { get; }

        /// <summary>
        /// Set once here; both properties are get-only afterwards.
        /// </summary>
        internal UploadBlobFileDetailsImpl(FileTransferStatus status, string error)
        {
            Status = status;
            Error = error;
        }
    }

    /// <summary>
    /// UploadBlobFileDetails provide some details of the execution of a TransferBlobFile with a Create operation.
    /// </summary>
    public static class UploadBlobFileDetails
    {
        /// <summary> 
        /// Produces a ITransferDetails object that that indicate success of transfer
        /// </summary>
        /// <returns>A new ITransferDetails with success status</returns>
        public static ITransferDetails Success()
        {
            // A success uses an empty error string, matching the other result factories, so Error
            // can always be read without a null check.
            return new UploadBlobFileDetailsImpl(FileTransferStatus.OK, string.Empty);
        }

        /// <summary>
        /// Produces a ITransferDetails object that indicates failure of a transfer
        /// </summary>
        /// <param name="reason">Mandatory, a failing status</param>
        /// <param name="error">Additional description of the error</param>
        /// <returns>A new ITransferDetails with failure status</returns>
        public static ITransferDetails Failure(FileTransferStatus reason, string error)
        {
            // The reason and error are stored as given, with no check that the reason is a failing
            // value.
            return new UploadBlobFileDetailsImpl(reason, error);
        }
    }
}
