using System.Collections.Generic;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// One signed version of an entitlement.
    /// </summary>
    public class EntitlementVersion
    {
        public string Version { get; set; }
        public string DigitalSignature { get; set; }
        public List<string> PublicCodes { get; set; }
        public List<RightsCodesByDate> CodesByDate { get; set; }
    }
}
