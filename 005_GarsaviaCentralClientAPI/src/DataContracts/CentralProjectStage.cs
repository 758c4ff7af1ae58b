using System.Collections.Generic;

namespace Garsavia.Central.Client.API.DataContracts
{
    /// <summary>
    /// A project stage; geo_colour holds red, green and blue from 0 to 1.
    /// </summary>
    public class CentralProjectStage
    {
        public int id { get; set; }
        public string name { get; set; }
        public List<double> geo_colour { get; set; }
    }
}
