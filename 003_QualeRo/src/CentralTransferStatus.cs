/*
 * Holds the outcome of one transfer as four optional fields (a server id string, an integer event
 * id, a completion status enum and an error string) and moves it to and from a Thrift protocol.
 * Every property setter also raises a matching flag in __isset. That flag, not the value, decides
 * whether WriteAsync sends a field and whether Equals, GetHashCode and ToString consider it.
 * ReadAsync assigns through the same setters, so a decoded instance carries flags for exactly the
 * fields that arrived with the expected wire type.
 */
namespace QualeRo
{
    internal class CentralTransferStatus : global::Thrift.Protocol.TBase, global::Thrift.Protocol.TUnionBase
    {
        /// <summary>
        /// Backing fields start at their defaults (null, 0 and the enum's zero value) and mean
        /// something only once the matching __isset flag is true.
        /// </summary>
        private string _serverUUID;
        private int _eventId;
        private CentralTransferCompletionStatus _status;
        private string _error;

        /// <summary>
        /// A public mutable field rather than a property, so callers can clear a flag in place. A
        /// cleared flag makes WriteAsync, Equals, GetHashCode and ToString ignore that value, even
        /// though the value stays stored.
        /// </summary>
        public Isset __isset;
        public struct Isset
        {
            public bool serverUUID;
            public bool eventId;
            public bool status;
            public bool error;
        }

        public string ServerUUID
        {
            get
            {
                return _serverUUID;
            }
            set
            {
                // The flag is raised even for null. WriteAsync and ToString also test for null, so
                // a null assigned here counts in Equals but is never sent or printed.
                __isset.serverUUID = true;
                this._serverUUID = value;
            }
        }

        public int EventId
        {
            get
            {
                return _eventId;
            }
            set
            {
                __isset.eventId = true;
                this._eventId = value;
            }
        }

