/*
 * The domain type INetworkConnection.GetDomainType returns (native NLM_DOMAIN_TYPE).
 */
namespace QualeRo.Utils.Network
{
    public enum DomainType
    {
        NonDomainNetwork = 0,
        DomainNetwork = 1,
        DomainAuthenticated = 2
    }
}
