namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// The MX Deposit key of the signed-in user; both values are needed to use it.
    /// </summary>
    public class MXDepositUserKey
    {
        public string key { get; set; }
        public string databaseId { get; set; }
    }
}