        /// <summary>
        /// 
        /// <seealso cref="CentralTransferCompletionStatus"/>
        /// </summary>
        public CentralTransferCompletionStatus Status
        {
            get
            {
                return _status;
            }
            set
            {
                __isset.status = true;
                this._status = value;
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

        public CentralTransferStatus()
        {
        }

        /// <summary>
        /// Reads one struct field by field until the Stop marker. Fields are matched by numeric ID,
        /// never by name, so the IDs here must stay in step with WriteAsync and with the peer.
        /// </summary>
        public async global::System.Threading.Tasks.Task ReadAsync(global::Thrift.Protocol.TProtocol iprot, global::System.Threading.CancellationToken cancellationToken)
        {
            // Counts this struct's nesting on the protocol. The finally block undoes the count
            // even when a read or a cancellation throws, so the depth stays balanced for the
            // caller.
            iprot.IncrementRecursionDepth();
            try
            {
                global::Thrift.Protocol.Entities.TField field;
                await iprot.ReadStructBeginAsync(cancellationToken);
                while (true)
                {
                    field = await iprot.ReadFieldBeginAsync(cancellationToken);
                    if (field.Type == global::Thrift.Protocol.Entities.TType.Stop)
                    {
                        break;
                    }

                    // IDs 1 to 4 map to the four properties. A known ID arriving with an
                    // unexpected wire type is skipped rather than read, which leaves that property
                    // and its flag unchanged.
                    switch (field.ID)
                    {
                        case 1:
                            if (field.Type == global::Thrift.Protocol.Entities.TType.String)
                            {
                                ServerUUID = await iprot.ReadStringAsync(cancellationToken);
                            }
                            else
                            {
                                await global::Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            }
                            break;
                        case 2:
                            if (field.Type == global::Thrift.Protocol.Entities.TType.I32)
                            {
                                EventId = await iprot.ReadI32Async(cancellationToken);
                            }
                            else
                            {
                                await global::Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            }
                            break;
                        case 3:
                            if (field.Type == global::Thrift.Protocol.Entities.TType.I32)
                            {
                                // The cast accepts any int, so a number with no named enum member
                                // is stored as it is rather than rejected.
                                Status = (CentralTransferCompletionStatus)await iprot.ReadI32Async(cancellationToken);
                            }
                            else
                            {
                                await global::Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            }
                            break;
                        case 4:
                            if (field.Type == global::Thrift.Protocol.Entities.TType.String)
                            {
                                Error = await iprot.ReadStringAsync(cancellationToken);
                            }
                            else
                            {
                                await global::Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            }
                            break;
                        // Unknown IDs are skipped according to their declared type, so a sender
                        // that adds extra fields can still be read.
                        default:
                            await global::Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            break;
                    }

                    await iprot.ReadFieldEndAsync(cancellationToken);
                }

                await iprot.ReadStructEndAsync(cancellationToken);
            }
            finally
            {
                iprot.DecrementRecursionDepth();
            }
        }

        /// <summary>
        /// Writes the flagged fields in ascending ID order and ends with the Stop marker that
        /// ReadAsync's loop waits for.
        /// </summary>
        public async global::System.Threading.Tasks.Task WriteAsync(global::Thrift.Protocol.TProtocol oprot, global::System.Threading.CancellationToken cancellationToken)
        {
            oprot.IncrementRecursionDepth();
            try
            {
                var struc = new global::Thrift.Protocol.Entities.TStruct("CentralTransferStatus");
                await oprot.WriteStructBeginAsync(struc, cancellationToken);
                // One field descriptor is reused for every field. Each block overwrites its name,
                // type and ID before writing, so nothing carries over from the previous field.
                var field = new global::Thrift.Protocol.Entities.TField();
                // The string fields need both a raised flag and a non-null value. The int and enum
                // fields need only the flag, so an EventId that was never assigned is left out
                // instead of being sent as 0.
                if (ServerUUID != null && __isset.serverUUID)
                {
                    field.Name = "serverUUID";
                    field.Type = global::Thrift.Protocol.Entities.TType.String;
                    field.ID = 1;
                    await oprot.WriteFieldBeginAsync(field, cancellationToken);
                    await oprot.WriteStringAsync(ServerUUID, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (__isset.eventId)
                {
                    field.Name = "eventId";
                    field.Type = global::Thrift.Protocol.Entities.TType.I32;
                    field.ID = 2;
                    await oprot.WriteFieldBeginAsync(field, cancellationToken);
                    await oprot.WriteI32Async(EventId, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (__isset.status)
                {
                    field.Name = "status";
                    field.Type = global::Thrift.Protocol.Entities.TType.I32;
                    field.ID = 3;
                    await oprot.WriteFieldBeginAsync(field, cancellationToken);
                    // The enum goes out as its underlying int, which matches the cast in
                    // ReadAsync.
                    await oprot.WriteI32Async((int)Status, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Error != null && __isset.error)
                {
                    field.Name = "error";
                    field.Type = global::Thrift.Protocol.Entities.TType.String;
                    field.ID = 4;
                    await oprot.WriteFieldBeginAsync(field, cancellationToken);
                    await oprot.WriteStringAsync(Error, cancellationToken);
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

        /// <summary>
        /// Two instances are equal when every flag matches and, for each raised flag, the values
        /// match; an unset field's value is ignored. For example, one instance with EventId set to
        /// 0 and another that never had EventId assigned are not equal, although both hold 0.
        /// </summary>
        public override bool Equals(object that)
        {
            if (!(that is CentralTransferStatus other)) return false;
            if (ReferenceEquals(this, other)) return true;
            return ((__isset.serverUUID == other.__isset.serverUUID) && ((!__isset.serverUUID) || (global::System.Object.Equals(ServerUUID, other.ServerUUID))))
                && ((__isset.eventId == other.__isset.eventId) && ((!__isset.eventId) || (global::System.Object.Equals(EventId, other.EventId))))
                && ((__isset.status == other.__isset.status) && ((!__isset.status) || (global::System.Object.Equals(Status, other.Status))))
                && ((__isset.error == other.__isset.error) && ((!__isset.error) || (global::System.Object.Equals(Error, other.Error))));
        }

        /// <summary>
        /// Starts at 157. For each raised flag, in field order, it multiplies by 397 and adds that
        /// value's hash, so only set fields contribute, in line with Equals. With only EventId = 5
        /// set the result is 157 * 397 + 5 = 62334; with nothing set it stays 157.
        /// </summary>
        public override int GetHashCode() {
            int hashcode = 157;
            // unchecked lets the repeated multiplication wrap on overflow instead of throwing when
            // the build enables overflow checks.
            unchecked {
                if (__isset.serverUUID)
                {
                    hashcode = (hashcode * 397) + (ServerUUID?.GetHashCode() ?? 0);
                }
                if (__isset.eventId)
                {
                    hashcode = (hashcode * 397) + EventId.GetHashCode();
                }
                if (__isset.status)
                {
                    hashcode = (hashcode * 397) + Status.GetHashCode();
                }
                if (__isset.error)
                {
                    hashcode = (hashcode * 397) + (Error?.GetHashCode() ?? 0);
                }
            }
            return hashcode;
        }

        /// <summary>
        /// Lists only the set fields, comma-separated in ID order, inside
        /// "CentralTransferStatus(...)". With only EventId = 7 set, the text is
        /// "CentralTransferStatus(EventId: 7)". Status prints as its enum member name, or as its
        /// number when no member has that value.
        /// </summary>
        public override string ToString()
        {
            var __sb = new global::System.Text.StringBuilder("CentralTransferStatus(");
            // __first suppresses the separator before whichever field turns out to be printed
            // first.
            bool __first = true;
            if (ServerUUID != null && __isset.serverUUID)
            {
                if(!__first) { __sb.Append(", "); }
                __first = false;
                __sb.Append("ServerUUID: ");
                __sb.Append(ServerUUID);
            }
            if (__isset.eventId)
            {
                if(!__first) { __sb.Append(", "); }
                __first = false;
                __sb.Append("EventId: ");
                __sb.Append(EventId);
            }
            if (__isset.status)
            {
                if(!__first) { __sb.Append(", "); }
                __first = false;
                __sb.Append("Status: ");
                __sb.Append(Status);
            }
            if (Error != null && __isset.error)
            {
                if(!__first) { __sb.Append(", "); }
                __first = false;
                __sb.Append("Error: ");
                __sb.Append(Error);
            }
            __sb.Append(")");
            return __sb.ToString();
        }
    }

}
