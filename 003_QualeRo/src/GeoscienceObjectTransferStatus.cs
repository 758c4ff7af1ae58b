/*
 * The state of an upload or download, with the objects it stored by file. A Thrift struct of the
 * local service: fields are numbered from 1 in the order written, a setter raises the field's
 * __isset flag, and WriteAsync sends only flagged fields.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Thrift.Protocol;
using Thrift.Protocol.Entities;

namespace QualeRo
{
    /// <summary>
    /// Reports a transfer's completion status, an error text and, per file key, the metadata of
    /// each stored object, and writes them to a Thrift protocol. Setters raise __isset flags.
    /// WriteAsync writes the status whenever its flag is set, and the error only when it is also
    /// non-null. The map goes out as string keys, each paired with a nested
    /// GeoscienceObjectMetadata struct written by its own WriteAsync. Recursion depth is raised
    /// around the write and lowered in finally.
    /// </summary>
    internal class GeoscienceObjectTransferStatus
    {
        /// <summary>
        /// Starts at Unknown (0), the enum's zero value, but that default is sent only if Status
        /// was assigned.
        /// </summary>
        private GeoscienceObjectTransferCompletionStatus _status;
        private string _error;
        private Dictionary<string, GeoscienceObjectMetadata> _objectMetadata;

        public Isset __isset;
        public struct Isset
        {
            public bool status;
            public bool error;
            public bool objectMetadata;
        }

        public GeoscienceObjectTransferCompletionStatus Status
        {
            get
            {
                return _status;
            }
            set
            {
                __isset.status = true;
                this._status = value;
            }
        }

        public string Error
        {
            get
            {
                return _error;
            }
            set
            {
                __isset.error = true;
                this._error = value;
            }
        }

        public Dictionary<string, GeoscienceObjectMetadata> ObjectMetadata
        {
            get
            {
                return _objectMetadata;
            }
            set
            {
                __isset.objectMetadata = true;
                this._objectMetadata = value;
            }
        }

        public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
        {
            oprot.IncrementRecursionDepth();
            try
            {
                var struc = new TStruct("GeoscienceObjectTransferStatus");
                await oprot.WriteStructBeginAsync(struc, cancellationToken);
                // Status is a value type, so only the flag is tested. For example, Status =
                // Success writes I32 2, while an instance whose Status was never assigned sends no
                // field 1 at all.
                if (__isset.status)
                {
                    await oprot.WriteFieldBeginAsync(new TField("status", TType.I32, 1), cancellationToken);
                    await oprot.WriteI32Async((int)Status, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Error != null && __isset.error)
                {
                    await oprot.WriteFieldBeginAsync(new TField("error", TType.String, 2), cancellationToken);
                    await oprot.WriteStringAsync(Error, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (ObjectMetadata != null && __isset.objectMetadata)
                {
                    await oprot.WriteFieldBeginAsync(new TField("objectMetadata", TType.Map, 3), cancellationToken);
                    // The header carries the entry count from ObjectMetadata.Count before any
                    // entry, so the dictionary must not change during the write. An empty
                    // dictionary still writes a header with count 0.
                    await oprot.WriteMapBeginAsync(new TMap(TType.String, TType.Struct, ObjectMetadata.Count), cancellationToken);
                    foreach (var _iter0 in ObjectMetadata)
                    {
                        await oprot.WriteStringAsync(_iter0.Key, cancellationToken);
                        // Each value must be non-null, since it is written by calling its own
                        // WriteAsync. Its fields go out nested inside this map entry, after the
                        // key.
                        await _iter0.Value.WriteAsync(oprot, cancellationToken);
                    }
                    await oprot.WriteMapEndAsync(cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                await oprot.WriteFieldStopAsync(cancellationToken);
                await oprot.WriteStructEndAsync(cancellationToken);
            }
            finally
            {
                oprot.DecrementRecursionDepth();
            }
        }
    }
}
