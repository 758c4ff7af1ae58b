namespace Garsavia.Central.Client.API.DataContracts
{
    /// <summary>
    /// The token GET /authorize returns for an identity token.
    /// </summary>
    public class CentralAuthenticationToken
    {
        public string id { get; set; }
    }
}
