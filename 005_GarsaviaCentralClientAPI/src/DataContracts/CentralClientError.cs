using System.Net;

namespace Garsavia.Central.Client.API.DataContracts
{
    /// <summary>
    /// Why the last client call failed: an exception (FromException, WasCancelled) or a server reply
    /// (HttpStatusCode, the raw ErrorResponse and the parsed Error). HttpStatusCode.Unused marks
    /// that no reply was received.
    /// </summary>
    public class CentralClientError
    {
        public bool FromException { get; set; }
        public bool WasCancelled { get; set; }
        public string ErrorReason { get; set; }
        public HttpStatusCode HttpStatusCode { get; set; }
        public string ErrorResponse { get; set; }
        public CentralClientErrorResponse Error { get; set; }

        /// <summary>
        /// The server's own message when its reply carried one, else the reason.
        /// </summary>
        public string GetErrorMessage()
        {
            return Error?.message ?? ErrorReason;
        }
    }
}
