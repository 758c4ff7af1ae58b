/*
 * The links of an object: the data blobs it refers to.
 */
using System.Collections.Generic;
namespace Garsavia.Evo.Client.API
{
    public class EvoClientObjectLinks
    {
        public List<EvoClientObjectDataLink> data { get; set; }
    }
}
