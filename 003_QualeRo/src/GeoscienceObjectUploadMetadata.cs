/*
 * What a client program sends with geoscience objects to upload. A Thrift struct of the local
 * service: fields are numbered from 1 in the order written, a setter raises the field's __isset
 * flag, and WriteAsync sends only flagged fields.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Thrift.Protocol;
using Thrift.Protocol.Entities;
using Thrift.Protocol.Utilities;

namespace QualeRo
{
    internal class GeoscienceObjectUploadMetadata : TBase
    {
        private string _organizationUUID;
        private string _applicationKey;
        private string _applicationVersion;
        private List<GeoscienceObjectDataset> _files;

        public Isset __isset;
        public struct Isset
        {
            public bool organizationUUID;
            public bool applicationKey;
            public bool applicationVersion;
            public bool files;
        }

        public string OrganizationUUID { get { return _organizationUUID; } set { __isset.organizationUUID = true; this._organizationUUID = value; } }
        public string ApplicationKey { get { return _applicationKey; } set { __isset.applicationKey = true; this._applicationKey = value; } }
        public string ApplicationVersion { get { return _applicationVersion; } set { __isset.applicationVersion = true; this._applicationVersion = value; } }
        public List<GeoscienceObjectDataset> Files { get { return _files; } set { __isset.files = true; this._files = value; } }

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
                            if (field.Type == TType.String) OrganizationUUID = await iprot.ReadStringAsync(cancellationToken);
                            else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            break;
                        case 2:
                            if (field.Type == TType.String) ApplicationKey = await iprot.ReadStringAsync(cancellationToken);
                            else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            break;
                        case 3:
                            if (field.Type == TType.String) ApplicationVersion = await iprot.ReadStringAsync(cancellationToken);
                            else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            break;
                        case 4:
                            if (field.Type == TType.List)
                            {
                                List<GeoscienceObjectDataset> _files;
                                {
                                    var _list0 = await iprot.ReadListBeginAsync(cancellationToken);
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
                var struc = new TStruct("GeoscienceObjectUploadMetadata");
                await oprot.WriteStructBeginAsync(struc, cancellationToken);
                if (OrganizationUUID != null && __isset.organizationUUID)
                {
                    await oprot.WriteFieldBeginAsync(new TField("organizationUUID", TType.String, 1), cancellationToken);
                    await oprot.WriteStringAsync(OrganizationUUID, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (ApplicationKey != null && __isset.applicationKey)
                {
                    await oprot.WriteFieldBeginAsync(new TField("applicationKey", TType.String, 2), cancellationToken);
                    await oprot.WriteStringAsync(ApplicationKey, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (ApplicationVersion != null && __isset.applicationVersion)
                {
                    await oprot.WriteFieldBeginAsync(new TField("applicationVersion", TType.String, 3), cancellationToken);
                    await oprot.WriteStringAsync(ApplicationVersion, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Files != null && __isset.files)
                {
                    await oprot.WriteFieldBeginAsync(new TField("files", TType.List, 4), cancellationToken);
                    await oprot.WriteListBeginAsync(new TList(TType.Struct, Files.Count), cancellationToken);
                    foreach (GeoscienceObjectDataset _iter0 in Files)
                    {
                        await _iter0.WriteAsync(oprot, cancellationToken);
                    }
                    await oprot.WriteListEndAsync(cancellationToken);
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
