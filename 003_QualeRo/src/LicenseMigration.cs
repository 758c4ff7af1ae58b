/*
 * The outcome of a licence key surrender: whether it worked, and why not. A Thrift struct of the
 * local service: fields are numbered from 1 in the order written, a setter raises the field's
 * __isset flag, and WriteAsync sends only flagged fields.
 */
using System.Threading;
using System.Threading.Tasks;
using Thrift.Protocol;
using Thrift.Protocol.Entities;

namespace QualeRo
{
    /// <summary>
    /// A new instance has both flags false, so calling WriteAsync alone sends an empty struct. A
    /// failure result must set ReturnCode = false explicitly for that false to reach the wire.
    /// </summary>
    internal class LicenseMigration
    {
        private bool _returnCode;
        private string _errorMessage;

        public Isset __isset;
        public struct Isset
        {
            public bool returnCode;
            public bool errorMessage;
        }

        public bool ReturnCode
        {
            get
            {
                return _returnCode;
            }
            set
            {
                __isset.returnCode = true;
                this._returnCode = value;
            }
        }

        public string ErrorMessage
        {
            get
            {
                return _errorMessage;
            }
            set
            {
                __isset.errorMessage = true;
                this._errorMessage = value;
            }
        }

        /// <summary>
        /// Example: with ReturnCode = false and ErrorMessage = "E", the output is field 1 bool
        /// false, field 2 string "E", then stop. With only ReturnCode = true set, field 2 is left
        /// out.
        /// </summary>
        public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
        {
            // The finally block lowers this count again even if a write fails, keeping the
            // protocol's nesting count balanced.
            oprot.IncrementRecursionDepth();
            try
            {
                var struc = new TStruct("LicenseMigration");
                await oprot.WriteStructBeginAsync(struc, cancellationToken);
                if (__isset.returnCode)
                {
                    await oprot.WriteFieldBeginAsync(new TField("returnCode", TType.Bool, 1), cancellationToken);
                    await oprot.WriteBoolAsync(ReturnCode, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                // ErrorMessage is sent only when it is flagged and non-null; setting it to null
                // raises the flag but sends nothing.
                if (ErrorMessage != null && __isset.errorMessage)
                {
                    await oprot.WriteFieldBeginAsync(new TField("errorMessage", TType.String, 2), cancellationToken);
                    await oprot.WriteStringAsync(ErrorMessage, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                // The stop marker closes the field list for the reader.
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
