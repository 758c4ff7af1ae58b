using System;

namespace Garsavia.Central.Client.API.DataContracts
{
    /// <summary>
    /// A project on the server with the links to its branches and publish events.
    /// </summary>
    public class CentralProject
    {
        public int id { get; set; }
        public Guid uuid { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public double? coordinate_x { get; set; }
        public double? coordinate_y { get; set; }
        public string coordinate_reference_system { get; set; }
        public CentralLink share_project_url { get; set; }
        public CentralLink self_link { get; set; }
        public CentralLink branches { get; set; }
        public CentralLink publish_events { get; set; }
    }
}
