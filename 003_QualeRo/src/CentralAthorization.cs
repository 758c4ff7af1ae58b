/*
 * How a client program reaches one Central instance: its url, base path, portal and token, or the
 * error that stopped it. A Thrift struct of the local service: fields are numbered from 1 in the
 * order written, a setter raises the field's __isset flag, and WriteAsync sends only flagged
 * fields.
 */
using System.Threading;
using System.Threading.Tasks;
using Thrift.Protocol;
using Thrift.Protocol.Entities;

namespace QualeRo
{
    /// <summary>
    /// Nothing here makes the connection fields and the error fields exclusive. A caller may set
    /// any mix of them, and each field that is set and present gets written.
    /// </summary>
    internal class CentralAthorization
    {
        /// <summary>
        /// Inside the class, assigning these backing fields directly skips the __isset flags, so
        /// WriteAsync would leave the value out.
        /// </summary>
        private string _url;
        private string _base_path;
        private string _portal;
        private string _token;
        private string _client_error;
        private bool _terms_error;

        /// <summary>
        /// Public and mutable. Clearing a flag here hides its field from WriteAsync without
        /// touching the value, and raising a flag for a null string still sends nothing.
        /// </summary>
        public Isset __isset;
        /// <summary>
        /// A struct, so a new instance starts with every flag false. A fresh object writes only the
        /// struct markers and the stop marker.
        /// </summary>
        public struct Isset
        {
            public bool url;
            public bool base_path;
            public bool portal;
            public bool token;
            public bool client_error;
            public bool terms_error;
        }

        public string Url
        {
            get
            {
                return _url;
            }
            // Assigning null still raises the flag, but WriteAsync also tests for null, so a null
            // url is left out rather than written as an empty string.
            set
            {
                __isset.url = true;
                this._url = value;
            }
        }

        public string Base_path
        {
            get
            {
                return _base_path;
            }
            set
            {
                __isset.base_path = true;
                this._base_path = value;
            }
        }

        public string Portal
        {
            get
            {
                return _portal;
            }
            set
            {
                __isset.portal = true;
                this._portal = value;
            }
        }

        public string Token
        {
            get
            {
                return _token;
            }
            set
            {
                __isset.token = true;
                this._token = value;
            }
        }

        public string Client_error
        {
            get
            {
                return _client_error;
            }
            set
            {
                __isset.client_error = true;
                this._client_error = value;
            }
        }

        public bool Terms_error
        {
            get
            {
                return _terms_error;
            }
            set
            {
                __isset.terms_error = true;
                this._terms_error = value;
            }
        }

        /// <summary>
        /// Writes struct begin, then each present field as begin, value and end under its fixed id
        /// and type, then the stop marker and struct end. The ids 1 to 6 and their types must match
        /// the reader's definition of this struct.
        /// </summary>
        public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
        {
            // Sits before try, so if this call throws, no decrement follows. Once it succeeds, the
            // finally lowers the depth again even when a write throws or is cancelled.
            oprot.IncrementRecursionDepth();
            try
            {
                var struc = new TStruct("CentralAthorization");
                await oprot.WriteStructBeginAsync(struc, cancellationToken);
                // Example: setting Url to "x" and then to null leaves the flag true, but this null
                // test still skips field 1.
                if (Url != null && __isset.url)
                {
                    await oprot.WriteFieldBeginAsync(new TField("url", TType.String, 1), cancellationToken);
                    await oprot.WriteStringAsync(Url, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Base_path != null && __isset.base_path)
                {
                    await oprot.WriteFieldBeginAsync(new TField("base_path", TType.String, 2), cancellationToken);
                    await oprot.WriteStringAsync(Base_path, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Portal != null && __isset.portal)
                {
                    await oprot.WriteFieldBeginAsync(new TField("portal", TType.String, 3), cancellationToken);
                    await oprot.WriteStringAsync(Portal, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Token != null && __isset.token)
                {
                    await oprot.WriteFieldBeginAsync(new TField("token", TType.String, 4), cancellationToken);
                    await oprot.WriteStringAsync(Token, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Client_error != null && __isset.client_error)
                {
                    await oprot.WriteFieldBeginAsync(new TField("client_error", TType.String, 5), cancellationToken);
                    await oprot.WriteStringAsync(Client_error, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                // A bool has no null case, so the flag alone decides. Terms_error that was never
                // assigned is omitted, while one assigned false goes out as field 6 with value
                // false.
                if (__isset.terms_error)
                {
                    await oprot.WriteFieldBeginAsync(new TField("terms_error", TType.Bool, 6), cancellationToken);
                    await oprot.WriteBoolAsync(Terms_error, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                // The stop marker ends the field list. A reader relies on it to know that this
                // struct's fields are finished.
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
