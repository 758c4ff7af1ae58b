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

namespace QualeRo
{
    /// <summary>
    /// Each of the two fields reaches the wire only when its flag is raised and its value is
    /// non-null, so a fresh instance with nothing set writes just the field stop and an empty
    /// struct.
    /// </summary>
    internal class CentralServers
    {
        private List<CentralServer> _servers;
        private string _error;

        /// <summary>
        /// The flags sit in a public field, so code elsewhere can read them or clear one; a cleared
        /// flag keeps that field out of WriteAsync even while its value is set.
        /// </summary>
        public Isset __isset;
        public struct Isset
        {
            public bool servers;
            public bool error;
        }

        public List<CentralServer> Servers
        {
            get
            {
                return _servers;
            }
            set
            {
                // The flag goes up even when value is null; WriteAsync then still leaves the list
                // out, because it also checks for null.
                __isset.servers = true;
                this._servers = value;
            }
        }

        public string Error
        {
            get
            {
                return _error;
            }
            set
            {
                __isset.error = true;
                this._error = value;
            }
        }

        public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
        {
            // The depth count goes up here and comes back down in the finally block, so it is
            // restored even when a write throws or the token cancels mid-struct. Each
            // CentralServer written below raises and lowers it again for its own level.
            oprot.IncrementRecursionDepth();
            try
            {
                var struc = new TStruct("CentralServers");
                await oprot.WriteStructBeginAsync(struc, cancellationToken);
                if (Servers != null && __isset.servers)
                {
                    await oprot.WriteFieldBeginAsync(new TField("servers", TType.List, 1), cancellationToken);
                    // The list header carries the element type and a count taken before the loop.
                    // If the list changed during the awaited writes, the count would no longer
                    // match the number of elements that follow.
                    await oprot.WriteListBeginAsync(new TList(TType.Struct, Servers.Count), cancellationToken);
                    foreach (CentralServer _iter0 in Servers)
                    {
                        // Each entry writes itself as a complete nested struct, in list order.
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
                // The stop marker closes the field sequence and is written even when no field was
                // sent.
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
