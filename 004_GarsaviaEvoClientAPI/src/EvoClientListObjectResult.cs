/*
 * The reply to an object listing.
 */
using System.Collections.Generic;
namespace Garsavia.Evo.Client.API
{
    public class EvoClientListObjectResult
    {
        public List<EvoClientListObjectContent> objects { get; set; }
    }
}
