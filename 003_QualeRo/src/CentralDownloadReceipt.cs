/*
 * The revision a Central download fetched, its event id and the folder it goes to. A Thrift struct
 * of the local service: fields are numbered from 1 in the order written, a setter raises the
 * field's __isset flag, and WriteAsync sends only flagged fields.
 */
using System.Threading;
using System.Threading.Tasks;
using Thrift.Protocol;
using Thrift.Protocol.Entities;
using Thrift.Protocol.Utilities;

namespace QualeRo
{
    internal class CentralDownloadReceipt : TBase
    {
        private CentralRevision _revision;
        private string _eventId;
        private string _downloadpath;

        public Isset __isset;
        public struct Isset
        {
            public bool revision;
            public bool eventId;
            public bool downloadpath;
        }

        public CentralRevision Revision { get { return _revision; } set { __isset.revision = true; this._revision = value; } }
        public string EventId { get { return _eventId; } set { __isset.eventId = true; this._eventId = value; } }
        public string Downloadpath { get { return _downloadpath; } set { __isset.downloadpath = true; this._downloadpath = value; } }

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
                            if (field.Type == TType.Struct)
                            {
                                CentralRevision _revision;
                                _revision = new CentralRevision();
                                await _revision.ReadAsync(iprot, cancellationToken);
                                Revision = _revision;
                            }
                            else
                            {
                                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            }
                            break;
                        case 2:
                            if (field.Type == TType.String) EventId = await iprot.ReadStringAsync(cancellationToken);
                            else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            break;
                        case 3:
                            if (field.Type == TType.String) Downloadpath = await iprot.ReadStringAsync(cancellationToken);
                            else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            break;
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
                iprot.DecrementRecursionDepth();
            }
        }

        public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
        {
            oprot.IncrementRecursionDepth();
            try
            {
                var struc = new TStruct("CentralDownloadReceipt");
                await oprot.WriteStructBeginAsync(struc, cancellationToken);
                if (Revision != null && __isset.revision)
                {
                    await oprot.WriteFieldBeginAsync(new TField("revision", TType.Struct, 1), cancellationToken);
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
