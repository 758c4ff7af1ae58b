/*
 * A user who created or updated a workspace or object. A Thrift struct of the local service:
 * fields are numbered from 1 in the order written, a setter raises the field's __isset flag, and
 * WriteAsync sends only flagged fields.
 */
using System.Threading;
using System.Threading.Tasks;
using Thrift.Protocol;
using Thrift.Protocol.Entities;

namespace QualeRo
{
    /// <summary>
    /// All three fields are strings, so each one is written only when it is flagged and non-null. A
    /// default instance writes just the struct begin, the field stop and the struct end.
    /// </summary>
    internal class EvoUser
    {
        private string _id;
        private string _name;
        private string _email;

        /// <summary>
        /// A public flag field. Clearing a flag by hand drops that field from the next WriteAsync
        /// without touching the stored value.
        /// </summary>
        public Isset __isset;
        public struct Isset
        {
            public bool id;
            public bool name;
            public bool email;
        }

        public string Id
        {
            get
            {
                return _id;
            }
            set
            {
                // The flag goes up even for a null value, yet WriteAsync still leaves a null Id
                // out.
                __isset.id = true;
                this._id = value;
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                __isset.name = true;
                this._name = value;
            }
        }

        public string Email
        {
            get
            {
                return _email;
            }
            set
            {
                __isset.email = true;
                this._email = value;
            }
        }

        public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
        {
            // Raised here and lowered in finally, so the depth count is restored when a write
            // throws or the token cancels.
            oprot.IncrementRecursionDepth();
            try
            {
                var struc = new TStruct("EvoUser");
                await oprot.WriteStructBeginAsync(struc, cancellationToken);
                // Both conditions are required: an unset Id is left out even if a value is
                // present, and a flagged null is left out as well.
                if (Id != null && __isset.id)
                {
                    await oprot.WriteFieldBeginAsync(new TField("id", TType.String, 1), cancellationToken);
                    await oprot.WriteStringAsync(Id, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Name != null && __isset.name)
                {
                    await oprot.WriteFieldBeginAsync(new TField("name", TType.String, 2), cancellationToken);
                    await oprot.WriteStringAsync(Name, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Email != null && __isset.email)
                {
                    await oprot.WriteFieldBeginAsync(new TField("email", TType.String, 3), cancellationToken);
                    await oprot.WriteStringAsync(Email, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                // The field stop is written even when no field went out before it.
                await oprot.WriteFieldStopAsync(cancellationToken);
                await oprot.WriteStructEndAsync(cancellationToken);
            }
            finally
            {
                // Undoes the increment at the start, whether the write finished or failed.
                oprot.DecrementRecursionDepth();
            }
        }
    }
}
