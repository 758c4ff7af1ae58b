using System.Collections.Generic;

namespace Garsavia.Central.Client.API.DataContracts
{
    /// <summary>
    /// The projects the user can see; new projects are registered at self_link.
    /// </summary>
    public class CentralProjectList
    {
        public List<CentralProject> items { get; set; }
        public CentralLink self_link { get; set; }
    }
}
