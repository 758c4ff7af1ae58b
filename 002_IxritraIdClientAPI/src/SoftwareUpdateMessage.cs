namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// A newer version of a product. Its blocks 0 to NumberOfBlocks - 1 are fetched by Version;
    /// Length is the total size in bytes.
    /// </summary>
    public class SoftwareUpdateMessage
    {
        public string Version { get; set; }
        public string ReleaseNotesName { get; set; }
        public string ReleaseNotesUrl { get; set; }
        public long Length { get; set; }
        public int NumberOfBlocks { get; set; }
    }
}
