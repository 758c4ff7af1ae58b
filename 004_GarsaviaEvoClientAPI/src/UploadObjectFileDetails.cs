/*
 * Produces results for object transfers. Each result pairs the common status and error with
 * summary info about the object on the service. The static factories build the internal immutable
 * implementation, and callers see it as IUploadObjectfileDetails. IEvoClient.TransferObjectFile is
 * declared to return ITransferDetails, so a caller must cast to this interface to reach
 * ObjectInfo.
 */
namespace Garsavia.Evo.Client.API
{
    /// <summary>
    /// IUploadObjectfileDetails contains information that is returned from <see cref="IEvoClient.TransferObjectFile"/> invocation  with any <see cref="EvoHttpMethodType"/> methodType
    /// </summary>
    public interface IUploadObjectfileDetails : ITransferDetails
    {
        /// <summary>
        /// ObjectInfo returns summary info of an object
        /// </summary>
        EvoClientObjectInfo ObjectInfo { get; }
    }

    /// <summary>
    /// All three values are fixed by the internal constructor and exposed as get-only properties.
    /// </summary>
    internal class UploadObjectFileDetailsImpl : IUploadObjectfileDetails
    {
        #region Implementation of ITransferDetails
        public FileTransferStatus Status { get; }
        public string Error { get; }
        #endregion

        /// <summary>
        /// Filled only on success; the Failure factory leaves it null, so check Status before
        /// reading it.
        /// </summary>
        public EvoClientObjectInfo ObjectInfo { get; }

        internal UploadObjectFileDetailsImpl(FileTransferStatus status, string error, EvoClientObjectInfo objectInfo)
        {
            Status = status;
            Error = error;
            ObjectInfo = objectInfo;
        }
    }

    /// <summary>
    /// UploadObjectFileDetails provide some details of the execution of a TransferObjectFile operation.
    /// </summary>
    public static class UploadObjectFileDetails
    {
        /// <summary>
        /// Produces a ITransferDetails object that that indicate success of transfer
        /// </summary>
        /// <param name="objectInfo">Reference information of the Object uploaded</param>
        /// <returns>A new ITransferDetails with success status</returns>
        public static IUploadObjectfileDetails Success(EvoClientObjectInfo objectInfo)
        {
            // The object info is stored as passed, and a null argument is not rejected.
            return new UploadObjectFileDetailsImpl(FileTransferStatus.OK, string.Empty, objectInfo);
        }

        /// <summary>
        /// Produces a ITransferDetails object that indicates failure of a transfer
        /// </summary>
        /// <param name="reason">Mandatory, a failing status</param>
        /// <param name="error">Additional description of the error</param>
        /// <returns>A new ITransferDetails with failure status</returns>
        public static IUploadObjectfileDetails Failure(FileTransferStatus reason, string error)
        {
            // A download failure supplies an empty array, but this failure leaves ObjectInfo null,
            // so readers must handle null here.
            return new UploadObjectFileDetailsImpl(reason, error, null);
        }
    }
}
