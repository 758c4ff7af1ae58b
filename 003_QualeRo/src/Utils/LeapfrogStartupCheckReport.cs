using System.Collections.Generic;

namespace QualeRo.Utils
{
    /// <summary>
    /// The report of failed start-up checks posted for a client application; the lower-case
    /// names are its JSON field names.
    /// </summary>
    internal class LeapfrogStartupCheckReport
    {
        public string app_name { get; set; }

        public string app_version { get; set; }

        public string contact { get; set; }

        public List<EndpointResult> endpoints { get; set; }
    }
}
