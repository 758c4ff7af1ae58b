/*
 * A ticket the identity service issued for a service, or the rights that are missing for it. A
 * Thrift struct of the local service: fields are numbered from 1 in the order written, a setter
 * raises the field's __isset flag, and WriteAsync sends only flagged fields.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Thrift.Protocol;
using Thrift.Protocol.Entities;

namespace QualeRo
{
    /// <summary>
    /// The four fields are independent of one another, so a ticket carries both an identifier and
    /// missing rights if both were set.
    /// </summary>
    internal class Ticket
    {
        private bool _valid;
        private string _identifier;
        private List<string> _missingRights;
        private string _missingRightsMessage;

        /// <summary>
        /// Flags can be set or cleared in place through this public field without touching the
        /// values, and that alone changes what WriteAsync sends.
        /// </summary>
        public Isset __isset;
        public struct Isset
        {
            public bool valid;
            public bool identifier;
            public bool missingRights;
            public bool missingRightsMessage;
        }

        public bool Valid
        {
            get
            {
                return _valid;
            }
            set
            {
                __isset.valid = true;
                this._valid = value;
            }
        }

        public string Identifier
        {
            get
            {
                return _identifier;
            }
            set
            {
                __isset.identifier = true;
                this._identifier = value;
            }
        }

        public List<string> MissingRights
        {
            get
            {
                return _missingRights;
            }
            // The setter keeps the caller's list itself, not a copy, so adding to that list later
            // changes what a following WriteAsync sends.
            set
            {
                __isset.missingRights = true;
                this._missingRights = value;
            }
        }

        public string MissingRightsMessage
        {
            get
            {
                return _missingRightsMessage;
            }
            set
            {
                __isset.missingRightsMessage = true;
                this._missingRightsMessage = value;
            }
        }

        public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
        {
            // Paired with the decrement in finally, so the protocol's depth count is restored even
            // when a write throws.
            oprot.IncrementRecursionDepth();
            try
            {
                var struc = new TStruct("Ticket");
                await oprot.WriteStructBeginAsync(struc, cancellationToken);
                // The flag alone decides for the bool, so Valid = false, once set, is still
                // written as field 1.
                if (__isset.valid)
                {
                    await oprot.WriteFieldBeginAsync(new TField("valid", TType.Bool, 1), cancellationToken);
                    await oprot.WriteBoolAsync(Valid, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Identifier != null && __isset.identifier)
                {
                    await oprot.WriteFieldBeginAsync(new TField("identifier", TType.String, 2), cancellationToken);
                    await oprot.WriteStringAsync(Identifier, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                // A null list is skipped, while an empty one is written as a list of size 0.
                if (MissingRights != null && __isset.missingRights)
                {
                    await oprot.WriteFieldBeginAsync(new TField("missingRights", TType.List, 3), cancellationToken);
                    // The element type and count go first, taken from MissingRights.Count, then
                    // each string in list order; for example, ["a", "b"] writes a header of string
                    // × 2, then "a", then "b", then the list end.
                    await oprot.WriteListBeginAsync(new TList(TType.String, MissingRights.Count), cancellationToken);
                    foreach (string _iter0 in MissingRights)
                    {
                        await oprot.WriteStringAsync(_iter0, cancellationToken);
                    }
                    await oprot.WriteListEndAsync(cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                // The message goes out only when it is both set and not null, regardless of
                // whether MissingRights was written.
                if (MissingRightsMessage != null && __isset.missingRightsMessage)
                {
                    await oprot.WriteFieldBeginAsync(new TField("missingRightsMessage", TType.String, 4), cancellationToken);
                    await oprot.WriteStringAsync(MissingRightsMessage, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                // The stop marker ends the struct and is written even when no field was.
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
