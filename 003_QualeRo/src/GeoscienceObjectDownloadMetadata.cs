/*
 * The geoscience objects a client program asks to download. A Thrift struct of the local service:
 * fields are numbered from 1 in the order written, and it is only read from a call's arguments.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Thrift.Protocol;
using Thrift.Protocol.Entities;
using Thrift.Protocol.Utilities;

namespace QualeRo
{
    /// <summary>
    /// Two strings and a list of strings, filled only by ReadAsync; with no flags, absent fields
    /// stay at whatever value they held, which is null on a new instance.
    /// </summary>
    internal class GeoscienceObjectDownloadMetadata
    {
        public string OrganizationUUID { get; set; }
        public List<string> ObjectUUIDs { get; set; }
        public string ProjectUUID { get; set; }

        /// <summary>
        /// Reads field headers until Stop, dispatches on id, and skips mismatched types or unknown
        /// ids so the stream stays aligned on the next field.
        /// </summary>
        public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
        {
            iprot.IncrementRecursionDepth();
            try
            {
                TField field;
                await iprot.ReadStructBeginAsync(cancellationToken);
                while (true)
                {
                    field = await iprot.ReadFieldBeginAsync(cancellationToken);
                    if (field.Type == TType.Stop)
                    {
                        break;
                    }

                    switch (field.ID)
                    {
                        case 1:
                            if (field.Type == TType.String)
                            {
                                OrganizationUUID = await iprot.ReadStringAsync(cancellationToken);
                            }
                            else
                            {
                                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            }
                            break;
                        case 2:
                            // Field 2 must arrive as a list; anything else is skipped whole and
                            // ObjectUUIDs keeps its earlier value.
                            if (field.Type == TType.List)
                            {
                                List<string> _objectUUIDs;
                                {
                                    // The list header supplies the count, used both to size the
                                    // new List and to bound the loop; a header of 3 means three
                                    // string reads, and 0 gives an empty list rather than null.
                                    var _list0 = await iprot.ReadListBeginAsync(cancellationToken);
                                    _objectUUIDs = new List<string>(_list0.Count);
                                    for (int _i0 = 0; _i0 < _list0.Count; ++_i0)
                                    {
                                        string _elem0;
                                        _elem0 = await iprot.ReadStringAsync(cancellationToken);
                                        _objectUUIDs.Add(_elem0);
                                    }
                                    await iprot.ReadListEndAsync(cancellationToken);
                                }
                                // Assigned only once the whole list is read, so a read that throws
                                // partway leaves the property as it was.
                                ObjectUUIDs = _objectUUIDs;
                            }
                            else
                            {
                                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            }
                            break;
                        case 3:
                            if (field.Type == TType.String)
                            {
                                ProjectUUID = await iprot.ReadStringAsync(cancellationToken);
                            }
                            else
                            {
                                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            }
                            break;
                        // Any other id, for example 4, is skipped rather than rejected, so extra
                        // fields do not break the read.
                        default:
                            await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            break;
                    }

                    await iprot.ReadFieldEndAsync(cancellationToken);
                }

                await iprot.ReadStructEndAsync(cancellationToken);
            }
            finally
            {
                // Runs on every exit, balancing the depth raised at the start even after a failed
                // or cancelled read.
                iprot.DecrementRecursionDepth();
            }
        }
    }
}
