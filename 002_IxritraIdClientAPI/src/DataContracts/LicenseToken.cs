namespace Ixritra.Id.Client.API.DataContracts
{
    /// <summary>
    /// A licence token from the identity provider, or Error when none was issued.
    /// </summary>
    public class LicenseToken
    {
        public string Token { get; set; }
        public string Error { get; set; }
    }
}
