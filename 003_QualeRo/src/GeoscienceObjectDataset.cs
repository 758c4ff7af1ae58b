/*
 * One geoscience object file to upload. A Thrift struct of the local service: fields are numbered
 * from 1 in the order written, a setter raises the field's __isset flag, and WriteAsync sends only
 * flagged fields.
 */
using System.Threading;
using System.Threading.Tasks;
using Thrift.Protocol;
using Thrift.Protocol.Entities;
using Thrift.Protocol.Utilities;

namespace QualeRo
{
    internal class GeoscienceObjectDataset : TBase
    {
        private string _filename;
        private string _objectType;
        private string _objectUUID;

        public Isset __isset;
        public struct Isset
        {
            public bool filename;
            public bool objectType;
            public bool objectUUID;
        }

        public string Filename { get { return _filename; } set { __isset.filename = true; this._filename = value; } }
        public string ObjectType { get { return _objectType; } set { __isset.objectType = true; this._objectType = value; } }
        public string ObjectUUID { get { return _objectUUID; } set { __isset.objectUUID = true; this._objectUUID = value; } }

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
                            if (field.Type == TType.String) Filename = await iprot.ReadStringAsync(cancellationToken);
                            else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            break;
                        case 2:
                            if (field.Type == TType.String) ObjectType = await iprot.ReadStringAsync(cancellationToken);
                            else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            break;
                        case 3:
                            if (field.Type == TType.String) ObjectUUID = await iprot.ReadStringAsync(cancellationToken);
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
                var struc = new TStruct("GeoscienceObjectDataset");
                await oprot.WriteStructBeginAsync(struc, cancellationToken);
                if (Filename != null && __isset.filename)
                {
                    await oprot.WriteFieldBeginAsync(new TField("filename", TType.String, 1), cancellationToken);
                    await oprot.WriteStringAsync(Filename, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (ObjectType != null && __isset.objectType)
                {
                    await oprot.WriteFieldBeginAsync(new TField("objectType", TType.String, 2), cancellationToken);
                    await oprot.WriteStringAsync(ObjectType, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (ObjectUUID != null && __isset.objectUUID)
                {
                    await oprot.WriteFieldBeginAsync(new TField("objectUUID", TType.String, 3), cancellationToken);
                    await oprot.WriteStringAsync(ObjectUUID, cancellationToken);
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
