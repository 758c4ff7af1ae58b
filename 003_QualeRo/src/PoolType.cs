/*
 * Thrift enum of the local service, sent as its int value.
 */
namespace QualeRo
{
    internal enum PoolType
    {
        NoPool = 0,
        FlexLM = 1,
        Flexible = 2,
        LicenseFile = 3,
        Shareable = 4,
    }
}
