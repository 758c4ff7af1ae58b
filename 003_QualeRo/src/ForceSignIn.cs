/*
 * The answer to a forced sign-in that may surrender licence keys: whether the user is signed in,
 * and why not. A Thrift struct of the local service: fields are numbered from 1 in the order
 * written, a setter raises the field's __isset flag, and WriteAsync sends only flagged fields.
 */
using System.Threading;
using System.Threading.Tasks;
using Thrift.Protocol;
using Thrift.Protocol.Entities;
using Thrift.Protocol.Utilities;

namespace QualeRo
{
    internal class ForceSignIn : TBase
    {
        private bool _returnCode;
        private string _errorMessage;

        public Isset __isset;
        public struct Isset
        {
            public bool returnCode;
            public bool errorMessage;
        }

        public bool ReturnCode { get { return _returnCode; } set { __isset.returnCode = true; this._returnCode = value; } }
        public string ErrorMessage { get { return _errorMessage; } set { __isset.errorMessage = true; this._errorMessage = value; } }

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
                            if (field.Type == TType.Bool) ReturnCode = await iprot.ReadBoolAsync(cancellationToken);
                            else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            break;
                        case 2:
                            if (field.Type == TType.String) ErrorMessage = await iprot.ReadStringAsync(cancellationToken);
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
                var struc = new TStruct("ForceSignIn");
                await oprot.WriteStructBeginAsync(struc, cancellationToken);
                if (__isset.returnCode)
                {
                    await oprot.WriteFieldBeginAsync(new TField("returnCode", TType.Bool, 1), cancellationToken);
                    await oprot.WriteBoolAsync(ReturnCode, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (ErrorMessage != null && __isset.errorMessage)
                {
                    await oprot.WriteFieldBeginAsync(new TField("errorMessage", TType.String, 2), cancellationToken);
                    await oprot.WriteStringAsync(ErrorMessage, cancellationToken);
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
