using System.Collections.Generic;

namespace Garsavia.Central.Client.API.DataContracts
{
    /// <summary>
    /// The content hashes of a publish and their sizes, index for index.
    /// </summary>
    public class CentralProjectFilesFingerprintsWithSizes
    {
        public List<string> fingerprints { get; set; }
        public List<long> sizes { get; set; }
    }
}
