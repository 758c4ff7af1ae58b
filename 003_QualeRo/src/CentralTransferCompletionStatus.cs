/*
 * Thrift enum of the local service, sent as its int value.
 */
namespace QualeRo
{
    internal enum CentralTransferCompletionStatus
    {
        Unknown = 0,
        InProgress = 1,
        Success = 2,
        Error = 3,
        Abort = 4,
    }
}
