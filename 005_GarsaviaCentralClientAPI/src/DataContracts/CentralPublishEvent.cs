using System;
using System.Collections.Generic;

namespace Garsavia.Central.Client.API.DataContracts
{
    /// <summary>
    /// A publish event with the links to its manifest, its artifacts and the calls that act on it.
    /// </summary>
    public class CentralPublishEvent
    {
        public int id { get; set; }
        public int branch_id { get; set; }
        public string branch_name { get; set; }
        public int stage_id { get; set; }
        public string user_name { get; set; }
        public DateTime timestamp { get; set; }
        public string description { get; set; }
        public CentralLink self_link { get; set; }
        public CentralLink project_file { get; set; }
        public CentralLink missing_files_link { get; set; }
        public CentralLink artifacts_link { get; set; }
        public CentralLink finish_link { get; set; }
        public List<CentralGeneric> generics { get; set; }
    }
}
