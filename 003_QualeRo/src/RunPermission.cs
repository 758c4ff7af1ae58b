/*
 * Whether an external application may run, and why not. A Thrift struct of the local service:
 * fields are numbered from 1 in the order written, a setter raises the field's __isset flag, and
 * WriteAsync sends only flagged fields.
 */
using System.Threading;
using System.Threading.Tasks;
using Thrift.Protocol;
using Thrift.Protocol.Entities;

namespace QualeRo
{
    internal class RunPermission
    {
        /// <summary>
        /// The backing field defaults to false, but that default is not sent unless the property
        /// was set.
        /// </summary>
        private bool _isAllowed;
        private string _refusalReason;

        public Isset __isset;
        public struct Isset
        {
            public bool isAllowed;
            public bool refusalReason;
        }

        public bool IsAllowed
        {
            get
            {
                return _isAllowed;
            }
            set
            {
                __isset.isAllowed = true;
                this._isAllowed = value;
            }
        }

        public string RefusalReason
        {
            get
            {
                return _refusalReason;
            }
            set
            {
                __isset.refusalReason = true;
                this._refusalReason = value;
            }
        }

        public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
        {
            // Balanced by the decrement in finally, so the depth count is restored even if a write
            // fails.
            oprot.IncrementRecursionDepth();
            try
            {
                var struc = new TStruct("RunPermission");
                await oprot.WriteStructBeginAsync(struc, cancellationToken);
                // The flag alone decides for the bool: setting IsAllowed to false still writes
                // field 1 with false, while never setting it leaves the field out.
                if (__isset.isAllowed)
                {
                    await oprot.WriteFieldBeginAsync(new TField("isAllowed", TType.Bool, 1), cancellationToken);
                    await oprot.WriteBoolAsync(IsAllowed, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                // A refusal reason is written only when it is both set and not null, so a result
                // built with only IsAllowed set carries field 1 alone.
                if (RefusalReason != null && __isset.refusalReason)
                {
                    await oprot.WriteFieldBeginAsync(new TField("refusalReason", TType.String, 2), cancellationToken);
                    await oprot.WriteStringAsync(RefusalReason, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                // Closes the field list, and it is written even when neither field was.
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
