/*
 * The organisations that have the geoscience object service. A Thrift struct of the local service:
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
    internal class GeoscienceObjectGetServiceResult : TBase
    {
        private List<GeoscienceObjectOrganizationInfo> _organizations;

        public Isset __isset;
        public struct Isset
        {
            public bool organizations;
        }

        public List<GeoscienceObjectOrganizationInfo> Organizations { get { return _organizations; } set { __isset.organizations = true; this._organizations = value; } }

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
                            if (field.Type == TType.List)
                            {
                                List<GeoscienceObjectOrganizationInfo> _organizations;
                                {
                                    var _list0 = await iprot.ReadListBeginAsync(cancellationToken);
                                    _organizations = new List<GeoscienceObjectOrganizationInfo>(_list0.Count);
                                    for (int _i0 = 0; _i0 < _list0.Count; ++_i0)
                                    {
                                        GeoscienceObjectOrganizationInfo _elem0;
                                        _elem0 = new GeoscienceObjectOrganizationInfo();
                                        await _elem0.ReadAsync(iprot, cancellationToken);
                                        _organizations.Add(_elem0);
                                    }
                                    await iprot.ReadListEndAsync(cancellationToken);
                                }
                                Organizations = _organizations;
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
                var struc = new TStruct("GeoscienceObjectGetServiceResult");
                await oprot.WriteStructBeginAsync(struc, cancellationToken);
                if (Organizations != null && __isset.organizations)
                {
                    await oprot.WriteFieldBeginAsync(new TField("organizations", TType.List, 1), cancellationToken);
                    await oprot.WriteListBeginAsync(new TList(TType.Struct, Organizations.Count), cancellationToken);
                    foreach (GeoscienceObjectOrganizationInfo _iter0 in Organizations)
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
