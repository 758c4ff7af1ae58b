/*
 * Describes one transfer batch for its progress bar, notifications, status and activity log: the
 * direction, the file names shown, the hub, the local folder, the client product, and the publish
 * event the batch belongs to.
 */
namespace QualeRo.Utils.Evo
{
    internal class EvoTransferDetails
    {
        public EvoOperationType TransferOperation { get; set; }
        public string FileName { get; set; }
        public string ServerName { get; set; }
        public string PortalUrl { get; set; }
        public string Directory { get; set; }
        public string ClientProductName { get; set; }
        public string ClientProductVersion { get; set; }
        public int PublishEventId { get; set; }
        public string PublishEventLink { get; set; }
    }
}
