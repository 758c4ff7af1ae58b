/*
 * The reply to a workspace listing.
 */
using System.Collections.Generic;
namespace Garsavia.Evo.Client.API
{
    public class EvoClientListWorkspaceResult
    {
        public List<EvoClientWorkspaceResult> results { get; set; }
    }
}
