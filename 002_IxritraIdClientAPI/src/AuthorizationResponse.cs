namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// Answer to an external application authorization request. Message tells why when
    /// IsAllowed is false.
    /// </summary>
    public class AuthorizationResponse
    {
        public bool IsAllowed { get; set; }
        public string Message { get; set; }
    }
}
