/*
 * The geoscience objects a client program asks to download. A Thrift struct of the local service:
 * fields are numbered from 1 in the order written, a setter raises the field's __isset flag, and
 * WriteAsync sends only flagged fields.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Thrift.Protocol;
using Thrift.Protocol.Entities;
using Thrift.Protocol.Utilities;

namespace QualeRo
{
    internal class GeoscienceObjectDownloadMetadata : TBase
    {
        private string _organizationUUID;
        private List<string> _objectUUIDs;
        private string _projectUUID;

        public Isset __isset;
        public struct Isset
        {
            public bool organizationUUID;
            public bool objectUUIDs;
            public bool projectUUID;
        }

        public string OrganizationUUID { get { return _organizationUUID; } set { __isset.organizationUUID = true; this._organizationUUID = value; } }
        public List<string> ObjectUUIDs { get { return _objectUUIDs; } set { __isset.objectUUIDs = true; this._objectUUIDs = value; } }
        public string ProjectUUID { get { return _projectUUID; } set { __isset.projectUUID = true; this._projectUUID = value; } }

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
                            if (field.Type == TType.List)
                            {
                                List<string> _objectUUIDs;
                                {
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
                                ObjectUUIDs = _objectUUIDs;
                            }
                            else
                            {
                                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            }
                            break;
                        case 3:
                            if (field.Type == TType.String) ProjectUUID = await iprot.ReadStringAsync(cancellationToken);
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
                var struc = new TStruct("GeoscienceObjectDownloadMetadata");
                await oprot.WriteStructBeginAsync(struc, cancellationToken);
                if (OrganizationUUID != null && __isset.organizationUUID)
                {
                    await oprot.WriteFieldBeginAsync(new TField("organizationUUID", TType.String, 1), cancellationToken);
                    await oprot.WriteStringAsync(OrganizationUUID, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (ObjectUUIDs != null && __isset.objectUUIDs)
                {
                    await oprot.WriteFieldBeginAsync(new TField("objectUUIDs", TType.List, 2), cancellationToken);
                    await oprot.WriteListBeginAsync(new TList(TType.String, ObjectUUIDs.Count), cancellationToken);
                    foreach (string _iter0 in ObjectUUIDs)
                    {
                        await oprot.WriteStringAsync(_iter0, cancellationToken);
                    }
                    await oprot.WriteListEndAsync(cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (ProjectUUID != null && __isset.projectUUID)
                {
                    await oprot.WriteFieldBeginAsync(new TField("projectUUID", TType.String, 3), cancellationToken);
                    await oprot.WriteStringAsync(ProjectUUID, cancellationToken);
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
