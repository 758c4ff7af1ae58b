/*
 * One licensed feature or licence of a Central server. A Thrift struct of the local service:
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
    /// Serialized as the list elements of CentralServer's Licensed_features and Licenses; the
    /// caller fills it through the setters before WriteAsync runs.
    /// </summary>
    internal class CentralFeature
    {
        private string _name;
        private string _display_name;
        private string _id;
        /// <summary>
        /// Starts at 0, but that default is never sent: only the setter raises max_count, so a
        /// count that was never assigned stays off the wire.
        /// </summary>
        private int _max_count;

        public Isset __isset;
        public struct Isset
        {
            public bool name;
            public bool display_name;
            public bool id;
            public bool max_count;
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

        public int Max_count
        {
            get
            {
                return _max_count;
            }
            set
            {
                // This flag alone decides whether the count is written, since an int cannot be
                // null.
                __isset.max_count = true;
                this._max_count = value;
            }
        }

        public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
        {
            // When called from CentralServer's list loop, this runs one level deeper than the
            // server struct; the finally restores the depth even on failure.
            oprot.IncrementRecursionDepth();
            try
            {
                var struc = new TStruct("CentralFeature");
                await oprot.WriteStructBeginAsync(struc, cancellationToken);
                // String fields need both conditions, so a flagged null is left out, and so is a
                // value whose flag a caller cleared through __isset.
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
                if (Id != null && __isset.id)
                {
                    await oprot.WriteFieldBeginAsync(new TField("id", TType.String, 3), cancellationToken);
                    await oprot.WriteStringAsync(Id, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                // Unlike the string fields, there is no null test here, so a count set to 0 or to
                // a negative number is still written as an I32.
                if (__isset.max_count)
                {
                    await oprot.WriteFieldBeginAsync(new TField("max_count", TType.I32, 4), cancellationToken);
                    await oprot.WriteI32Async(Max_count, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                // Ends this struct so that the next list element starts cleanly after it.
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
