/*
 * Property bag for one feature: its Guid id, two names and a maximum count.
 */
using System;

namespace Ixritra.Id.Client.API.DataContracts
{
    public class CentralFeature
    {
        public string display_name { get; set; }
        public Guid id { get; set; }
        public int max_count { get; set; }
        public string name { get; set; }
    }
}
