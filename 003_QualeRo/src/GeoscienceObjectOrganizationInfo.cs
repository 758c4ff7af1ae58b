/*
 * An organisation that has the geoscience object service. A Thrift struct of the local service:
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
    /// Carries an organisation's UUID and display name and writes them to a Thrift protocol.
    /// Assigning either property raises its __isset flag. WriteAsync then emits field 1 and field 2
    /// only for flagged, non-null values and closes with a stop marker, keeping the protocol's
    /// recursion depth balanced through a finally block.
    /// </summary>
    internal class GeoscienceObjectOrganizationInfo
    {
        private string _organizationUUID;
        private string _displayName;

        /// <summary>
        /// Both flags start false, so an instance whose properties were never assigned writes only
        /// the struct header and stop marker.
        /// </summary>
        public Isset __isset;
        public struct Isset
        {
            public bool organizationUUID;
            public bool displayName;
        }

        public string OrganizationUUID
        {
            get
            {
                return _organizationUUID;
            }
            set
            {
                __isset.organizationUUID = true;
                this._organizationUUID = value;
            }
        }

        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                __isset.displayName = true;
                this._displayName = value;
            }
        }

        public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
        {
            oprot.IncrementRecursionDepth();
            try
            {
                var struc = new TStruct("GeoscienceObjectOrganizationInfo");
                await oprot.WriteStructBeginAsync(struc, cancellationToken);
                // Assigning null still raises the flag, but the null check keeps the field out.
                // For example, DisplayName = null with OrganizationUUID set writes only field 1.
                if (OrganizationUUID != null && __isset.organizationUUID)
                {
                    await oprot.WriteFieldBeginAsync(new TField("organizationUUID", TType.String, 1), cancellationToken);
                    await oprot.WriteStringAsync(OrganizationUUID, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (DisplayName != null && __isset.displayName)
                {
                    await oprot.WriteFieldBeginAsync(new TField("displayName", TType.String, 2), cancellationToken);
                    await oprot.WriteStringAsync(DisplayName, cancellationToken);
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
