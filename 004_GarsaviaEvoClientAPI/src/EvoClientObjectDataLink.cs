/*
 * A data blob an object refers to, with its download address.
 */
namespace Garsavia.Evo.Client.API
{
    public class EvoClientObjectDataLink
    {
        public string id { get; set; }
        public string download_url { get; set; }
    }
}
