using System.Collections.Generic;

namespace Garsavia.Central.Client.API.DataContracts
{
    /// <summary>
    /// The branches of a project.
    /// </summary>
    public class CentralBranchList
    {
        public List<CentralBranch> items { get; set; }
    }
}
