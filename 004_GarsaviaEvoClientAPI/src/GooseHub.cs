/*
 * A hub named in discovery: its code and base url.
 */
namespace Garsavia.Evo.Client.API
{
    public class GooseHub
    {
        public string code { get; set; }
        public string url { get; set; }
    }
}
