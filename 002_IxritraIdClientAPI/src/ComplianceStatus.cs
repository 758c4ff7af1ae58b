/*
 * Ten compliance outcomes, implicitly numbered 0 (OK) to 9 (Successful) in declaration order.
 */
namespace Ixritra.Id.Client.API
{
    public enum ComplianceStatus
    {
        OK,
        Validate,
        Call,
        Error,
        Restrict,
        ConcurrentSubscriptionUnavailable,
        Compliance,
        SetAsDefault,
        SeatUnavailable,
        Successful
    }
}
