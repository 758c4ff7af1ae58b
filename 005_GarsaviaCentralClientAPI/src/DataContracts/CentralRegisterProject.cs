using System;

namespace Garsavia.Central.Client.API.DataContracts
{
    /// <summary>
    /// The body that registers a new project.
    /// </summary>
    public class CentralRegisterProject
    {
        public string name { get; set; }
        public Guid uuid { get; set; }
        public string coordinate_reference_system { get; set; }
    }
}
