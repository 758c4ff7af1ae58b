/*
 * An application that opens or closes a compliance session. A Thrift struct of the local service:
 * fields are numbered from 1 in the order written, a setter raises the field's __isset flag, and
 * WriteAsync sends only flagged fields.
 */
using System.Threading;
using System.Threading.Tasks;
using Thrift.Protocol;
using Thrift.Protocol.Entities;
using Thrift.Protocol.Utilities;

namespace QualeRo
{
    internal class ComplianceApplication : TBase
    {
        private string _applicationName;
        private string _applicationVersion;
        private int _pid;

        public Isset __isset;
        public struct Isset
        {
            public bool applicationName;
            public bool applicationVersion;
            public bool pid;
        }

        public string ApplicationName { get { return _applicationName; } set { __isset.applicationName = true; this._applicationName = value; } }
        public string ApplicationVersion { get { return _applicationVersion; } set { __isset.applicationVersion = true; this._applicationVersion = value; } }
        public int Pid { get { return _pid; } set { __isset.pid = true; this._pid = value; } }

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
                            if (field.Type == TType.String) ApplicationName = await iprot.ReadStringAsync(cancellationToken);
                            else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            break;
                        case 2:
                            if (field.Type == TType.String) ApplicationVersion = await iprot.ReadStringAsync(cancellationToken);
                            else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            break;
                        case 3:
                            if (field.Type == TType.I32) Pid = await iprot.ReadI32Async(cancellationToken);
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
                var struc = new TStruct("ComplianceApplication");
                await oprot.WriteStructBeginAsync(struc, cancellationToken);
                if (ApplicationName != null && __isset.applicationName)
                {
                    await oprot.WriteFieldBeginAsync(new TField("applicationName", TType.String, 1), cancellationToken);
                    await oprot.WriteStringAsync(ApplicationName, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (ApplicationVersion != null && __isset.applicationVersion)
                {
                    await oprot.WriteFieldBeginAsync(new TField("applicationVersion", TType.String, 2), cancellationToken);
                    await oprot.WriteStringAsync(ApplicationVersion, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (__isset.pid)
                {
                    await oprot.WriteFieldBeginAsync(new TField("pid", TType.I32, 3), cancellationToken);
                    await oprot.WriteI32Async(Pid, cancellationToken);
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
