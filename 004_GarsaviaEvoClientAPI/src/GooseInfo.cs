/*
 * The discovery reply of the identity service for the geoscience object service.
 */
namespace Garsavia.Evo.Client.API
{
    /// <summary>
    /// Discovery reply: the hubs, the organisations and which hub serves each organisation.
    /// </summary>
    public class GooseInfo
    {
        public GooseDiscovery discovery { get; set; }
    }
}
