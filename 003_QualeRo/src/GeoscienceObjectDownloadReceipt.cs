/*
 * A download that started: its status and the folder to poll. A Thrift struct of the local
 * service: fields are numbered from 1 in the order written, a setter raises the field's __isset
 * flag, and WriteAsync sends only flagged fields.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Thrift.Protocol;
using Thrift.Protocol.Entities;

namespace QualeRo
{
    /// <summary>
    /// Carries a transfer status, a path string and a list of file names, sent outward by
    /// WriteAsync as fields 1 to 3.
    /// </summary>
    internal class GeoscienceObjectDownloadReceipt
    {
        private GeoscienceObjectTransferCompletionStatus _status;
        private string _downloadpath;
        private List<string> _files;

        public Isset __isset;
        public struct Isset
        {
            public bool status;
            public bool downloadpath;
            public bool files;
        }

        public GeoscienceObjectTransferCompletionStatus Status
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

        public string Downloadpath
        {
            get
            {
                return _downloadpath;
            }
            set
            {
                __isset.downloadpath = true;
                this._downloadpath = value;
            }
        }

        /// <summary>
        /// Files keeps the caller's list instance; its contents are only read when WriteAsync runs.
        /// </summary>
        public List<string> Files
        {
            get
            {
                return _files;
            }
            set
            {
                __isset.files = true;
                this._files = value;
            }
        }

        /// <summary>
        /// Writes the header, the flagged fields in id order, the stop marker and the struct end,
        /// restoring the recursion depth in finally even if a write throws.
        /// </summary>
        public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
        {
            oprot.IncrementRecursionDepth();
            try
            {
                var struc = new TStruct("GeoscienceObjectDownloadReceipt");
                await oprot.WriteStructBeginAsync(struc, cancellationToken);
                // Status has no null check, only its flag: an unset Status omits field 1, while a
                // set one is cast to int and written as I32, so its numeric value goes on the wire
                // rather than a name.
                if (__isset.status)
                {
                    await oprot.WriteFieldBeginAsync(new TField("status", TType.I32, 1), cancellationToken);
                    await oprot.WriteI32Async((int)Status, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                // Downloadpath is field 2 and, like Files, is dropped when null even if flagged.
                if (Downloadpath != null && __isset.downloadpath)
                {
                    await oprot.WriteFieldBeginAsync(new TField("downloadpath", TType.String, 2), cancellationToken);
                    await oprot.WriteStringAsync(Downloadpath, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Files != null && __isset.files)
                {
                    await oprot.WriteFieldBeginAsync(new TField("files", TType.List, 3), cancellationToken);
                    // The header gives TType.String and Files.Count, and exactly that many strings
                    // follow; an empty list writes a count of 0 and still sends field 3.
                    await oprot.WriteListBeginAsync(new TList(TType.String, Files.Count), cancellationToken);
                    foreach (string _iter0 in Files)
                    {
                        await oprot.WriteStringAsync(_iter0, cancellationToken);
                    }
                    await oprot.WriteListEndAsync(cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                // Ends the field list; a reader stops at this marker.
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
