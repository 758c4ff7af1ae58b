/*
 * Carries one error string, the only member of this response type.
 */
namespace Ixritra.Id.Client.API.DataContracts
{
    public class EntitlementsErrorResponse
    {
        public string error { get; set; }
    }
}
