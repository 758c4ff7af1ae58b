/*
 * Data holders for gateway JSON. Property names are kept lowercase with underscores so that they
 * match the incoming field names.
 */
namespace Garsavia.Evo.Client.API
{
    /// <summary>
    /// Evo Link class as received from Evo GatewayAPI
    /// </summary>
    public class EvoLink
    {
        public string href { get; set; }
        public string methods { get; set; }
    }

    public class EvoPublishEvent
    {
        public EvoLink self_link { get; set; }
    }
}
