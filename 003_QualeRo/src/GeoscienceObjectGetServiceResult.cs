/*
 * The organisations that have the geoscience object service. A Thrift struct of the local service:
 * fields are numbered from 1 in the order written, a setter raises the field's __isset flag, and
 * WriteAsync sends only flagged fields.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Thrift.Protocol;
using Thrift.Protocol.Entities;

namespace QualeRo
{
    /// <summary>
    /// A single list of organisation entries, written as field 1 by WriteAsync; this class has no
    /// method that reads it back.
    /// </summary>
    internal class GeoscienceObjectGetServiceResult
    {
        private List<GeoscienceObjectOrganizationInfo> _organizations;

        public Isset __isset;
        public struct Isset
        {
            public bool organizations;
        }

        /// <summary>
        /// The setter stores the caller's list, so later changes to it are what WriteAsync sends.
        /// </summary>
        public List<GeoscienceObjectOrganizationInfo> Organizations
        {
            get
            {
                return _organizations;
            }
            set
            {
                __isset.organizations = true;
                this._organizations = value;
            }
        }

        public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
        {
            oprot.IncrementRecursionDepth();
            try
            {
                var struc = new TStruct("GeoscienceObjectGetServiceResult");
                await oprot.WriteStructBeginAsync(struc, cancellationToken);
                // Sent only when non-null and flagged; an empty list still goes out with a count
                // of 0.
                if (Organizations != null && __isset.organizations)
                {
                    await oprot.WriteFieldBeginAsync(new TField("organizations", TType.List, 1), cancellationToken);
                    // Elements are nested structs: the header names TType.Struct and the count,
                    // then each entry writes its own struct body through its WriteAsync on the
                    // same protocol, one per counted element.
                    await oprot.WriteListBeginAsync(new TList(TType.Struct, Organizations.Count), cancellationToken);
                    foreach (GeoscienceObjectOrganizationInfo _iter0 in Organizations)
                    {
                        await _iter0.WriteAsync(oprot, cancellationToken);
                    }
                    await oprot.WriteListEndAsync(cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                // The stop marker and then the struct end close the outer struct after the list.
                await oprot.WriteFieldStopAsync(cancellationToken);
                await oprot.WriteStructEndAsync(cancellationToken);
            }
            finally
            {
                // Balances the increment at the top on every exit path.
                oprot.DecrementRecursionDepth();
            }
        }
    }
}
