/*
 * Property bag for one central server: host and port, Guid identifiers, organisation, user counts,
 * licence lists and the date it is valid to.
 */
using System;
using System.Collections.Generic;

namespace Ixritra.Id.Client.API.DataContracts
{
    public class CentralServer
    {
        public string display_name { get; set; }
        public Guid entitlement_id { get; set; }
        public string host { get; set; }
        public Guid instance_id { get; set; }
        /// <summary>
        /// Both lists hold License items but are separate properties, so filling one leaves the
        /// other unset.
        /// </summary>
        public List<License> licensed_features { get; set; }
        public List<License> licenses { get; set; }
        public int max_user_count { get; set; }
        public string name { get; set; }
        public int num_users { get; set; }
        public string organization_name { get; set; }
        public int port { get; set; }
        public DateTime valid_to { get; set; }
    }
}
