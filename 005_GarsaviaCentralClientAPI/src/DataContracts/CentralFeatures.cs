using System.Collections.Generic;

namespace Garsavia.Central.Client.API.DataContracts
{
    /// <summary>
    /// The server's feature set from GET /feature.
    /// </summary>
    public class CentralFeatures
    {
        public List<string> features { get; set; }
        public string base_path { get; set; }
        public bool licence_token_enabled { get; set; }
        public CentralLink user_portal { get; set; }
    }
}
