/*
 * What a client program sends with a project to publish to Central. A Thrift struct of the local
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
    /// Filled from an incoming call's arguments by ReadAsync; it nests a BoundingBox and a list of
    /// CentralProjectFile, each read by its own ReadAsync on the same protocol.
    /// </summary>
    internal class CentralProjectMetadata
    {
        public string CoordinateSystem { get; set; }
        public BoundingBox Extents { get; set; }
        public string ApplicationKey { get; set; }
        public string ApplicationVersion { get; set; }
        public string ProjectVersion { get; set; }
        public string Image { get; set; }
        /// <summary>
        /// Stays null until field 7 arrives; an empty list on the wire gives an empty list, not
        /// null.
        /// </summary>
        public List<CentralProjectFile> Files { get; set; }

        /// <summary>
        /// Loops over field headers until the stop marker; fields may come in any order, and a
        /// missing one leaves its property at the default, which is null for every property here.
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
                    // Each header carries an id and a wire type, and both are checked before a
                    // value is read, because reading a value as the wrong type would put the
                    // stream out of step.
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
                                // An empty string is stored as is; only an absent field leaves the
                                // property null.
                                CoordinateSystem = await iprot.ReadStringAsync(cancellationToken);
                            }
                            else
                            {
                                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            }
                            break;
                        case 2:
                            if (field.Type == TType.Struct)
                            {
                                BoundingBox _extents;
                                // A fresh BoundingBox is made for each occurrence, so a repeated
                                // field 2 replaces the earlier extents rather than merging with
                                // them.
                                _extents = new BoundingBox();
                                // The nested read must consume the box through its own end so that
                                // the next header read here lines up.
                                await _extents.ReadAsync(iprot, cancellationToken);
                                // Set only after the nested read returns, so a failure inside it
                                // leaves Extents unchanged.
                                Extents = _extents;
                            }
                            else
                            {
                                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            }
                            break;
                        case 3:
                            if (field.Type == TType.String)
                            {
                                ApplicationKey = await iprot.ReadStringAsync(cancellationToken);
                            }
                            else
                            {
                                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            }
                            break;
                        case 4:
                            if (field.Type == TType.String)
                            {
                                ApplicationVersion = await iprot.ReadStringAsync(cancellationToken);
                            }
                            else
                            {
                                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            }
                            break;
                        case 5:
                            if (field.Type == TType.String)
                            {
                                ProjectVersion = await iprot.ReadStringAsync(cancellationToken);
                            }
                            else
                            {
                                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            }
                            break;
                        case 6:
                            if (field.Type == TType.String)
                            {
                                // Image arrives as a plain string; nothing here checks or decodes
                                // it.
                                Image = await iprot.ReadStringAsync(cancellationToken);
                            }
                            else
                            {
                                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            }
                            break;
                        case 7:
                            if (field.Type == TType.List)
                            {
                                List<CentralProjectFile> _files;
                                {
                                    // Only the count from the header is used, as capacity and loop
                                    // bound; a count of 0 gives an empty list.
                                    var _list0 = await iprot.ReadListBeginAsync(cancellationToken);
                                    _files = new List<CentralProjectFile>(_list0.Count);
                                    for (int _i0 = 0; _i0 < _list0.Count; ++_i0)
                                    {
                                        CentralProjectFile _elem0;
                                        _elem0 = new CentralProjectFile();
                                        // Each file is read through CentralProjectFile.ReadAsync,
                                        // which raises the depth one level below this struct and
                                        // reads up to that file's stop marker.
                                        await _elem0.ReadAsync(iprot, cancellationToken);
                                        _files.Add(_elem0);
                                    }
                                    await iprot.ReadListEndAsync(cancellationToken);
                                }
                                // Set only after all elements are read, so a failure partway
                                // leaves Files unchanged instead of half filled.
                                Files = _files;
                            }
                            else
                            {
                                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            }
                            break;
                        default:
                            // Unknown ids are skipped whatever their type, including whole nested
                            // structs or lists.
                            await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            break;
                    }

                    await iprot.ReadFieldEndAsync(cancellationToken);
                }

                await iprot.ReadStructEndAsync(cancellationToken);
            }
            finally
            {
                // Runs even when a read throws or the token cancels, which keeps the depth counter
                // balanced on a reused protocol.
                iprot.DecrementRecursionDepth();
            }
        }
    }
}
