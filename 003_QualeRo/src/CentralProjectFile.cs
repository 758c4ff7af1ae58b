/*
 * One file of a project to publish; a generic object names its data files by key. A Thrift struct
 * of the local service: fields are numbered from 1 in the order written, a setter raises the
 * field's __isset flag, and WriteAsync sends only flagged fields.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Thrift.Protocol;
using Thrift.Protocol.Entities;
using Thrift.Protocol.Utilities;

namespace QualeRo
{
    internal class CentralProjectFile : TBase
    {
        private string _filename;
        private bool _genericObject;
        private Dictionary<string, string> _dataFiles;

        public Isset __isset;
        public struct Isset
        {
            public bool filename;
            public bool genericObject;
            public bool dataFiles;
        }

        public string Filename { get { return _filename; } set { __isset.filename = true; this._filename = value; } }
        public bool GenericObject { get { return _genericObject; } set { __isset.genericObject = true; this._genericObject = value; } }
        public Dictionary<string, string> DataFiles { get { return _dataFiles; } set { __isset.dataFiles = true; this._dataFiles = value; } }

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
                            if (field.Type == TType.Bool) GenericObject = await iprot.ReadBoolAsync(cancellationToken);
                            else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            break;
                        case 3:
                            if (field.Type == TType.Map)
                            {
                                Dictionary<string, string> _dataFiles;
                                {
                                    var _map0 = await iprot.ReadMapBeginAsync(cancellationToken);
                                    _dataFiles = new Dictionary<string, string>(_map0.Count);
                                    for (int _i0 = 0; _i0 < _map0.Count; ++_i0)
                                    {
                                        string _key0;
                                        string _val0;
                                        _key0 = await iprot.ReadStringAsync(cancellationToken);
                                        _val0 = await iprot.ReadStringAsync(cancellationToken);
                                        _dataFiles[_key0] = _val0;
                                    }
                                    await iprot.ReadMapEndAsync(cancellationToken);
                                }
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
                var struc = new TStruct("CentralProjectFile");
                await oprot.WriteStructBeginAsync(struc, cancellationToken);
                if (Filename != null && __isset.filename)
                {
                    await oprot.WriteFieldBeginAsync(new TField("filename", TType.String, 1), cancellationToken);
                    await oprot.WriteStringAsync(Filename, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (__isset.genericObject)
                {
                    await oprot.WriteFieldBeginAsync(new TField("genericObject", TType.Bool, 2), cancellationToken);
                    await oprot.WriteBoolAsync(GenericObject, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (DataFiles != null && __isset.dataFiles)
                {
                    await oprot.WriteFieldBeginAsync(new TField("dataFiles", TType.Map, 3), cancellationToken);
                    await oprot.WriteMapBeginAsync(new TMap(TType.String, TType.String, DataFiles.Count), cancellationToken);
                    foreach (var _iter0 in DataFiles)
                    {
                        await oprot.WriteStringAsync(_iter0.Key, cancellationToken);
                        await oprot.WriteStringAsync(_iter0.Value, cancellationToken);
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
