using System.Collections.Generic;

namespace Garsavia.Central.Client.API.DataContracts
{
    /// <summary>
    /// The list of data files a publish event holds, grouped by content hash.
    /// </summary>
    public class CentralProjectManifest
    {
        public int event_id { get; set; }
        public int file_count { get; set; }
        public int item_count { get; set; }
        public long last_loaded_time { get; set; }
        public List<CentralProjectManifestItem> manifest_items { get; set; }
    }
}
