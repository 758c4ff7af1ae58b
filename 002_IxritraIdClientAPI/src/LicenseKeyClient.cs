namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// Holds the licence key status that ILicenseKeyClient reports. Nothing in the program calls
    /// ILicenseKeyClient, so no client is written behind it.
    /// </summary>
    public class LicenseKeyClient
    {
        /// <summary>
        /// Values run from Ok = 0 in declaration order.
        /// </summary>
        public enum LicenseStatus
        {
            Ok,
            Invalid
        }
    }
}
