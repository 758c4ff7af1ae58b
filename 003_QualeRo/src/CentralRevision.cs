/*
 * A published revision of a Central branch. A Thrift struct of the local service: fields are
 * numbered from 1 in the order written, a setter raises the field's __isset flag, and WriteAsync
 * sends only flagged fields.
 */
using System.Threading;
using System.Threading.Tasks;
using Thrift.Protocol;
using Thrift.Protocol.Entities;

namespace QualeRo
{
    /// <summary>
    /// Built by the caller and written with WriteAsync; CentralDownloadReceipt sends it as its
    /// field 1, and it nests its branch as field 1 in turn.
    /// </summary>
    internal class CentralRevision
    {
        private CentralBranch _branch;
        private string _id;
        /// <summary>
        /// Date is kept and sent as a string; this class does no date parsing and no format check.
        /// </summary>
        private string _date;
        private string _author;
        private string _note;
        /// <summary>
        /// Stage is likewise a free string, and the class does not restrict it to any set of
        /// values.
        /// </summary>
        private string _stage;

        /// <summary>
        /// Public so a caller can lower a flag to keep a field off the wire, e.g. __isset.note =
        /// false, while Note still returns the stored text.
        /// </summary>
        public Isset __isset;
        public struct Isset
        {
            public bool branch;
            public bool id;
            public bool date;
            public bool author;
            public bool note;
            public bool stage;
        }

        public CentralBranch Branch
        {
            get
            {
                return _branch;
            }
            set
            {
                // Set even when the branch is null; the null test in WriteAsync then leaves field
                // 1 out.
                __isset.branch = true;
                this._branch = value;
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

        public string Date
        {
            get
            {
                return _date;
            }
            set
            {
                __isset.date = true;
                this._date = value;
            }
        }

        public string Author
        {
            get
            {
                return _author;
            }
            set
            {
                __isset.author = true;
                this._author = value;
            }
        }

        public string Note
        {
            get
            {
                return _note;
            }
            set
            {
                __isset.note = true;
                this._note = value;
            }
        }

        public string Stage
        {
            get
            {
                return _stage;
            }
            set
            {
                __isset.stage = true;
                this._stage = value;
            }
        }

        public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
        {
            // Counts this level toward the protocol's depth limit; when reached from a download
            // receipt, this is already one level deep.
            oprot.IncrementRecursionDepth();
            try
            {
                var struc = new TStruct("CentralRevision");
                await oprot.WriteStructBeginAsync(struc, cancellationToken);
                // A branch needs both a non-null value and its flag; if either is missing, the
                // revision is written without field 1.
                if (Branch != null && __isset.branch)
                {
                    await oprot.WriteFieldBeginAsync(new TField("branch", TType.Struct, 1), cancellationToken);
                    // The branch writes its own struct inside this field before the field is
                    // closed.
                    await Branch.WriteAsync(oprot, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                // The five string fields follow in id order 2 to 6; each is written only when it
                // is non-null and flagged, so an empty string still goes out.
                if (Id != null && __isset.id)
                {
                    await oprot.WriteFieldBeginAsync(new TField("id", TType.String, 2), cancellationToken);
                    await oprot.WriteStringAsync(Id, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Date != null && __isset.date)
                {
                    await oprot.WriteFieldBeginAsync(new TField("date", TType.String, 3), cancellationToken);
                    await oprot.WriteStringAsync(Date, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Author != null && __isset.author)
                {
                    await oprot.WriteFieldBeginAsync(new TField("author", TType.String, 4), cancellationToken);
                    await oprot.WriteStringAsync(Author, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Note != null && __isset.note)
                {
                    await oprot.WriteFieldBeginAsync(new TField("note", TType.String, 5), cancellationToken);
                    await oprot.WriteStringAsync(Note, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Stage != null && __isset.stage)
                {
                    // Stage is written as field 6, and renumbering it would break any reader that
                    // matches fields by id.
                    await oprot.WriteFieldBeginAsync(new TField("stage", TType.String, 6), cancellationToken);
                    await oprot.WriteStringAsync(Stage, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                // Closes the field list; a revision with no flagged fields still produces a valid
                // empty struct.
                await oprot.WriteFieldStopAsync(cancellationToken);
                await oprot.WriteStructEndAsync(cancellationToken);
            }
            finally
            {
                // Undoes the increment above even if a nested write failed.
                oprot.DecrementRecursionDepth();
            }
        }
    }
}
