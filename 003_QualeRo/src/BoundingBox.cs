/*
 * Carries six optional double coordinates (X1, X2, Y1, Y2, Z1, Z2) and serializes them to and from
 * a Thrift protocol as fields 1 to 6. Each setter raises a matching __isset flag, and those flags
 * decide which coordinates WriteAsync sends and which ones Equals, GetHashCode and ToString take
 * into account. ReadAsync assigns through the setters, so after decoding the flags show exactly
 * which coordinates arrived as doubles. Nothing here checks or orders the values: X1 may exceed
 * X2, and NaN or infinities pass through unchanged. The using directive supplies StringBuilder for
 * ToString.
 */
using System.Text;

namespace QualeRo
{
    /// <summary>
    /// An unset coordinate reads as 0.0, the double default. A caller must check __isset to tell a
    /// missing coordinate from a real zero.
    /// </summary>
    internal class BoundingBox : global::Thrift.Protocol.TBase, global::Thrift.Protocol.TUnionBase
    {
        private double _x1;
        private double _x2;
        private double _y1;
        private double _y2;
        private double _z1;
        private double _z2;

        /// <summary>
        /// A public field, so flags can be cleared in place. A cleared flag hides its coordinate
        /// from WriteAsync, Equals, GetHashCode and ToString, even though the value stays stored.
        /// </summary>
        public Isset __isset;
        public struct Isset
        {
            public bool x1;
            public bool x2;
            public bool y1;
            public bool y2;
            public bool z1;
            public bool z2;
        }

        public double X1
        {
            get
            {
                return _x1;
            }
            set
            {
                // Any double raises the flag, NaN and infinities included. There is no null case,
                // so every assigned coordinate is written.
                __isset.x1 = true;
                this._x1 = value;
            }
        }

        public double X2
        {
            get
            {
                return _x2;
            }
            set
            {
                __isset.x2 = true;
                this._x2 = value;
            }
        }

        public double Y1
        {
            get
            {
                return _y1;
            }
            set
            {
                __isset.y1 = true;
                this._y1 = value;
            }
        }

        public double Y2
        {
            get
            {
                return _y2;
            }
            set
            {
                __isset.y2 = true;
                this._y2 = value;
            }
        }

        public double Z1
        {
            get
            {
                return _z1;
            }
            set
            {
                __isset.z1 = true;
                this._z1 = value;
            }
        }

        public double Z2
        {
            get
            {
                return _z2;
            }
            set
            {
                __isset.z2 = true;
                this._z2 = value;
            }
        }

        public BoundingBox()
        {
        }

