namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// A newer version of this program. Its blocks 0 to NumberOfBlocks - 1 are fetched by
    /// DownloadKey; Length is the total size in bytes.
    /// </summary>
    public class QualeRoUpdateMessage
    {
        public string Version { get; set; }
        public string DownloadKey { get; set; }
        public long Length { get; set; }
        public int NumberOfBlocks { get; set; }
    }
}
