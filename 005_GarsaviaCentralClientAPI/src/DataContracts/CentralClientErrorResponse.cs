namespace Garsavia.Central.Client.API.DataContracts
{
    /// <summary>
    /// The error object of a failed call's reply, such as {"error":{"message":"..."}}.
    /// </summary>
    public class CentralClientErrorResponse
    {
        public string message { get; set; }
    }
}
