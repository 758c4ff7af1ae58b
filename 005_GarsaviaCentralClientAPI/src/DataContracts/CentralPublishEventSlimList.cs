using System.Collections.Generic;

namespace Garsavia.Central.Client.API.DataContracts
{
    /// <summary>
    /// The publish events of a project.
    /// </summary>
    public class CentralPublishEventSlimList
    {
        public List<CentralPublishEventSlim> items { get; set; }
    }
}
