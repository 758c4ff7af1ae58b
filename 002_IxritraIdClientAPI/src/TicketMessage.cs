using System.Collections.Generic;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// Answer to a ticket request. When Issued is false, MissingRights lists the rights the
    /// user lacks.
    /// </summary>
    public class TicketMessage
    {
        public bool Issued { get; set; }
        public string Identifier { get; set; }
        public List<string> MissingRights { get; set; }
        public string MissingRightsMessage { get; set; }
    }
}
