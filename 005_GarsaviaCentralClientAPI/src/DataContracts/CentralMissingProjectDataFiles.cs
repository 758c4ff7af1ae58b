using System.Collections.Generic;

namespace Garsavia.Central.Client.API.DataContracts
{
    /// <summary>
    /// Which fingerprints the server lacks and which it holds, each with its file id at the same index.
    /// </summary>
    public class CentralMissingProjectDataFiles
    {
        public List<string> missing_fingerprints { get; set; }
        public List<int> missing_ids { get; set; }
        public List<string> existing_fingerprints { get; set; }
        public List<int> existing_ids { get; set; }
    }
}
