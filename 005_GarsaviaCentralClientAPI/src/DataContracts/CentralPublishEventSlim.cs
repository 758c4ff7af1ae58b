using System;

namespace Garsavia.Central.Client.API.DataContracts
{
    /// <summary>
    /// A publish event as listed; self_link leads to the full event. status 1 is unlocked.
    /// </summary>
    public class CentralPublishEventSlim
    {
        public int id { get; set; }
        public int? parent_id { get; set; }
        public int branch_id { get; set; }
        public string branch_name { get; set; }
        public int stage_id { get; set; }
        public int status { get; set; }
        public DateTime timestamp { get; set; }
        public string user_name { get; set; }
        public string description { get; set; }
        public double? project_size { get; set; }
        public bool has_project { get; set; }
        public bool? project_dehydrated { get; set; }
        public CentralLink self_link { get; set; }
    }
}
