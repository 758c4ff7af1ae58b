/*
 * Where and how a client program reaches MX Deposit for the user. A Thrift struct of the local
 * service: fields are numbered from 1 in the order written, a setter raises the field's __isset
 * flag, and WriteAsync sends only flagged fields.
 */
using System.Threading;
using System.Threading.Tasks;
using Thrift.Protocol;
using Thrift.Protocol.Entities;

namespace QualeRo
{
    /// <summary>
    /// Carries the connection settings and a right flag for one user as private fields and
    /// serializes them with a Thrift protocol. Values enter only through the property setters,
    /// which also mark them in the public __isset struct. WriteAsync walks the six fields in id
    /// order between the struct's begin and its stop and end markers, so the output depends on both
    /// the stored values and the flags. Code that resets a flag in __isset leaves the stored value
    /// readable through the getter but drops that field from later writes.
    /// </summary>
    internal class MXDepositInfo
    {
        private string _baseUrl;
        private string _apiVersionPrefix;
        private string _userKey;
        private string _apiKey;
        private string _databaseID;
        /// <summary>
        /// Defaults to false. A false value reaches the output only after the property has been
        /// assigned, because WriteAsync checks the flag and not the value.
        /// </summary>
        private bool _hasMXDepositRight;

        /// <summary>
        /// This is a public mutable struct, so callers can raise or clear flags directly. For
        /// example, clearing __isset.apiKey after setting ApiKey keeps the key in memory but leaves
        /// field 4 out of the next write.
        /// </summary>
        public Isset __isset;
        public struct Isset
        {
            public bool baseUrl;
            public bool apiVersionPrefix;
            public bool userKey;
            public bool apiKey;
            public bool databaseID;
            public bool hasMXDepositRight;
        }

        public string BaseUrl
        {
            get
            {
                return _baseUrl;
            }
            set
            {
                __isset.baseUrl = true;
                this._baseUrl = value;
            }
        }

        public string ApiVersionPrefix
        {
            get
            {
                return _apiVersionPrefix;
            }
            set
            {
                __isset.apiVersionPrefix = true;
                this._apiVersionPrefix = value;
            }
        }

        public string UserKey
        {
            get
            {
                return _userKey;
            }
            set
            {
                __isset.userKey = true;
                this._userKey = value;
            }
        }

        public string ApiKey
        {
            get
            {
                return _apiKey;
            }
            set
            {
                __isset.apiKey = true;
                this._apiKey = value;
            }
        }

        public string DatabaseID
        {
            get
            {
                return _databaseID;
            }
            set
            {
                __isset.databaseID = true;
                this._databaseID = value;
            }
        }

        public bool HasMXDepositRight
        {
            get
            {
                return _hasMXDepositRight;
            }
            set
            {
                __isset.hasMXDepositRight = true;
                this._hasMXDepositRight = value;
            }
        }

        public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
        {
            // The protocol counts nesting depth across nested struct writes. The finally block
            // below undoes this increment on every exit path.
            oprot.IncrementRecursionDepth();
            try
            {
                var struc = new TStruct("MXDepositInfo");
                await oprot.WriteStructBeginAsync(struc, cancellationToken);
                // Both checks are needed. Assigning null to BaseUrl raises the flag, yet the null
                // test still skips field 1, so no null string is handed to the protocol.
                if (BaseUrl != null && __isset.baseUrl)
                {
                    // The numeric ids 1 to 6 are what identify fields on the wire, so changing one
                    // breaks agreement with whatever reads this struct.
                    await oprot.WriteFieldBeginAsync(new TField("baseUrl", TType.String, 1), cancellationToken);
                    await oprot.WriteStringAsync(BaseUrl, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (ApiVersionPrefix != null && __isset.apiVersionPrefix)
                {
                    await oprot.WriteFieldBeginAsync(new TField("apiVersionPrefix", TType.String, 2), cancellationToken);
                    await oprot.WriteStringAsync(ApiVersionPrefix, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (UserKey != null && __isset.userKey)
                {
                    await oprot.WriteFieldBeginAsync(new TField("userKey", TType.String, 3), cancellationToken);
                    await oprot.WriteStringAsync(UserKey, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (ApiKey != null && __isset.apiKey)
                {
                    await oprot.WriteFieldBeginAsync(new TField("apiKey", TType.String, 4), cancellationToken);
                    await oprot.WriteStringAsync(ApiKey, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (DatabaseID != null && __isset.databaseID)
                {
                    await oprot.WriteFieldBeginAsync(new TField("databaseID", TType.String, 5), cancellationToken);
                    await oprot.WriteStringAsync(DatabaseID, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                // A bool cannot be null, so only the flag decides. After HasMXDepositRight =
                // false, field 6 is still written with the value false.
                if (__isset.hasMXDepositRight)
                {
                    await oprot.WriteFieldBeginAsync(new TField("hasMXDepositRight", TType.Bool, 6), cancellationToken);
                    await oprot.WriteBoolAsync(HasMXDepositRight, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                // The stop marker is written even when no field qualified. A fresh instance
                // therefore serializes as struct begin, field stop, and struct end only.
                await oprot.WriteFieldStopAsync(cancellationToken);
                await oprot.WriteStructEndAsync(cancellationToken);
            }
            finally
            {
                // Without this decrement, an exception or a cancellation partway through the write
                // would leave the protocol's depth count raised for every later write on it.
                oprot.DecrementRecursionDepth();
            }
        }
    }
}
