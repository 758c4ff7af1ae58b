/*
 * A branch of a Central project. A Thrift struct of the local service: fields are numbered from 1
 * in the order written, a setter raises the field's __isset flag, and WriteAsync sends only
 * flagged fields.
 */
using System.Threading;
using System.Threading.Tasks;
using Thrift.Protocol;
using Thrift.Protocol.Entities;

namespace QualeRo
{
    internal class CentralBranch
    {
        /// <summary>
        /// Held by reference. Changes made to that CentralProject after assignment appear in the
        /// next write of this branch.
        /// </summary>
        private CentralProject _project;
        private string _id;
        private string _name;
        private string _description;

        /// <summary>
        /// All four flags start false, so a branch with nothing assigned writes only the struct
        /// begin, the stop marker and the struct end.
        /// </summary>
        public Isset __isset;
        public struct Isset
        {
            public bool project;
            public bool id;
            public bool name;
            public bool description;
        }

        public CentralProject Project
        {
            get
            {
                return _project;
            }
            set
            {
                // Setting Project to null raises the flag, yet WriteAsync tests for null, so field
                // 1 is absent rather than written empty.
                __isset.project = true;
                this._project = value;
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
        /// Fields go out in id order 1 to 4, each one only when it is both flagged and non-null,
        /// followed by the stop marker.
        /// </summary>
        public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
        {
            // Counts this struct's nesting level, so the nested Project write below runs one level
            // deeper. The finally restores the count even if a write fails.
            oprot.IncrementRecursionDepth();
            try
            {
                var struc = new TStruct("CentralBranch");
                await oprot.WriteStructBeginAsync(struc, cancellationToken);
                if (Project != null && __isset.project)
                {
                    await oprot.WriteFieldBeginAsync(new TField("project", TType.Struct, 1), cancellationToken);
                    // Whatever CentralProject.WriteAsync emits becomes the value of field 1,
                    // between this field's begin and end. It must therefore write one complete
                    // struct for the field to read back.
                    await Project.WriteAsync(oprot, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Id != null && __isset.id)
                {
                    await oprot.WriteFieldBeginAsync(new TField("id", TType.String, 2), cancellationToken);
                    await oprot.WriteStringAsync(Id, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Name != null && __isset.name)
                {
                    await oprot.WriteFieldBeginAsync(new TField("name", TType.String, 3), cancellationToken);
                    await oprot.WriteStringAsync(Name, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                // A null Description is skipped even when flagged, the same as Id and Name above.
                if (Description != null && __isset.description)
                {
                    await oprot.WriteFieldBeginAsync(new TField("description", TType.String, 4), cancellationToken);
                    await oprot.WriteStringAsync(Description, cancellationToken);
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
