namespace QualeRo.Utils.Central
{
    /// <summary>
    /// What a Central transfer batch belongs to: the project, server, branch and publish event it
    /// reports against, the client program that asked for it and, for downloads, the folder.
    /// </summary>
    internal class CentralTransferDetails
    {
        public CentralOperationType TransferOperation { get; set; }

        public string ProjectName { get; set; }

        public string ServerName { get; set; }

        public string BranchName { get; set; }

        public string PortalUrl { get; set; }

        public string PublishEventLink { get; set; }

        public int PublishEventId { get; set; }

        public string ServerUUID { get; set; }

        public string ClientProductName { get; set; }

        public string ClientProductVersion { get; set; }

        public string Directory { get; set; }
    }
}
