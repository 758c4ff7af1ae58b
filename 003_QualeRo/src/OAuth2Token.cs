/*
 * The signed-in user's tokens handed to a client program; Expiry is in DateTime ticks. A Thrift
 * struct of the local service: fields are numbered from 1 in the order written, a setter raises
 * the field's __isset flag, and WriteAsync sends only flagged fields.
 */
using System.Threading;
using System.Threading.Tasks;
using Thrift.Protocol;
using Thrift.Protocol.Entities;

namespace QualeRo
{
    /// <summary>
    /// The class has only a write path, and setting a property is the usual way to make its field
    /// go out; the other way is changing __isset directly.
    /// </summary>
    internal class OAuth2Token
    {
        private string _accessToken;
        private string _idToken;
        private long _expiry;
        private string _clientId;

        /// <summary>
        /// A public field of struct type, so a flag can be changed in place: for example,
        /// token.__isset.idToken = false keeps IdToken from being written while its value stays.
        /// </summary>
        public Isset __isset;
        public struct Isset
        {
            public bool accessToken;
            public bool idToken;
            public bool expiry;
            public bool clientId;
        }

        public string AccessToken
        {
            get
            {
                return _accessToken;
            }
            set
            {
                // Setting null still raises the flag, but WriteAsync skips the field anyway
                // because it also tests for null.
                __isset.accessToken = true;
                this._accessToken = value;
            }
        }

        public string IdToken
        {
            get
            {
                return _idToken;
            }
            set
            {
                __isset.idToken = true;
                this._idToken = value;
            }
        }

        public long Expiry
        {
            get
            {
                return _expiry;
            }
            set
            {
                // Expiry is a value type, so once its flag is up it is written even if it holds 0.
                __isset.expiry = true;
                this._expiry = value;
            }
        }

        public string ClientId
        {
            get
            {
                return _clientId;
            }
            set
            {
                __isset.clientId = true;
                this._clientId = value;
            }
        }

        public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
        {
            // Paired with the decrement in finally, so the protocol's depth count stays balanced
            // even when a write throws or is cancelled.
            oprot.IncrementRecursionDepth();
            try
            {
                var struc = new TStruct("OAuth2Token");
                await oprot.WriteStructBeginAsync(struc, cancellationToken);
                // Example: with AccessToken = "a" and Expiry = 5 set and the rest untouched, the
                // output is field 1 as the string "a", field 3 as the i64 5, then the stop marker.
                if (AccessToken != null && __isset.accessToken)
                {
                    await oprot.WriteFieldBeginAsync(new TField("accessToken", TType.String, 1), cancellationToken);
                    await oprot.WriteStringAsync(AccessToken, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (IdToken != null && __isset.idToken)
                {
                    await oprot.WriteFieldBeginAsync(new TField("idToken", TType.String, 2), cancellationToken);
                    await oprot.WriteStringAsync(IdToken, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                // No null test here: an i64 cannot be null, so the flag alone decides.
                if (__isset.expiry)
                {
                    await oprot.WriteFieldBeginAsync(new TField("expiry", TType.I64, 3), cancellationToken);
                    await oprot.WriteI64Async(Expiry, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (ClientId != null && __isset.clientId)
                {
                    await oprot.WriteFieldBeginAsync(new TField("clientId", TType.String, 4), cancellationToken);
                    await oprot.WriteStringAsync(ClientId, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                // The stop marker ends the field list and is written even when no field was, which
                // gives an empty struct.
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
