/*
 * The JSON error body the service sends with a failed reply.
 */
namespace Garsavia.Evo.Client.API
{
    public class EvoClientErrorResponse
    {
        public string detail { get; set; }

        /// <summary>
        /// The service's message, which becomes the transfer error the user sees.
        /// </summary>
        public override string ToString()
        {
            return detail;
        }
    }
}
