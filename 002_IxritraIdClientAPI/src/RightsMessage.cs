using System;
using System.Collections.Generic;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// The rights of the signed-in user for a product, each with its expiry date (UTC).
    /// </summary>
    public class RightsMessage
    {
        public Dictionary<string, DateTime> RightsAndExpiryDate { get; set; }
    }
}
