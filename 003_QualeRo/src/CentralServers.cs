/*
 * The Central servers of the signed-in user, or the error the identity service gave. A Thrift
 * struct of the local service: fields are numbered from 1 in the order written, a setter raises
 * the field's __isset flag, and WriteAsync sends only flagged fields.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Thrift.Protocol;
using Thrift.Protocol.Entities;
using Thrift.Protocol.Utilities;

namespace QualeRo
{
    internal class CentralServers : TBase
    {
        private List<CentralServer> _servers;
        private string _error;

        public Isset __isset;
        public struct Isset
        {
            public bool servers;
            public bool error;
        }

        public List<CentralServer> Servers { get { return _servers; } set { __isset.servers = true; this._servers = value; } }
        public string Error { get { return _error; } set { __isset.error = true; this._error = value; } }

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
                                List<CentralServer> _servers;
                                {
                                    var _list0 = await iprot.ReadListBeginAsync(cancellationToken);
                                    _servers = new List<CentralServer>(_list0.Count);
                                    for (int _i0 = 0; _i0 < _list0.Count; ++_i0)
                                    {
                                        CentralServer _elem0;
                                        _elem0 = new CentralServer();
                                        await _elem0.ReadAsync(iprot, cancellationToken);
                                        _servers.Add(_elem0);
                                    }
                                    await iprot.ReadListEndAsync(cancellationToken);
                                }
                                Servers = _servers;
                            }
                            else
                            {
                                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            }
                            break;
                        case 2:
                            if (field.Type == TType.String) Error = await iprot.ReadStringAsync(cancellationToken);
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
                var struc = new TStruct("CentralServers");
                await oprot.WriteStructBeginAsync(struc, cancellationToken);
                if (Servers != null && __isset.servers)
                {
                    await oprot.WriteFieldBeginAsync(new TField("servers", TType.List, 1), cancellationToken);
                    await oprot.WriteListBeginAsync(new TList(TType.Struct, Servers.Count), cancellationToken);
                    foreach (CentralServer _iter0 in Servers)
                    {
                        await _iter0.WriteAsync(oprot, cancellationToken);
                    }
                    await oprot.WriteListEndAsync(cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Error != null && __isset.error)
                {
                    await oprot.WriteFieldBeginAsync(new TField("error", TType.String, 2), cancellationToken);
                    await oprot.WriteStringAsync(Error, cancellationToken);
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