        /// <summary>
        /// Reads fields until the Stop marker and dispatches on the numeric ID alone. Field names
        /// on the wire are never consulted, so IDs 1 to 6 must match WriteAsync and the peer.
        /// </summary>
        public async global::System.Threading.Tasks.Task ReadAsync(global::Thrift.Protocol.TProtocol iprot, global::System.Threading.CancellationToken cancellationToken)
        {
            // Counts this struct's nesting on the protocol. The finally block restores the count
            // even when a read or a cancellation throws.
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

                    // A known ID that arrives with a non-double wire type is skipped, leaving that
                    // coordinate and its flag as they were. For example, an int32 sent under ID 3
                    // leaves Y1 unset rather than being converted.
                    switch (field.ID)
                    {
                        case 1:
                            if (field.Type == global::Thrift.Protocol.Entities.TType.Double)
                            {
                                X1 = await iprot.ReadDoubleAsync(cancellationToken);
                            }
                            else
                            {
                                await global::Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            }
                            break;
                        case 2:
                            if (field.Type == global::Thrift.Protocol.Entities.TType.Double)
                            {
                                X2 = await iprot.ReadDoubleAsync(cancellationToken);
                            }
                            else
                            {
                                await global::Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            }
                            break;
                        case 3:
                            if (field.Type == global::Thrift.Protocol.Entities.TType.Double)
                            {
                                Y1 = await iprot.ReadDoubleAsync(cancellationToken);
                            }
                            else
                            {
                                await global::Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            }
                            break;
                        case 4:
                            if (field.Type == global::Thrift.Protocol.Entities.TType.Double)
                            {
                                Y2 = await iprot.ReadDoubleAsync(cancellationToken);
                            }
                            else
                            {
                                await global::Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            }
                            break;
                        case 5:
                            if (field.Type == global::Thrift.Protocol.Entities.TType.Double)
                            {
                                Z1 = await iprot.ReadDoubleAsync(cancellationToken);
                            }
                            else
                            {
                                await global::Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            }
                            break;
                        case 6:
                            if (field.Type == global::Thrift.Protocol.Entities.TType.Double)
                            {
                                Z2 = await iprot.ReadDoubleAsync(cancellationToken);
                            }
                            else
                            {
                                await global::Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            }
                            break;
                        // Unknown IDs are skipped by their declared type, so extra fields from a
                        // sender do not stop the read.
                        default:
                            await global::Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            break;
                    }

                    // Each field is closed before the next one begins, so field begin and end
                    // calls stay paired on the protocol.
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
        /// Writes only the flagged coordinates, in ID order, then the Stop marker that ends
        /// ReadAsync's loop. A box with no flags set writes an empty struct.
        /// </summary>
        public async global::System.Threading.Tasks.Task WriteAsync(global::Thrift.Protocol.TProtocol oprot, global::System.Threading.CancellationToken cancellationToken)
        {
            oprot.IncrementRecursionDepth();
            try
            {
                var struc = new global::Thrift.Protocol.Entities.TStruct("BoundingBox");
                await oprot.WriteStructBeginAsync(struc, cancellationToken);
                // One descriptor is reused for every field; each block resets its name, type and
                // ID before writing.
                var field = new global::Thrift.Protocol.Entities.TField();
                // Only the flag is tested. A coordinate that holds 0.0 but was never assigned is
                // omitted, while an assigned 0.0 is sent.
                if (__isset.x1)
                {
                    field.Name = "x1";
                    field.Type = global::Thrift.Protocol.Entities.TType.Double;
                    field.ID = 1;
                    await oprot.WriteFieldBeginAsync(field, cancellationToken);
                    await oprot.WriteDoubleAsync(X1, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (__isset.x2)
                {
                    field.Name = "x2";
                    field.Type = global::Thrift.Protocol.Entities.TType.Double;
                    field.ID = 2;
                    await oprot.WriteFieldBeginAsync(field, cancellationToken);
                    await oprot.WriteDoubleAsync(X2, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (__isset.y1)
                {
                    field.Name = "y1";
                    field.Type = global::Thrift.Protocol.Entities.TType.Double;
                    field.ID = 3;
                    await oprot.WriteFieldBeginAsync(field, cancellationToken);
                    await oprot.WriteDoubleAsync(Y1, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (__isset.y2)
                {
                    field.Name = "y2";
                    field.Type = global::Thrift.Protocol.Entities.TType.Double;
                    field.ID = 4;
                    await oprot.WriteFieldBeginAsync(field, cancellationToken);
                    await oprot.WriteDoubleAsync(Y2, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (__isset.z1)
                {
                    field.Name = "z1";
                    field.Type = global::Thrift.Protocol.Entities.TType.Double;
                    field.ID = 5;
                    await oprot.WriteFieldBeginAsync(field, cancellationToken);
                    await oprot.WriteDoubleAsync(Z1, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (__isset.z2)
                {
                    field.Name = "z2";
                    field.Type = global::Thrift.Protocol.Entities.TType.Double;
                    field.ID = 6;
                    await oprot.WriteFieldBeginAsync(field, cancellationToken);
                    await oprot.WriteDoubleAsync(Z2, cancellationToken);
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
        /// Two boxes are equal when all six flags match and every flagged pair of values matches.
        /// Object.Equals on doubles uses Double.Equals, so two NaN coordinates compare equal here,
        /// unlike with ==. A box with X1 = 0 assigned differs from one where X1 was never set.
        /// </summary>
        public override bool Equals(object that)
        {
            if (!(that is BoundingBox other)) return false;
            if (ReferenceEquals(this, other)) return true;
            return ((__isset.x1 == other.__isset.x1) && ((!__isset.x1) || (global::System.Object.Equals(X1, other.X1))))
                && ((__isset.x2 == other.__isset.x2) && ((!__isset.x2) || (global::System.Object.Equals(X2, other.X2))))
                && ((__isset.y1 == other.__isset.y1) && ((!__isset.y1) || (global::System.Object.Equals(Y1, other.Y1))))
                && ((__isset.y2 == other.__isset.y2) && ((!__isset.y2) || (global::System.Object.Equals(Y2, other.Y2))))
                && ((__isset.z1 == other.__isset.z1) && ((!__isset.z1) || (global::System.Object.Equals(Z1, other.Z1))))
                && ((__isset.z2 == other.__isset.z2) && ((!__isset.z2) || (global::System.Object.Equals(Z2, other.Z2))));
        }

        /// <summary>
        /// Starts at 157. For each flagged coordinate, in field order, it multiplies by 397 and
        /// adds that coordinate's hash. An empty box hashes to 157. A box with only X1 = 0.0 hashes
        /// to 157 * 397 + 0 = 62329, and so does a box with only X2 = 0.0; Equals still tells the
        /// two apart by their flags.
        /// </summary>
        public override int GetHashCode() {
            int hashcode = 157;
            // unchecked lets the products wrap on overflow instead of throwing when overflow
            // checks are enabled for the build.
            unchecked {
                if (__isset.x1)
                {
                    hashcode = (hashcode * 397) + X1.GetHashCode();
                }
                if (__isset.x2)
                {
                    hashcode = (hashcode * 397) + X2.GetHashCode();
                }
                if (__isset.y1)
                {
                    hashcode = (hashcode * 397) + Y1.GetHashCode();
                }
                if (__isset.y2)
                {
                    hashcode = (hashcode * 397) + Y2.GetHashCode();
                }
                if (__isset.z1)
                {
                    hashcode = (hashcode * 397) + Z1.GetHashCode();
                }
                if (__isset.z2)
                {
                    hashcode = (hashcode * 397) + Z2.GetHashCode();
                }
            }
            return hashcode;
        }

        /// <summary>
        /// Lists the flagged coordinates in ID order; with only X1 = 1.5 and Y2 = 3 set, the text
        /// is "BoundingBox(X1: 1.5, Y2: 3)". The doubles are formatted with the current culture, so
        /// under a culture that uses a comma as decimal separator, 1.5 appears as "1,5".
        /// </summary>
        public override string ToString()
        {
            var __sb = new StringBuilder("BoundingBox(");
            // __first suppresses the separator before whichever coordinate turns out to be printed
            // first.
            bool __first = true;
            if (__isset.x1)
            {
                if(!__first) { __sb.Append(", "); }
                __first = false;
                __sb.Append("X1: ");
                __sb.Append(X1);
            }
            if (__isset.x2)
            {
                if(!__first) { __sb.Append(", "); }
                __first = false;
                __sb.Append("X2: ");
                __sb.Append(X2);
            }
            if (__isset.y1)
            {
                if(!__first) { __sb.Append(", "); }
                __first = false;
                __sb.Append("Y1: ");
                __sb.Append(Y1);
            }
            if (__isset.y2)
            {
                if(!__first) { __sb.Append(", "); }
                __first = false;
                __sb.Append("Y2: ");
                __sb.Append(Y2);
            }
            if (__isset.z1)
            {
                if(!__first) { __sb.Append(", "); }
                __first = false;
                __sb.Append("Z1: ");
                __sb.Append(Z1);
            }
            if (__isset.z2)
            {
                if(!__first) { __sb.Append(", "); }
                __first = false;
                __sb.Append("Z2: ");
                __sb.Append(Z2);
            }
            // The closing parenthesis is appended even when nothing is flagged, which gives
            // "BoundingBox()".
            __sb.Append(")");
            return __sb.ToString();
        }
    }
}
