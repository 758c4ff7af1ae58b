namespace Garsavia.Central.Client.API
{
    /// <summary>
    /// The outcome of one file transfer. Complete marks success; None marks no error;
    /// CentralServerDownloadError marks a transfer the server refused or failed.
    /// </summary>
    public enum FileTransferStatus
    {
        None,
        Complete,
        Cancelled,
        CentralServerDownloadError,
        ClientNameInValid
    }
}
