/*
 * Plain holder for one entitlement's fields, kept inside an EntitlementPool. It has no logic of
 * its own.
 */
using System;
using System.Collections.Generic;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// The signed fields of one entitlement; dates are UTC.
    /// </summary>
    public class Entitlement
    {
        public string Name { get; set; }
        public string Serial { get; set; }
        public DateTime CacheExpiryDate { get; set; }
        /// <summary>
        /// Nullable, so an absent value reads as null, while CacheExpiryDate falls back to
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? ExpiryDate { get; set; }
        public DateTime? UpgradeDate { get; set; }
        public Dictionary<string, string> Rights { get; set; }
        /// <summary>
        /// Under Newtonsoft's default handling, each tuple maps to JSON members Item1, Item2 and
        /// Item3.
        /// </summary>
        public List<Tuple<string, string, DateTime?>> Items { get; set; }
        public List<EntitlementVersion> Versions { get; set; }
    }
}
