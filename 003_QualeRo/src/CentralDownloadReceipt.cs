/*
 * The revision a Central download fetched, its event id and the folder it goes to. A Thrift struct
 * of the local service: fields are numbered from 1 in the order written, a setter raises the
 * field's __isset flag, and WriteAsync sends only flagged fields.
 */
using System.Threading;
using System.Threading.Tasks;
using Thrift.Protocol;
using Thrift.Protocol.Entities;

namespace QualeRo
{
    /// <summary>
    /// Built by the caller through the setters and then serialized with WriteAsync; the class has
    /// no ReadAsync of its own.
    /// </summary>
    internal class CentralDownloadReceipt
    {
        private CentralRevision _revision;
        private string _eventId;
        private string _downloadpath;

        /// <summary>
        /// Public field, so a caller may clear a flag, e.g. receipt.__isset.eventId = false, to
        /// drop that field from the next write without touching the stored value.
        /// </summary>
        public Isset __isset;
        public struct Isset
        {
            public bool revision;
            public bool eventId;
            public bool downloadpath;
        }

        public CentralRevision Revision
        {
            get
            {
                return _revision;
            }
            set
            {
                // The flag is raised even for a null value, but WriteAsync still skips the field
                // because it also checks for null.
                __isset.revision = true;
                this._revision = value;
            }
        }

        public string EventId
        {
            get
            {
                return _eventId;
            }
            set
            {
                __isset.eventId = true;
                this._eventId = value;
            }
        }

        public string Downloadpath
        {
            get
            {
                return _downloadpath;
            }
            set
            {
                __isset.downloadpath = true;
                this._downloadpath = value;
            }
        }

        public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
        {
            // Counts this struct against the protocol's nesting limit; the finally block undoes it
            // even when a write throws or the token cancels, so the counter on a reused protocol
            // stays balanced.
            oprot.IncrementRecursionDepth();
            try
            {
                var struc = new TStruct("CentralDownloadReceipt");
                await oprot.WriteStructBeginAsync(struc, cancellationToken);
                if (Revision != null && __isset.revision)
                {
                    await oprot.WriteFieldBeginAsync(new TField("revision", TType.Struct, 1), cancellationToken);
                    // The nested revision writes its own struct begin, fields and stop inside this
                    // field, and it raises the depth once more while it runs.
                    await Revision.WriteAsync(oprot, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (EventId != null && __isset.eventId)
                {
                    await oprot.WriteFieldBeginAsync(new TField("eventId", TType.String, 2), cancellationToken);
                    await oprot.WriteStringAsync(EventId, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Downloadpath != null && __isset.downloadpath)
                {
                    await oprot.WriteFieldBeginAsync(new TField("downloadpath", TType.String, 3), cancellationToken);
                    await oprot.WriteStringAsync(Downloadpath, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                // The stop marker is what ends a reader's field loop, so it must follow the last
                // field even when no field was written.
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
