/*
 * One file of a project to publish; a generic object names its data files by key. A Thrift struct
 * of the local service: fields are numbered from 1 in the order written, and it is only read from
 * a call's arguments.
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
    /// Has no __isset flags and no WriteAsync; after ReadAsync, a field that was absent keeps its
    /// default: Filename and DataFiles null, GenericObject false.
    /// </summary>
    internal class CentralProjectFile
    {
        public string Filename { get; set; }
        public bool GenericObject { get; set; }
        public Dictionary<string, string> DataFiles { get; set; }

        /// <summary>
        /// Reads fields in any order until the stop marker; each is matched by id and type, so a
        /// field with an unknown id or an unexpected type is skipped rather than failing the whole
        /// read.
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

                    // If the same id arrives twice, the later value overwrites the earlier one.
                    switch (field.ID)
                    {
                        case 1:
                            if (field.Type == TType.String)
                            {
                                Filename = await iprot.ReadStringAsync(cancellationToken);
                            }
                            else
                            {
                                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            }
                            break;
                        case 2:
                            if (field.Type == TType.Bool)
                            {
                                GenericObject = await iprot.ReadBoolAsync(cancellationToken);
                            }
                            else
                            {
                                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            }
                            break;
                        case 3:
                            if (field.Type == TType.Map)
                            {
                                Dictionary<string, string> _dataFiles;
                                {
                                    // The header gives the entry count, used both as the
                                    // dictionary's initial capacity and as the loop bound; a count
                                    // of 0 yields an empty dictionary, not null.
                                    var _map0 = await iprot.ReadMapBeginAsync(cancellationToken);
                                    _dataFiles = new Dictionary<string, string>(_map0.Count);
                                    for (int _i0 = 0; _i0 < _map0.Count; ++_i0)
                                    {
                                        string _key0;
                                        string _val0;
                                        // Keys and values alternate on the wire, so these two
                                        // reads must stay in this order.
                                        _key0 = await iprot.ReadStringAsync(cancellationToken);
                                        _val0 = await iprot.ReadStringAsync(cancellationToken);
                                        // The indexer, unlike Add, lets a repeated key replace the
                                        // earlier value instead of throwing, so two entries with
                                        // the same key leave one entry holding the second value.
                                        _dataFiles[_key0] = _val0;
                                    }
                                    await iprot.ReadMapEndAsync(cancellationToken);
                                }
                                // Assigned only after the whole map is read, so a read that fails
                                // midway leaves DataFiles as it was.
                                DataFiles = _dataFiles;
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

                    // Closes each field, including skipped ones, before the loop reads the next
                    // header.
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
