namespace Garsavia.Central.Client.API.DataContracts
{
    /// <summary>
    /// Whether the signed-in user has accepted the terms and conditions.
    /// </summary>
    public class CentralTermsAndConditions
    {
        public bool accepted { get; set; }
    }
}
