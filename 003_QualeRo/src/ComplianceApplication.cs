/*
 * An application that opens or closes a compliance session. A Thrift struct of the local service:
 * fields are numbered from 1 in the order written, and it is only read from a call's arguments.
 */
using System.Threading;
using System.Threading.Tasks;
using Thrift.Protocol;
using Thrift.Protocol.Entities;
using Thrift.Protocol.Utilities;

namespace QualeRo
{
    /// <summary>
    /// These are plain auto-properties with no set flags. A field missing from the input leaves its
    /// default: null for both strings and 0 for Pid.
    /// </summary>
    internal class ComplianceApplication
    {
        public string ApplicationName { get; set; }
        public string ApplicationVersion { get; set; }
        public int Pid { get; set; }

        /// <summary>
        /// Reads field headers until a Stop header. A known ID with the expected type is stored; a
        /// wrong type or an unknown ID has its whole value skipped, so extra fields from a sender
        /// do not break the read. If an ID repeats, the later value overwrites the earlier one.
        /// </summary>
        public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
        {
            // The depth count is raised here and lowered in the finally block, so it comes back
            // even when a read throws or is cancelled.
            iprot.IncrementRecursionDepth();
            try
            {
                TField field;
                await iprot.ReadStructBeginAsync(cancellationToken);
                while (true)
                {
                    field = await iprot.ReadFieldBeginAsync(cancellationToken);
                    // A Stop header carries no value, so the loop ends before ReadFieldEndAsync is
                    // called for it.
                    if (field.Type == TType.Stop)
                    {
                        break;
                    }

                    switch (field.ID)
                    {
                        case 1:
                            // The type check keeps a field 1 of another wire type from being read
                            // as a string; that value is skipped and ApplicationName stays as it
                            // was.
                            if (field.Type == TType.String)
                            {
                                ApplicationName = await iprot.ReadStringAsync(cancellationToken);
                            }
                            else
                            {
                                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            }
                            break;
                        case 2:
                            if (field.Type == TType.String)
                            {
                                ApplicationVersion = await iprot.ReadStringAsync(cancellationToken);
                            }
                            else
                            {
                                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            }
                            break;
                        case 3:
                            if (field.Type == TType.I32)
                            {
                                // Example: a header of type I32 with ID 3, followed by the value
                                // 4242, sets Pid to 4242.
                                Pid = await iprot.ReadI32Async(cancellationToken);
                            }
                            else
                            {
                                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            }
                            break;
                        default:
                            // SkipAsync consumes the whole value, including nested structs, lists
                            // and maps, so the next ReadFieldBeginAsync starts on a field header.
                            await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            break;
                    }

                    // Called after every field, whether it was stored or skipped, so each begin is
                    // matched by an end.
                    await iprot.ReadFieldEndAsync(cancellationToken);
                }

                await iprot.ReadStructEndAsync(cancellationToken);
            }
            finally
            {
                iprot.DecrementRecursionDepth();
            }
        }
    }
}
