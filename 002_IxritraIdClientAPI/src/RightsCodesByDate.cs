using System;
using System.Collections.Generic;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// Codes valid until ExpiryDate, or open-ended when it is null.
    /// </summary>
    public class RightsCodesByDate
    {
        public DateTime? ExpiryDate { get; set; }
        public List<string> Codes { get; set; }
    }
}
