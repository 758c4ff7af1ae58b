/*
 * Thrift enum of the local service, sent as its int value.
 */
namespace QualeRo
{
    internal enum LicenseType
    {
        Consumable = 0,
        Permanent = 1,
    }
}
