/*
 * A failed service reply: status, reason, raw body and the parsed error body.
 */
using System.Net;
namespace Garsavia.Evo.Client.API
{
    public class EvoClientError
    {
        public bool FromException { get; set; }
        public string ErrorReason { get; set; }
        public HttpStatusCode HttpStatusCode { get; set; }
        public string ErrorResponse { get; set; }
        public EvoClientErrorResponse Error { get; set; }
    }
}
