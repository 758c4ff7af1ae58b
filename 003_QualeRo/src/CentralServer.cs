/*
 * One Central server the user may reach, with its licensed features and licences. A Thrift struct
 * of the local service: fields are numbered from 1 in the order written, a setter raises the
 * field's __isset flag, and WriteAsync sends only flagged fields.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Thrift.Protocol;
using Thrift.Protocol.Entities;

namespace QualeRo
{
    /// <summary>
    /// Carries the connection details, entitlement data and two lists of CentralFeature for one
    /// server; the caller fills it through the setters, it writes itself with WriteAsync, and
    /// CentralProject sends it as its field 1.
    /// </summary>
    internal class CentralServer
    {
        private string _name;
        private string _display_name;
        private string _host;
        private string _entitlement_id;
        private string _instance_id;
        /// <summary>
        /// Max_user_count, Num_users and Port are ints that default to 0, and that default never
        /// reaches the wire unless a setter was called.
        /// </summary>
        private int _max_user_count;
        private int _num_users;
        private string _organization_name;
        /// <summary>
        /// Stored as a plain int with no range check, so any value, including 0 or one above 65535,
        /// is accepted and sent.
        /// </summary>
        private int _port;
        /// <summary>
        /// Kept as a string; nothing here parses it or compares it as a date.
        /// </summary>
        private string _valid_to;
        /// <summary>
        /// Licensed_features and Licenses are held by reference, so changes a caller makes to a
        /// list after setting it show up in the next write.
        /// </summary>
        private List<CentralFeature> _licensed_features;
        private List<CentralFeature> _licenses;

        /// <summary>
        /// Public field; a caller may clear a flag, e.g. server.__isset.port = false, so Port is
        /// left out even though its value is kept.
        /// </summary>
        public Isset __isset;
        public struct Isset
        {
            public bool name;
            public bool display_name;
            public bool host;
            public bool entitlement_id;
            public bool instance_id;
            public bool max_user_count;
            public bool num_users;
            public bool organization_name;
            public bool port;
            public bool valid_to;
            public bool licensed_features;
            public bool licenses;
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

        public string Display_name
        {
            get
            {
                return _display_name;
            }
            set
            {
                __isset.display_name = true;
                this._display_name = value;
            }
        }

        public string Host
        {
            get
            {
                return _host;
            }
            set
            {
                // Raised even for a null host; WriteAsync still skips a null string field.
                __isset.host = true;
                this._host = value;
            }
        }

        public string Entitlement_id
        {
            get
            {
                return _entitlement_id;
            }
            set
            {
                __isset.entitlement_id = true;
                this._entitlement_id = value;
            }
        }

        public string Instance_id
        {
            get
            {
                return _instance_id;
            }
            set
            {
                __isset.instance_id = true;
                this._instance_id = value;
            }
        }

        public int Max_user_count
        {
            get
            {
                return _max_user_count;
            }
            set
            {
                // The flag alone decides whether this count is sent, since an int cannot be null.
                __isset.max_user_count = true;
                this._max_user_count = value;
            }
        }

        public int Num_users
        {
            get
            {
                return _num_users;
            }
            set
            {
                __isset.num_users = true;
                this._num_users = value;
            }
        }

        public string Organization_name
        {
            get
            {
                return _organization_name;
            }
            set
            {
                __isset.organization_name = true;
                this._organization_name = value;
            }
        }

        public int Port
        {
            get
            {
                return _port;
            }
            set
            {
                __isset.port = true;
                // Assigning 0 flags the port, so an explicit 0 is written while a port that was
                // never assigned is left out.
                this._port = value;
            }
        }

        public string Valid_to
        {
            get
            {
                return _valid_to;
            }
            set
            {
                __isset.valid_to = true;
                this._valid_to = value;
            }
        }

        public List<CentralFeature> Licensed_features
        {
            get
            {
                return _licensed_features;
            }
            set
            {
                __isset.licensed_features = true;
                // Setting null flags the list, but WriteAsync skips it; setting an empty list
                // sends field 11 with zero elements.
                this._licensed_features = value;
            }
        }

        public List<CentralFeature> Licenses
        {
            get
            {
                return _licenses;
            }
            set
            {
                __isset.licenses = true;
                this._licenses = value;
            }
        }

        public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
        {
            // Counts this struct toward the protocol's depth limit; each feature written from the
            // lists below adds one more level while it runs.
            oprot.IncrementRecursionDepth();
            try
            {
                var struc = new TStruct("CentralServer");
                await oprot.WriteStructBeginAsync(struc, cancellationToken);
                // String fields need a non-null value and a raised flag; an empty string counts as
                // non-null and is written.
                if (Name != null && __isset.name)
                {
                    await oprot.WriteFieldBeginAsync(new TField("name", TType.String, 1), cancellationToken);
                    await oprot.WriteStringAsync(Name, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Display_name != null && __isset.display_name)
                {
                    await oprot.WriteFieldBeginAsync(new TField("display_name", TType.String, 2), cancellationToken);
                    await oprot.WriteStringAsync(Display_name, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Host != null && __isset.host)
                {
                    await oprot.WriteFieldBeginAsync(new TField("host", TType.String, 3), cancellationToken);
                    await oprot.WriteStringAsync(Host, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Entitlement_id != null && __isset.entitlement_id)
                {
                    await oprot.WriteFieldBeginAsync(new TField("entitlement_id", TType.String, 4), cancellationToken);
                    await oprot.WriteStringAsync(Entitlement_id, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Instance_id != null && __isset.instance_id)
                {
                    await oprot.WriteFieldBeginAsync(new TField("instance_id", TType.String, 5), cancellationToken);
                    await oprot.WriteStringAsync(Instance_id, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                // The three int fields 6, 7 and 9 have no null test and go out whenever they are
                // flagged, even with the value 0.
                if (__isset.max_user_count)
                {
                    await oprot.WriteFieldBeginAsync(new TField("max_user_count", TType.I32, 6), cancellationToken);
                    await oprot.WriteI32Async(Max_user_count, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (__isset.num_users)
                {
                    await oprot.WriteFieldBeginAsync(new TField("num_users", TType.I32, 7), cancellationToken);
                    await oprot.WriteI32Async(Num_users, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                // Field 8 falls between the two counts and the port, so the write order here
                // follows the ids, not the grouping of types.
                if (Organization_name != null && __isset.organization_name)
                {
                    await oprot.WriteFieldBeginAsync(new TField("organization_name", TType.String, 8), cancellationToken);
                    await oprot.WriteStringAsync(Organization_name, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (__isset.port)
                {
                    await oprot.WriteFieldBeginAsync(new TField("port", TType.I32, 9), cancellationToken);
                    await oprot.WriteI32Async(Port, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                // Written as the text it holds; an empty string is still sent as field 10.
                if (Valid_to != null && __isset.valid_to)
                {
                    await oprot.WriteFieldBeginAsync(new TField("valid_to", TType.String, 10), cancellationToken);
                    await oprot.WriteStringAsync(Valid_to, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                // Unlike null, an empty list is still written, as a header with count 0 and no
                // elements.
                if (Licensed_features != null && __isset.licensed_features)
                {
                    await oprot.WriteFieldBeginAsync(new TField("licensed_features", TType.List, 11), cancellationToken);
                    // The header takes Count before the loop, so the list must not change during
                    // the write; List's enumerator would throw if it did.
                    await oprot.WriteListBeginAsync(new TList(TType.Struct, Licensed_features.Count), cancellationToken);
                    foreach (CentralFeature _iter0 in Licensed_features)
                    {
                        // Each element must be non-null because its own WriteAsync is called, and
                        // each element writes a full struct with its own stop marker.
                        await _iter0.WriteAsync(oprot, cancellationToken);
                    }
                    await oprot.WriteListEndAsync(cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Licenses != null && __isset.licenses)
                {
                    // Licenses uses the same layout as field 11 under id 12; both lists carry
                    // CentralFeature, so a reader tells them apart only by id.
                    await oprot.WriteFieldBeginAsync(new TField("licenses", TType.List, 12), cancellationToken);
                    await oprot.WriteListBeginAsync(new TList(TType.Struct, Licenses.Count), cancellationToken);
                    foreach (CentralFeature _iter0 in Licenses)
                    {
                        await _iter0.WriteAsync(oprot, cancellationToken);
                    }
                    await oprot.WriteListEndAsync(cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                // Written after field 12 to close the struct; without it, a reader would go on
                // reading the next bytes as fields.
                await oprot.WriteFieldStopAsync(cancellationToken);
                await oprot.WriteStructEndAsync(cancellationToken);
            }
            finally
            {
                // Restores the depth even when a feature write throws or the token cancels.
                oprot.DecrementRecursionDepth();
            }
        }
    }
}
