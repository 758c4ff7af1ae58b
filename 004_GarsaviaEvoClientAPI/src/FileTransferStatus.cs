/*
 * Outcome codes carried by every transfer result. OK marks success, and being first it is also the
 * enum's default value.
 */
namespace Garsavia.Evo.Client.API
{
    /// <summary>
    /// FileTransferStatus provide the transfer status for ITransferDetails and UploadBlobFileDetails
    /// </summary>
    public enum FileTransferStatus
    {
        OK,
        Failed,
        Disconnected,
        Cancelled,
        UnknownOperation
    }
}
