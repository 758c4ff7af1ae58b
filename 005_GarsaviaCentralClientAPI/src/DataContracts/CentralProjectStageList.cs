using System.Collections.Generic;

namespace Garsavia.Central.Client.API.DataContracts
{
    /// <summary>
    /// The server's project stages.
    /// </summary>
    public class CentralProjectStageList
    {
        public List<CentralProjectStage> items { get; set; }
    }
}
