using System.Collections.Generic;

namespace Garsavia.Central.Client.API.DataContracts
{
    /// <summary>
    /// One content in a manifest: its base64 SHA-256 hash, server file id, size and every relative path holding it.
    /// </summary>
    public class CentralProjectManifestItem
    {
        public string file_hash { get; set; }
        public int file_id { get; set; }
        public long file_size { get; set; }
        public List<string> files { get; set; }
    }
}
