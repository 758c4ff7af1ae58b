using System.Collections.Generic;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// Request for an external application authorization. The three dictionaries start empty,
    /// so callers add to them directly.
    /// </summary>
    public class ExternalAuthorizationRequest
    {
        public Dictionary<string, string> CreateGEOProgIDParameters { get; set; } = new Dictionary<string, string>();
        public Dictionary<string, string> ApplicationExeParameters { get; set; } = new Dictionary<string, string>();
        public Dictionary<string, string> GeoDistParameters { get; set; } = new Dictionary<string, string>();
    }
}
