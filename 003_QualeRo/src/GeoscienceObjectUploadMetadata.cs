/*
 * What a client program sends with geoscience objects to upload. A Thrift struct of the local
 * service: fields are numbered from 1 in the order written, and it is only read from a call's
 * arguments.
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
    /// Fills four values from a struct read off a Thrift protocol. ReadAsync reads field headers
    /// until a stop marker and matches each by ID and expected type. It stores strings for IDs 1 to
    /// 3 and builds the file list for ID 4, reading each element with
    /// GeoscienceObjectDataset.ReadAsync. Anything else is skipped. Recursion depth is raised for
    /// the read and lowered in finally.
    /// </summary>
    internal class GeoscienceObjectUploadMetadata
    {
        /// <summary>
        /// Plain auto-properties with no set flags: a field missing from the input leaves the
        /// property at its earlier value, which is null on a new instance.
        /// </summary>
        public string OrganizationUUID { get; set; }
        public string ApplicationKey { get; set; }
        public string ApplicationVersion { get; set; }
        public List<GeoscienceObjectDataset> Files { get; set; }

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

                    // A repeated ID overwrites the earlier value. For example, two field-1 headers
                    // leave OrganizationUUID holding the second string.
                    switch (field.ID)
                    {
                        case 1:
                            if (field.Type == TType.String)
                            {
                                OrganizationUUID = await iprot.ReadStringAsync(cancellationToken);
                            }
                            else
                            {
                                // A known ID with the wrong wire type is skipped whole, so the
                                // read stays aligned for the next header. For example, field 2
                                // sent as I32 leaves ApplicationKey unset.
                                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            }
                            break;
                        case 2:
                            if (field.Type == TType.String)
                            {
                                ApplicationKey = await iprot.ReadStringAsync(cancellationToken);
                            }
                            else
                            {
                                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            }
                            break;
                        case 3:
                            if (field.Type == TType.String)
                            {
                                ApplicationVersion = await iprot.ReadStringAsync(cancellationToken);
                            }
                            else
                            {
                                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            }
                            break;
                        case 4:
                            if (field.Type == TType.List)
                            {
                                List<GeoscienceObjectDataset> _files;
                                {
                                    var _list0 = await iprot.ReadListBeginAsync(cancellationToken);
                                    // The list is sized from the count in the list header, and
                                    // exactly that many elements are read; a count of 0 gives an
                                    // empty list.
                                    _files = new List<GeoscienceObjectDataset>(_list0.Count);
                                    for (int _i0 = 0; _i0 < _list0.Count; ++_i0)
                                    {
                                        GeoscienceObjectDataset _elem0;
                                        _elem0 = new GeoscienceObjectDataset();
                                        await _elem0.ReadAsync(iprot, cancellationToken);
                                        _files.Add(_elem0);
                                    }
                                    await iprot.ReadListEndAsync(cancellationToken);
                                }
                                // Files is replaced only after every element and the list end were
                                // read, so an exception part way leaves the earlier Files in
                                // place.
                                Files = _files;
                            }
                            else
                            {
                                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            }
                            break;
                        default:
                            await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            break;
                    }

                    // Called after every field, matched or skipped, to close the field its header
                    // opened.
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
