/*
 * The stored version of one uploaded geoscience object. A Thrift struct of the local service:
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
    /// Holds six values for one stored object and serialises them onto a Thrift protocol. Each
    /// property setter stores its value and raises the matching __isset flag, and WriteAsync reads
    /// back through the getters. It writes a field only when its flag is raised and its value is
    /// not null, in ID order 1 to 6, between a struct header and a stop marker. created_by is
    /// written as a nested struct by the EvoUser's own WriteAsync. The protocol's recursion depth
    /// is raised for the whole write and lowered in a finally block, so a failed or cancelled write
    /// still leaves it balanced.
    /// </summary>
    internal class GeoscienceObjectMetadata
    {
        private string _object_path;
        private string _object_id;
        private string _version_id;
        private string _created_at;
        /// <summary>
        /// The one nested struct here; its bytes come from its own WriteAsync, placed inside this
        /// struct's field 5.
        /// </summary>
        private EvoUser _created_by;
        private string _etag;

        /// <summary>
        /// Public, so a caller can clear a flag directly to leave a field out without resetting its
        /// value. All flags start false, so a new instance writes an empty struct.
        /// </summary>
        public Isset __isset;
        public struct Isset
        {
            public bool object_path;
            public bool object_id;
            public bool version_id;
            public bool created_at;
            public bool created_by;
            public bool etag;
        }

        public string Object_path
        {
            get
            {
                return _object_path;
            }
            set
            {
                __isset.object_path = true;
                this._object_path = value;
            }
        }

        public string Object_id
        {
            get
            {
                return _object_id;
            }
            set
            {
                __isset.object_id = true;
                this._object_id = value;
            }
        }

        public string Version_id
        {
            get
            {
                return _version_id;
            }
            set
            {
                __isset.version_id = true;
                this._version_id = value;
            }
        }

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

        public string Etag
        {
            get
            {
                return _etag;
            }
            set
            {
                __isset.etag = true;
                this._etag = value;
            }
        }

        public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
        {
            oprot.IncrementRecursionDepth();
            try
            {
                var struc = new TStruct("GeoscienceObjectMetadata");
                await oprot.WriteStructBeginAsync(struc, cancellationToken);
                // A field is written only if both tests hold. For example, Object_path set to
                // "a/b" writes field 1, while Object_path set to null raises the flag but writes
                // nothing.
                if (Object_path != null && __isset.object_path)
                {
                    await oprot.WriteFieldBeginAsync(new TField("object_path", TType.String, 1), cancellationToken);
                    await oprot.WriteStringAsync(Object_path, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Object_id != null && __isset.object_id)
                {
                    await oprot.WriteFieldBeginAsync(new TField("object_id", TType.String, 2), cancellationToken);
                    await oprot.WriteStringAsync(Object_id, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Version_id != null && __isset.version_id)
                {
                    await oprot.WriteFieldBeginAsync(new TField("version_id", TType.String, 3), cancellationToken);
                    await oprot.WriteStringAsync(Version_id, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Created_at != null && __isset.created_at)
                {
                    await oprot.WriteFieldBeginAsync(new TField("created_at", TType.String, 4), cancellationToken);
                    await oprot.WriteStringAsync(Created_at, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Created_by != null && __isset.created_by)
                {
                    // Type Struct marks field 5's payload as a whole nested struct, whose bytes
                    // come from Created_by.WriteAsync between this field's begin and end.
                    await oprot.WriteFieldBeginAsync(new TField("created_by", TType.Struct, 5), cancellationToken);
                    await Created_by.WriteAsync(oprot, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Etag != null && __isset.etag)
                {
                    await oprot.WriteFieldBeginAsync(new TField("etag", TType.String, 6), cancellationToken);
                    await oprot.WriteStringAsync(Etag, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                // The stop marker ends the field list for a reader. It is written even when no
                // field was, so an instance with no flags raised still forms a valid empty struct.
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
