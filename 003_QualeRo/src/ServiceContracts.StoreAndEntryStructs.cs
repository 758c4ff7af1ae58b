/*
 * Thrift struct types nested in ServiceContracts, each holding a few optional fields whose setters
 * also raise a matching bool in a per-type Presence struct. Read walks incoming field headers
 * until the Stop marker, dispatches on field ID, checks the wire type and skips anything
 * unexpected. Write emits only fields whose flag is raised (and, for reference types, whose value
 * is non-null), then a Stop marker. ToString builds a parenthesised, comma-separated dump gated by
 * the same flags. NamedValue, BinaryStoreResult and EnabledEntry write at most one of their two
 * fields, and the field-less types only consume or emit an empty struct.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift.Protocol;

internal sealed partial class ServiceContracts {
    internal sealed partial class CallNameResult : TAbstractBase, TBase {
        /// <summary>
        /// Starts from the type name and appends each field that is both non-null and flagged
        /// present. flag starts true and is cleared after the first field printed, so ", " appears
        /// only between fields. With both fields present the output is the prefix, first label and
        /// value, ", ", second label and value, then ")"; with neither it is just the prefix and
        /// ")".
        /// </summary>
        public override string ToString() {
            var stringBuilder = new StringBuilder("CoverageResponse(");
            var flag = true;
            // Both the null test and the flag test are needed, because a setter can raise the flag
            // while storing null, as every setter in this file does.
            if (aeg() != null) {
                if (Presence.ErrorSet) {
                    // flag is still true here, as this is the first field checked, so no separator
                    // is ever written before the first field.
                    if (!flag) {
                        stringBuilder.Append(", ");
                    }
                    flag = false;
                    stringBuilder.Append(StringTable.aox(-194651259));
                    stringBuilder.Append(aeg() == null ? "<null>" : aeg().ToString());
                }
            }
            // From here on flag tells whether an earlier field was printed and so whether a
            // separator is due.
            if (byn() != null && Presence.DetailSet) {
                if (!flag) {
                    stringBuilder.Append(", ");
                }
                flag = false;
                stringBuilder.Append(StringTable.aox(-194651243));
                stringBuilder.Append(byn() == null ? "<null>" : byn().ToString());
            }
            // The closing parenthesis is appended whether or not any field was printed.
            stringBuilder.Append(')');
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Presence bits for the two fields of CallNameResult; ToString reads them to decide which
        /// fields to print.
        /// </summary>
        [Serializable]
        public struct ErrorReportFlags {
            public bool ErrorSet;

            public bool DetailSet;
        }
    }

    [Serializable]
    internal sealed class NamedValue : TAbstractBase, TBase {
        private string name;

        private LeafNode node;

        /// <summary>
        /// Records which setters have been called. A setter raises its bit even when passed null,
        /// and nothing in this file ever clears a bit, so a raised bit means "assigned at least
        /// once", not "holds a value".
        /// </summary>
        public NamedValueFlags Presence;

        public string Name() {
            return name;
        }

        /// <summary>
        /// Raises NameSet before storing, so Write and ToString treat the name as assigned even if
        /// the value is null; they then test for null separately.
        /// </summary>
        public void Name(string name) {
            Presence.NameSet = true;
            this.name = name;
        }

        public LeafNode Node() {
            return node;
        }

        /// <summary>
        /// Stores the given reference itself and raises NodeSet; a later Read into this object
        /// replaces it with a new LeafNode.
        /// </summary>
        public void Node(LeafNode node) {
            Presence.NodeSet = true;
            this.node = node;
        }

        /// <summary>
        /// Fills fields from the protocol stream: loops over field headers until the Stop type,
        /// with ID 0 expecting a string and ID 1 a struct. A field whose ID is unknown or whose
        /// wire type does not match is skipped whole, so the reader stays aligned on the next
        /// header instead of misreading bytes.
        /// </summary>
        public void Read(TProtocol iprot) {
            // Depth is raised before any reading and lowered in finally, so it stays balanced even
            // when a nested Read throws; the protocol uses this counter to limit how deeply
            // structs nest.
            iprot.IncrementRecursionDepth();
            try {
                iprot.ReadStructBegin();
                while (true) {
                    var field = iprot.ReadFieldBegin();
                    if (field.Type == TType.Stop) {
                        break;
                    }
                    switch (field.ID) {
                        case 0:
                            if (field.Type == TType.String) {
                                Name(iprot.ReadString());
                            } else {
                                TProtocolUtil.Skip(iprot, field.Type);
                            }
                            break;
                        case 1:
                            if (field.Type == TType.Struct) {
                                // A new LeafNode is installed through the setter, raising NodeSet,
                                // and then reads its own fields from the same stream, one
                                // recursion level deeper.
                                Node(new LeafNode());
                                Node().Read(iprot);
                            } else {
                                TProtocolUtil.Skip(iprot, field.Type);
                            }
                            break;
                        default:
                            TProtocolUtil.Skip(iprot, field.Type);
                            break;
                    }
                    // Every field header is closed here, skipped ones included, before the next
                    // ReadFieldBegin.
                    iprot.ReadFieldEnd();
                }
                iprot.ReadStructEnd();
            } finally {
                iprot.DecrementRecursionDepth();
            }
        }

        /// <summary>
        /// Writes the struct header, then at most one field, then Stop and struct end. NameSet
        /// decides the branch: when it is raised the node is never written even if NodeSet is also
        /// raised, and a null name then leaves no field at all. Example: after Name(null) and
        /// Node(x), the output holds only the header and Stop.
        /// </summary>
        public void Write(TProtocol oprot) {
            oprot.IncrementRecursionDepth();
            try {
                var struct1 = new TStruct("get_coverage_args");
                oprot.WriteStructBegin(struct1);
                // A single TField value is reused for the header; default gives zeroed members
                // that are filled in just before WriteFieldBegin.
                var tfield = default(TField);
                if (Presence.NameSet) {
                    if (Name() != null) {
                        tfield.Name = "request_id";
                        tfield.Type = TType.String;
                        tfield.ID = 0;
                        oprot.WriteFieldBegin(tfield);
                        oprot.WriteString(Name());
                        oprot.WriteFieldEnd();
                    }
                } else if (Presence.NodeSet && Node() != null) {
                    tfield.Name = "request";
                    tfield.Type = TType.Struct;
                    tfield.ID = 1;
                    oprot.WriteFieldBegin(tfield);
                    Node().Write(oprot);
                    oprot.WriteFieldEnd();
                }
                // The Stop marker is what the matching Read loop waits for; without it a reader
                // would go on into the bytes that follow this struct.
                oprot.WriteFieldStop();
                oprot.WriteStructEnd();
            } finally {
                oprot.DecrementRecursionDepth();
            }
        }

        /// <summary>
        /// Same flag-and-separator pattern as Write's checks, but unlike Write it prints both
        /// fields when both are present, and the name is appended as is rather than through a null
        /// placeholder.
        /// </summary>
        public override string ToString() {
            var stringBuilder = new StringBuilder("get_coverage_args(");
            var flag = true;
            if (Name() != null) {
                if (Presence.NameSet) {
                    if (!flag) {
                        stringBuilder.Append(", ");
                    }
                    flag = false;
                    stringBuilder.Append(StringTable.aox(-194651259));
                    stringBuilder.Append(Name());
                }
            }
            if (Node() != null && Presence.NodeSet) {
                if (!flag) {
                    stringBuilder.Append(", ");
                }
                flag = false;
                stringBuilder.Append(StringTable.aox(-194651243));
                stringBuilder.Append(Node() == null ? "<null>" : Node().ToString());
            }
            stringBuilder.Append(')');
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Presence bits for NamedValue, raised by its two setters and read by Write and ToString.
        /// </summary>
        [Serializable]
        public struct NamedValueFlags {
            public bool NameSet;

            public bool NodeSet;
        }
    }

    /// <summary>
    /// Struct with no fields: Read discards whatever fields arrive and Write emits only a header
    /// and Stop marker.
    /// </summary>
    [Serializable]
    internal sealed class EmptyResult : TAbstractBase, TBase {
        public void Read(TProtocol iprot) {
            iprot.IncrementRecursionDepth();
            try {
                iprot.ReadStructBegin();
                while (true) {
                    var field = iprot.ReadFieldBegin();
                    if (field.Type == TType.Stop) {
                        break;
                    }
                    // Each field is skipped by its wire type, so a sender that includes fields
                    // still leaves the stream positioned just past this struct.
                    TProtocolUtil.Skip(iprot, field.Type);
                    iprot.ReadFieldEnd();
                }
                iprot.ReadStructEnd();
            } finally {
                iprot.DecrementRecursionDepth();
            }
        }

        public void Write(TProtocol oprot) {
            oprot.IncrementRecursionDepth();
            try {
                // The struct name is written into the header only; a reader going by field IDs
                // does not depend on it.
                var struct1 = new TStruct(StringTable.aox(-194644196));
                oprot.WriteStructBegin(struct1);
                oprot.WriteFieldStop();
                oprot.WriteStructEnd();
            } finally {
                oprot.DecrementRecursionDepth();
            }
        }

        public override string ToString() {
            // ToString yields the looked-up prefix followed by ")" and never any field text.
            var stringBuilder = new StringBuilder(StringTable.aox(-194644099));
            stringBuilder.Append(')');
            return stringBuilder.ToString();
        }
    }

    /// <summary>
    /// Carries a title string in field 1 and a map from string keys to string lists in field 2;
    /// unlike the one-of types, Write emits each field independently, so both can appear together.
    /// </summary>
    [Serializable]
    internal sealed class BinaryStoreArgs : TAbstractBase, TBase {
        private string title;

        /// <summary>
        /// Each value list keeps the element order it was read or given in.
        /// </summary>
        private Dictionary<string, List<string>> entries;

        public PageIndexFlags Presence;

        public string Title() {
            return title;
        }

        public void Title(string title) {
            Presence.TitleSet = true;
            this.title = title;
        }

        public Dictionary<string, List<string>> Entries() {
            return entries;
        }

        /// <summary>
        /// Stores the caller's dictionary reference, not a copy, so changes made afterwards by the
        /// caller show up in Write and ToString.
        /// </summary>
        public void Entries(Dictionary<string, List<string>> entries) {
            Presence.EntriesSet = true;
            this.entries = entries;
        }

        /// <summary>
        /// Same loop as the other Read methods, here with ID 1 expecting a string and ID 2 a map of
        /// string to list of string.
        /// </summary>
        public void Read(TProtocol iprot) {
            iprot.IncrementRecursionDepth();
            try {
                iprot.ReadStructBegin();
                while (true) {
                    var field = iprot.ReadFieldBegin();
                    if (field.Type == TType.Stop) {
                        break;
                    }
                    switch (field.ID) {
                        case 1:
                            if (field.Type == TType.String) {
                                Title(iprot.ReadString());
                            } else {
                                TProtocolUtil.Skip(iprot, field.Type);
                            }
                            break;
                        case 2:
                            if (field.Type == TType.Map) {
                                // A new empty dictionary replaces any earlier one before the map
                                // is read, so prior entries are discarded; a map with count 0
                                // leaves an empty but present dictionary.
                                Entries(new Dictionary<string, List<string>>());
                                var map = iprot.ReadMapBegin();
                                // Each map entry is a key string followed by a list header and
                                // that many strings. Example: count 2 with "a" mapped to ["x","y"]
                                // and "b" mapped to [] yields two keys, "b" mapping to an empty
                                // list.
                                for (var num = 0; num < map.Count; num++) {
                                    var str = iprot.ReadString();
                                    var tList = new List<string>();
                                    var list = iprot.ReadListBegin();
                                    for (var i = 0; i < list.Count; i++) {
                                        var str1 = iprot.ReadString();
                                        tList.Add(str1);
                                    }
                                    iprot.ReadListEnd();
                                    // Indexer assignment rather than Add, so a repeated key lets
                                    // the later list replace the earlier one instead of throwing.
                                    Entries()[str] = tList;
                                }
                                iprot.ReadMapEnd();
                            } else {
                                TProtocolUtil.Skip(iprot, field.Type);
                            }
                            break;
                        default:
                            TProtocolUtil.Skip(iprot, field.Type);
                            break;
                    }
                    iprot.ReadFieldEnd();
                }
                iprot.ReadStructEnd();
            } finally {
                iprot.DecrementRecursionDepth();
            }
        }

        /// <summary>
        /// Writes the header, then title and entries each only when non-null and flagged, then
        /// Stop.
        /// </summary>
        public void Write(TProtocol oprot) {
            oprot.IncrementRecursionDepth();
            try {
                var struct1 = new TStruct("Document");
                oprot.WriteStructBegin(struct1);
                var tfield = default(TField);
                // Here the value test comes before the flag test; both must pass for the field to
                // be written.
                if (Title() != null && Presence.TitleSet) {
                    tfield.Name = "fileName";
                    tfield.Type = TType.String;
                    tfield.ID = 1;
                    oprot.WriteFieldBegin(tfield);
                    oprot.WriteString(Title());
                    oprot.WriteFieldEnd();
                }
                if (Entries() != null && Presence.EntriesSet) {
                    tfield.Name = "additional_metadata";
                    tfield.Type = TType.Map;
                    tfield.ID = 2;
                    oprot.WriteFieldBegin(tfield);
                    // The map header declares String keys, List values and the entry count, which
                    // the reader uses to know how many key/list pairs follow.
                    oprot.WriteMapBegin(new TMap(TType.String, TType.List, Entries().Count));
                    // Keys are written in the dictionary's enumeration order, and each value gets
                    // its own list header with element type and count before its strings.
                    foreach (var str in Entries().Keys) {
                        oprot.WriteString(str);
                        oprot.WriteListBegin(new TList(TType.String, Entries()[str].Count));
                        foreach (var str1 in Entries()[str]) {
                            oprot.WriteString(str1);
                        }
                        oprot.WriteListEnd();
                    }
                    oprot.WriteMapEnd();
                    oprot.WriteFieldEnd();
                }
                oprot.WriteFieldStop();
                oprot.WriteStructEnd();
            } finally {
                oprot.DecrementRecursionDepth();
            }
        }

        public override string ToString() {
            // Example: with only Title("a.txt") assigned the result is "Document(FileName:
            // a.txt)"; with entries also assigned, ", Additional_metadata: " and the dictionary's
            // own ToString text follow before ")".
            var stringBuilder = new StringBuilder("Document(");
            var flag = true;
            if (Title() != null) {
                if (Presence.TitleSet) {
                    if (!flag) {
                        stringBuilder.Append(", ");
                    }
                    flag = false;
                    stringBuilder.Append("FileName: ");
                    stringBuilder.Append(Title());
                }
            }
            if (Entries() != null && Presence.EntriesSet) {
                if (!flag) {
                    stringBuilder.Append(", ");
                }
                flag = false;
                stringBuilder.Append("Additional_metadata: ");
                stringBuilder.Append(Entries());
            }
            stringBuilder.Append(')');
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Presence bits for BinaryStoreArgs, raised by its setters and read by Write and ToString.
        /// </summary>
        [Serializable]
        public struct PageIndexFlags {
            public bool TitleSet;

            public bool EntriesSet;
        }
    }

    /// <summary>
    /// Holds an Endpoint in field 0 and a LeafNode in field 1; Read accepts both, while Write emits
    /// at most one.
    /// </summary>
    [Serializable]
    internal sealed class BinaryStoreResult : TAbstractBase, TBase {
        private Endpoint endpoint;

        private LeafNode node;

        public ItemEntryFlags Presence;

        public Endpoint Endpoint() {
            return endpoint;
        }

        /// <summary>
        /// Raises EndpointSet even for null, which in Write suppresses the node field.
        /// </summary>
        public void Endpoint(Endpoint endpoint) {
            Presence.EndpointSet = true;
            this.endpoint = endpoint;
        }

        public LeafNode Node() {
            return node;
        }

        public void Node(LeafNode node) {
            Presence.NodeSet = true;
            this.node = node;
        }

        /// <summary>
        /// Both IDs expect a struct; each nested object is created, stored through its setter and
        /// then read from the same stream.
        /// </summary>
        public void Read(TProtocol iprot) {
            iprot.IncrementRecursionDepth();
            try {
                iprot.ReadStructBegin();
                while (true) {
                    var field = iprot.ReadFieldBegin();
                    if (field.Type == TType.Stop) {
                        break;
                    }
                    switch (field.ID) {
                        case 0:
                            if (field.Type == TType.Struct) {
                                // The Endpoint is stored before reading, so if its Read throws,
                                // this object still holds the partly filled instance with
                                // EndpointSet raised.
                                Endpoint(new Endpoint());
                                Endpoint().Read(iprot);
                            } else {
                                TProtocolUtil.Skip(iprot, field.Type);
                            }
                            break;
                        case 1:
                            if (field.Type == TType.Struct) {
                                Node(new LeafNode());
                                Node().Read(iprot);
                            } else {
                                TProtocolUtil.Skip(iprot, field.Type);
                            }
                            break;
                        default:
                            TProtocolUtil.Skip(iprot, field.Type);
                            break;
                    }
                    iprot.ReadFieldEnd();
                }
                iprot.ReadStructEnd();
            } finally {
                iprot.DecrementRecursionDepth();
            }
        }

        /// <summary>
        /// One-of writing as in NamedValue: the endpoint branch takes priority over the node.
        /// </summary>
        public void Write(TProtocol oprot) {
            oprot.IncrementRecursionDepth();
            try {
                var struct1 = new TStruct(StringTable.aox(-194644285));
                oprot.WriteStructBegin(struct1);
                var tfield = default(TField);
                // When EndpointSet is raised the node is never written, and a null endpoint then
                // produces a struct with only the Stop marker.
                if (Presence.EndpointSet) {
                    if (Endpoint() != null) {
                        tfield.Name = "request_id";
                        tfield.Type = TType.Struct;
                        tfield.ID = 0;
                        oprot.WriteFieldBegin(tfield);
                        Endpoint().Write(oprot);
                        oprot.WriteFieldEnd();
                    }
                } else if (Presence.NodeSet && Node() != null) {
                    tfield.Name = "request";
                    tfield.Type = TType.Struct;
                    tfield.ID = 1;
                    oprot.WriteFieldBegin(tfield);
                    Node().Write(oprot);
                    oprot.WriteFieldEnd();
                }
                oprot.WriteFieldStop();
                oprot.WriteStructEnd();
            } finally {
                oprot.DecrementRecursionDepth();
            }
        }

        /// <summary>
        /// Prints each present, non-null field with its label, separated by ", ", inside the
        /// looked-up prefix and ")".
        /// </summary>
        public override string ToString() {
            var stringBuilder = new StringBuilder(StringTable.aox(-194644264));
            var flag = true;
            if (Endpoint() != null) {
                if (Presence.EndpointSet) {
                    if (!flag) {
                        stringBuilder.Append(", ");
                    }
                    flag = false;
                    stringBuilder.Append(StringTable.aox(-194651259));
                    stringBuilder.Append(Endpoint() == null ? "<null>" : Endpoint().ToString());
                }
            }
            if (Node() != null && Presence.NodeSet) {
                if (!flag) {
                    stringBuilder.Append(", ");
                }
                flag = false;
                stringBuilder.Append(StringTable.aox(-194651243));
                stringBuilder.Append(Node() == null ? "<null>" : Node().ToString());
            }
            stringBuilder.Append(')');
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Presence bits for BinaryStoreResult; EndpointSet also decides which field Write chooses.
        /// </summary>
        [Serializable]
        public struct ItemEntryFlags {
            public bool EndpointSet;

            public bool NodeSet;
        }
    }

    /// <summary>
    /// Argument struct with no fields: reading discards all fields, writing emits only a header and
    /// Stop.
    /// </summary>
    [Serializable]
    internal sealed class InvokeRequestArgs : TAbstractBase, TBase {
        public void Read(TProtocol iprot) {
            iprot.IncrementRecursionDepth();
            try {
                iprot.ReadStructBegin();
                while (true) {
                    var field = iprot.ReadFieldBegin();
                    if (field.Type == TType.Stop) {
                        break;
                    }
                    // Unknown fields are consumed rather than rejected, so any payload still
                    // leaves the stream aligned.
                    TProtocolUtil.Skip(iprot, field.Type);
                    iprot.ReadFieldEnd();
                }
                iprot.ReadStructEnd();
            } finally {
                iprot.DecrementRecursionDepth();
            }
        }

        public void Write(TProtocol oprot) {
            oprot.IncrementRecursionDepth();
            try {
                var struct1 = new TStruct("get_name_args");
                oprot.WriteStructBegin(struct1);
                oprot.WriteFieldStop();
                oprot.WriteStructEnd();
            } finally {
                oprot.DecrementRecursionDepth();
            }
        }

        public override string ToString() {
            var stringBuilder = new StringBuilder("get_name_args(");
            stringBuilder.Append(')');
            return stringBuilder.ToString();
        }
    }

    /// <summary>
    /// Holds a bool in field 0 and a LeafNode in field 1, written as a one-of with the bool taking
    /// priority.
    /// </summary>
    [Serializable]
    internal sealed class EnabledEntry : TAbstractBase, TBase {
        /// <summary>
        /// Defaults to false until set; EnabledSet, not this value, tells whether it was assigned.
        /// </summary>
        private bool enabled;

        private LeafNode node;

        public EnabledEntryFlags Presence;

        public bool Enabled() {
            return enabled;
        }

        public void Enabled(bool enabled) {
            Presence.EnabledSet = true;
            this.enabled = enabled;
        }

        public LeafNode Node() {
            return node;
        }

        public void Node(LeafNode node) {
            Presence.NodeSet = true;
            this.node = node;
        }

        /// <summary>
        /// ID 0 expects a Bool and ID 1 a struct; mismatched types and unknown IDs are skipped.
        /// </summary>
        public void Read(TProtocol iprot) {
            iprot.IncrementRecursionDepth();
            try {
                iprot.ReadStructBegin();
                while (true) {
                    var field = iprot.ReadFieldBegin();
                    if (field.Type == TType.Stop) {
                        break;
                    }
                    switch (field.ID) {
                        case 0:
                            if (field.Type == TType.Bool) {
                                Enabled(iprot.ReadBool());
                            } else {
                                TProtocolUtil.Skip(iprot, field.Type);
                            }
                            break;
                        case 1:
                            if (field.Type == TType.Struct) {
                                Node(new LeafNode());
                                Node().Read(iprot);
                            } else {
                                TProtocolUtil.Skip(iprot, field.Type);
                            }
                            break;
                        default:
                            TProtocolUtil.Skip(iprot, field.Type);
                            break;
                    }
                    iprot.ReadFieldEnd();
                }
                iprot.ReadStructEnd();
            } finally {
                iprot.DecrementRecursionDepth();
            }
        }

        public void Write(TProtocol oprot) {
            oprot.IncrementRecursionDepth();
            try {
                var struct1 = new TStruct(StringTable.aox(-194644377));
                oprot.WriteStructBegin(struct1);
                var tfield = default(TField);
                // A bool cannot be null, so EnabledSet alone decides; once raised, the node is
                // skipped even if present. Example: Enabled(false) still writes a Bool field
                // holding false, since the flag, not the value, marks presence.
                if (Presence.EnabledSet) {
                    tfield.Name = "request_id";
                    tfield.Type = TType.Bool;
                    tfield.ID = 0;
                    oprot.WriteFieldBegin(tfield);
                    oprot.WriteBool(Enabled());
                    oprot.WriteFieldEnd();
                } else if (Presence.NodeSet && Node() != null) {
                    tfield.Name = "request";
                    tfield.Type = TType.Struct;
                    tfield.ID = 1;
                    oprot.WriteFieldBegin(tfield);
                    Node().Write(oprot);
                    oprot.WriteFieldEnd();
                }
                oprot.WriteFieldStop();
                oprot.WriteStructEnd();
            } finally {
                oprot.DecrementRecursionDepth();
            }
        }

        public override string ToString() {
            var stringBuilder = new StringBuilder(StringTable.aox(-194644353));
            var flag = true;
            // No null test is needed for the bool, only the flag.
            if (Presence.EnabledSet) {
                if (!flag) {
                    stringBuilder.Append(", ");
                }
                flag = false;
                stringBuilder.Append(StringTable.aox(-194651259));
                // StringBuilder.Append(bool) writes "True" or "False".
                stringBuilder.Append(Enabled());
            }
            if (Node() != null && Presence.NodeSet) {
                if (!flag) {
                    stringBuilder.Append(", ");
                }
                flag = false;
                stringBuilder.Append(StringTable.aox(-194651243));
                stringBuilder.Append(Node() == null ? "<null>" : Node().ToString());
            }
            stringBuilder.Append(')');
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Presence bits for EnabledEntry; EnabledSet also decides which field Write chooses.
        /// </summary>
        [Serializable]
        public struct EnabledEntryFlags {
            public bool EnabledSet;

            public bool NodeSet;
        }
    }

    /// <summary>
    /// Another struct with no fields, read by skipping every field and written as a bare header and
    /// Stop.
    /// </summary>
    [Serializable]
    internal sealed class EmptyMarker : TAbstractBase, TBase {
        public void Read(TProtocol iprot) {
            iprot.IncrementRecursionDepth();
            try {
                iprot.ReadStructBegin();
                while (true) {
                    var field = iprot.ReadFieldBegin();
                    if (field.Type == TType.Stop) {
                        break;
                    }
                    // Skipping by wire type consumes nested structs, lists and maps whole.
                    TProtocolUtil.Skip(iprot, field.Type);
                    iprot.ReadFieldEnd();
                }
                iprot.ReadStructEnd();
            } finally {
                iprot.DecrementRecursionDepth();
            }
        }

        public void Write(TProtocol oprot) {
            oprot.IncrementRecursionDepth();
            try {
                var struct1 = new TStruct(StringTable.aox(-194644394));
                oprot.WriteStructBegin(struct1);
                oprot.WriteFieldStop();
                oprot.WriteStructEnd();
            } finally {
                oprot.DecrementRecursionDepth();
            }
        }

        public override string ToString() {
            // The prefix comes from StringTable; only ")" is added, as there are no fields.
            var stringBuilder = new StringBuilder(StringTable.aox(-194644562));
            stringBuilder.Append(')');
            return stringBuilder.ToString();
        }
    }

    [Serializable]
    internal sealed partial class CacheEntry : TAbstractBase, TBase {
        /// <summary>
        /// Each of the four string fields has a getter and a setter that raises its own presence
        /// bit.
        /// </summary>
        private string title;

        private string subtitle;

        private string author;

        private string summary;

        /// <summary>
        /// String-to-string map; the setter keeps the caller's reference.
        /// </summary>
        private Dictionary<string, string> tags;

        /// <summary>
        /// List of strings; the setter keeps the caller's reference.
        /// </summary>
        private List<string> keywords;

        /// <summary>
        /// Bits are named by position rather than by field: HasFirst through HasFourth follow
        /// title, subtitle, author and summary, HasValues tracks tags and HasItems tracks keywords.
        /// </summary>
        public CacheEntryFlags Presence;

        public string Title() {
            return title;
        }

        public void Title(string title) {
            // HasFirst belongs to the title; the positional name is easy to mismatch when adding
            // fields.
            Presence.HasFirst = true;
            this.title = title;
        }

        public string Subtitle() {
            return subtitle;
        }

        public void Subtitle(string subtitle) {
            Presence.HasSecond = true;
            this.subtitle = subtitle;
        }

        public string Author() {
            return author;
        }

        public void Author(string author) {
            Presence.HasThird = true;
            this.author = author;
        }

        public string Summary() {
            return summary;
        }

        public void Summary(string summary) {
            Presence.HasFourth = true;
            this.summary = summary;
        }

        public Dictionary<string, string> Tags() {
            return tags;
        }

        /// <summary>
        /// Raises HasValues and stores the dictionary itself; no copy is made, so later changes by
        /// the caller are visible through Tags().
        /// </summary>
        public void Tags(Dictionary<string, string> tags) {
            Presence.HasValues = true;
            this.tags = tags;
        }

        public List<string> Keywords() {
            return keywords;
        }

        /// <summary>
        /// Raises HasItems and stores the list itself; no copy is made, so later changes by the
        /// caller are visible through Keywords().
        /// </summary>
        public void Keywords(List<string> keywords) {
            Presence.HasItems = true;
            this.keywords = keywords;
        }
    }
}
