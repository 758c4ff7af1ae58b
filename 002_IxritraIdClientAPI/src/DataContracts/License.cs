using System;

namespace Ixritra.Id.Client.API.DataContracts
{
    /// <summary>
    /// A licence or licensed feature of a Central server. Lower-case names match the JSON keys.
    /// </summary>
    public class License
    {
        public string display_name { get; set; }
        public Guid id { get; set; }
        public int? max_count { get; set; }
        public string name { get; set; }
    }
}
