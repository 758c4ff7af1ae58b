/*
 * A Central project on its server. A Thrift struct of the local service: fields are numbered from
 * 1 in the order written, a setter raises the field's __isset flag, and WriteAsync sends only
 * flagged fields.
 */
using System.Threading;
using System.Threading.Tasks;
using Thrift.Protocol;
using Thrift.Protocol.Entities;

namespace QualeRo
{
    /// <summary>
    /// Built by the caller and sent with WriteAsync; it nests a whole CentralServer as field 1
    /// rather than an id for one.
    /// </summary>
    internal class CentralProject
    {
        private CentralServer _server;
        /// <summary>
        /// Uuid, Name, Url and Crs are plain strings with no validation, and each reaches the wire
        /// only after its setter has run.
        /// </summary>
        private string _uuid;
        private string _name;
        private string _url;
        private string _crs;

        /// <summary>
        /// A caller can reset a flag here to leave a field out of the next write while its value
        /// stays in place.
        /// </summary>
        public Isset __isset;
        public struct Isset
        {
            public bool server;
            public bool uuid;
            public bool name;
            public bool url;
            public bool crs;
        }

        public CentralServer Server
        {
            get
            {
                return _server;
            }
            set
            {
                // Flags the field even when given null; WriteAsync then still leaves it out.
                __isset.server = true;
                this._server = value;
            }
        }

        public string Uuid
        {
            get
            {
                return _uuid;
            }
            set
            {
                __isset.uuid = true;
                this._uuid = value;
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

        public string Url
        {
            get
            {
                return _url;
            }
            set
            {
                __isset.url = true;
                this._url = value;
            }
        }

        public string Crs
        {
            get
            {
                return _crs;
            }
            set
            {
                __isset.crs = true;
                this._crs = value;
            }
        }

        public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
        {
            // Pairs with the decrement in finally; the server written inside field 1 raises the
            // depth again, and each feature in its lists raises it once more.
            oprot.IncrementRecursionDepth();
            try
            {
                var struc = new TStruct("CentralProject");
                await oprot.WriteStructBeginAsync(struc, cancellationToken);
                // Field 1 carries the full server struct, including its licence lists, so writing
                // a project also writes everything set on that server.
                if (Server != null && __isset.server)
                {
                    await oprot.WriteFieldBeginAsync(new TField("server", TType.Struct, 1), cancellationToken);
                    // If the nested write throws, the field end and stop marker below are not
                    // written; the finally only restores the depth counter.
                    await Server.WriteAsync(oprot, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Uuid != null && __isset.uuid)
                {
                    await oprot.WriteFieldBeginAsync(new TField("uuid", TType.String, 2), cancellationToken);
                    await oprot.WriteStringAsync(Uuid, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Name != null && __isset.name)
                {
                    await oprot.WriteFieldBeginAsync(new TField("name", TType.String, 3), cancellationToken);
                    await oprot.WriteStringAsync(Name, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Url != null && __isset.url)
                {
                    await oprot.WriteFieldBeginAsync(new TField("url", TType.String, 4), cancellationToken);
                    await oprot.WriteStringAsync(Url, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                // Crs is sent as an opaque string with no format check, and an empty string is
                // still written because only null is excluded.
                if (Crs != null && __isset.crs)
                {
                    await oprot.WriteFieldBeginAsync(new TField("crs", TType.String, 5), cancellationToken);
                    await oprot.WriteStringAsync(Crs, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                // The stop marker must follow the last field even when none was flagged, which
                // yields an empty struct.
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
