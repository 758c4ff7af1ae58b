/*
 * A workspace of an organisation. A Thrift struct of the local service: fields are numbered from 1
 * in the order written, a setter raises the field's __isset flag, and WriteAsync sends only
 * flagged fields.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Thrift.Protocol;
using Thrift.Protocol.Entities;

namespace QualeRo
{
    /// <summary>
    /// Carries ten strings, a string list and two nested EvoUser values. The class has no read
    /// method, so values only leave it through WriteAsync, which emits them in ascending field id
    /// from 1 to 13.
    /// </summary>
    internal class EvoWorkspace
    {
        /// <summary>
        /// Backing fields start as null. A value reaches the wire only when it is non-null and its
        /// flag in __isset is raised, and the property setters set both together.
        /// </summary>
        private string _id;
        private string _self_link;
        private string _name;
        private string _description;
        private string _default_coordinate_system;
        private string _bounding_box;
        private string _current_user_role;
        private string _created_at;
        private EvoUser _created_by;
        private string _updated_at;
        private EvoUser _updated_by;
        private List<string> _labels;
        private string _organization_uuid;

        /// <summary>
        /// Public and mutable, so a caller can lower a flag to leave a value out of the next write
        /// without clearing the value itself; all flags start false because Isset is a struct of
        /// bools that is not initialised here.
        /// </summary>
        public Isset __isset;
        public struct Isset
        {
            public bool id;
            public bool self_link;
            public bool name;
            public bool description;
            public bool default_coordinate_system;
            public bool bounding_box;
            public bool current_user_role;
            public bool created_at;
            public bool created_by;
            public bool updated_at;
            public bool updated_by;
            public bool labels;
            public bool organization_uuid;
        }

        /// <summary>
        /// Field 1, written as a Thrift string. Setting it to null still raises the flag, but
        /// WriteAsync then skips the field: for example, Id = null leaves __isset.id true and
        /// writes nothing for id.
        /// </summary>
        public string Id
        {
            get
            {
                return _id;
            }
            set
            {
                __isset.id = true;
                this._id = value;
            }
        }

        public string Self_link
        {
            get
            {
                return _self_link;
            }
            set
            {
                __isset.self_link = true;
                this._self_link = value;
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

        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                __isset.description = true;
                this._description = value;
            }
        }

        /// <summary>
        /// Field 5, and Bounding_box as field 6, are passed on as opaque strings; nothing in this
        /// class parses or checks their format.
        /// </summary>
        public string Default_coordinate_system
        {
            get
            {
                return _default_coordinate_system;
            }
            set
            {
                __isset.default_coordinate_system = true;
                this._default_coordinate_system = value;
            }
        }

        public string Bounding_box
        {
            get
            {
                return _bounding_box;
            }
            set
            {
                __isset.bounding_box = true;
                this._bounding_box = value;
            }
        }

        public string Current_user_role
        {
            get
            {
                return _current_user_role;
            }
            set
            {
                __isset.current_user_role = true;
                this._current_user_role = value;
            }
        }

        /// <summary>
        /// Created_at (field 8) and Updated_at (field 10) are plain strings too; no date parsing or
        /// formatting happens here.
        /// </summary>
        public string Created_at
        {
            get
            {
                return _created_at;
            }
            set
            {
                __isset.created_at = true;
                this._created_at = value;
            }
        }

        /// <summary>
        /// Field 9, sent as a nested struct that serialises itself through EvoUser.WriteAsync on
        /// the same protocol; only the reference is stored, so changes made to that EvoUser after
        /// assignment are what get written.
        /// </summary>
        public EvoUser Created_by
        {
            get
            {
                return _created_by;
            }
            set
            {
                __isset.created_by = true;
                this._created_by = value;
            }
        }

        public string Updated_at
        {
            get
            {
                return _updated_at;
            }
            set
            {
                __isset.updated_at = true;
                this._updated_at = value;
            }
        }

        /// <summary>
        /// Field 11, in the same nested form as Created_by.
        /// </summary>
        public EvoUser Updated_by
        {
            get
            {
                return _updated_by;
            }
            set
            {
                __isset.updated_by = true;
                this._updated_by = value;
            }
        }

        /// <summary>
        /// Field 12. The setter keeps the caller's list instance, so items added or removed later
        /// still appear in the next write; an empty list is sent as a list of zero strings, unlike
        /// null, which omits the field.
        /// </summary>
        public List<string> Labels
        {
            get
            {
                return _labels;
            }
            set
            {
                __isset.labels = true;
                this._labels = value;
            }
        }

        /// <summary>
        /// Field 13, the last value written before the stop marker.
        /// </summary>
        public string Organization_uuid
        {
            get
            {
                return _organization_uuid;
            }
            set
            {
                __isset.organization_uuid = true;
                this._organization_uuid = value;
            }
        }

        /// <summary>
        /// Writes the struct header, each present field in id order, a stop marker and the struct
        /// end. The recursion depth is raised first and lowered in finally, so it returns to its
        /// earlier value even when a write throws or the token cancels partway, leaving the output
        /// partly written.
        /// </summary>
        public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
        {
            oprot.IncrementRecursionDepth();
            try
            {
                var struc = new TStruct("EvoWorkspace");
                await oprot.WriteStructBeginAsync(struc, cancellationToken);
                // Each block checks null before the flag; if either test fails the field's id is
                // simply absent from the output rather than written as empty.
                if (Id != null && __isset.id)
                {
                    await oprot.WriteFieldBeginAsync(new TField("id", TType.String, 1), cancellationToken);
                    await oprot.WriteStringAsync(Id, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Self_link != null && __isset.self_link)
                {
                    await oprot.WriteFieldBeginAsync(new TField("self_link", TType.String, 2), cancellationToken);
                    await oprot.WriteStringAsync(Self_link, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Name != null && __isset.name)
                {
                    await oprot.WriteFieldBeginAsync(new TField("name", TType.String, 3), cancellationToken);
                    await oprot.WriteStringAsync(Name, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Description != null && __isset.description)
                {
                    await oprot.WriteFieldBeginAsync(new TField("description", TType.String, 4), cancellationToken);
                    await oprot.WriteStringAsync(Description, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Default_coordinate_system != null && __isset.default_coordinate_system)
                {
                    await oprot.WriteFieldBeginAsync(new TField("default_coordinate_system", TType.String, 5), cancellationToken);
                    await oprot.WriteStringAsync(Default_coordinate_system, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Bounding_box != null && __isset.bounding_box)
                {
                    await oprot.WriteFieldBeginAsync(new TField("bounding_box", TType.String, 6), cancellationToken);
                    await oprot.WriteStringAsync(Bounding_box, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Current_user_role != null && __isset.current_user_role)
                {
                    await oprot.WriteFieldBeginAsync(new TField("current_user_role", TType.String, 7), cancellationToken);
                    await oprot.WriteStringAsync(Current_user_role, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Created_at != null && __isset.created_at)
                {
                    await oprot.WriteFieldBeginAsync(new TField("created_at", TType.String, 8), cancellationToken);
                    await oprot.WriteStringAsync(Created_at, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Created_by != null && __isset.created_by)
                {
                    // The field header declares TType.Struct, and the nested struct's own begin,
                    // fields and end are written between it and WriteFieldEndAsync.
                    await oprot.WriteFieldBeginAsync(new TField("created_by", TType.Struct, 9), cancellationToken);
                    await Created_by.WriteAsync(oprot, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Updated_at != null && __isset.updated_at)
                {
                    await oprot.WriteFieldBeginAsync(new TField("updated_at", TType.String, 10), cancellationToken);
                    await oprot.WriteStringAsync(Updated_at, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Updated_by != null && __isset.updated_by)
                {
                    await oprot.WriteFieldBeginAsync(new TField("updated_by", TType.Struct, 11), cancellationToken);
                    await Updated_by.WriteAsync(oprot, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Labels != null && __isset.labels)
                {
                    await oprot.WriteFieldBeginAsync(new TField("labels", TType.List, 12), cancellationToken);
                    // The list header carries the element type and Labels.Count up front, and the
                    // loop then writes exactly that many strings; for three labels the header says
                    // 3, followed by three string writes.
                    await oprot.WriteListBeginAsync(new TList(TType.String, Labels.Count), cancellationToken);
                    foreach (string _iter0 in Labels)
                    {
                        await oprot.WriteStringAsync(_iter0, cancellationToken);
                    }
                    await oprot.WriteListEndAsync(cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Organization_uuid != null && __isset.organization_uuid)
                {
                    await oprot.WriteFieldBeginAsync(new TField("organization_uuid", TType.String, 13), cancellationToken);
                    await oprot.WriteStringAsync(Organization_uuid, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                // The stop marker tells a reader that no further fields follow; it must come after
                // the last field and before WriteStructEndAsync.
                await oprot.WriteFieldStopAsync(cancellationToken);
                await oprot.WriteStructEndAsync(cancellationToken);
            }
            finally
            {
                // Runs on every exit path, keeping the increment and decrement balanced across
                // repeated writes on one protocol.
                oprot.DecrementRecursionDepth();
            }
        }
    }
}
