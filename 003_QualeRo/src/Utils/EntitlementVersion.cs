/*
 * Copies a client-library entitlement version into this data-contract class, whose four members
 * are all serialized. Scalar values are copied directly, the public codes go into a fresh list,
 * and each dated rights-code entry is wrapped in an EntitlementRightsCodesByDate.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixritra.Id.Client.API;
using RightsCodesByDate = Ixritra.Id.Client.API.RightsCodesByDate;

namespace QualeRo.Utils
{
    
    [DataContract]
    class EntitlementVersion
    {
        // Ixritra.Id.Client.API.EntitlementMessage.Version doesn't have setters, 
        // so we are using this class to serialize the EntitlementMessage.

        public EntitlementVersion(Ixritra.Id.Client.API.EntitlementVersion version)
        {
            this.Version = version.Version;
            this.DigitalSignature = version.DigitalSignature;
            this.CodesByDate = new List<EntitlementRightsCodesByDate>();
            // The new list is a snapshot. Later changes to the source collection do not appear
            // here.
            this.PublicCodes = new List<string>(version.PublicCodes);

            // Wrapped entries keep the source order.
            foreach (RightsCodesByDate item in version.CodesByDate)
            {
                this.CodesByDate.Add(new EntitlementRightsCodesByDate(item));
            }
        }
        [DataMember]
        public string Version { get; set; }
        [DataMember]
        public List<EntitlementRightsCodesByDate> CodesByDate { get; set; }
        [DataMember]
        public List<string> PublicCodes { get; set; }
        [DataMember]
        public string DigitalSignature { get; set; }

    }
}
