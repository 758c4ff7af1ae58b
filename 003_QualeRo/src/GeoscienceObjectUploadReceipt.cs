/*
 * An upload that started: its status, hub, organisation and the folder to poll. A Thrift struct of
 * the local service: fields are numbered from 1 in the order written, a setter raises the field's
 * __isset flag, and WriteAsync sends only flagged fields.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Thrift.Protocol;
using Thrift.Protocol.Entities;

namespace QualeRo
{
    /// <summary>
    /// Describes a started upload — status, hub code, organisation UUID, upload path and a list of
    /// per-file remote records — and writes it to a Thrift protocol. Each setter raises its __isset
    /// flag. WriteAsync writes field 1 whenever its flag is set, and fields 2 to 5 only when
    /// flagged and non-null, then a stop marker. The list elements are written by
    /// GeoscienceObjectUploadFileRemoteInfo.WriteAsync, which emits an empty struct. Recursion
    /// depth is raised for the write and lowered in finally.
    /// </summary>
    internal class GeoscienceObjectUploadReceipt
    {
        /// <summary>
        /// Defaults to Unknown (0). Because Status is a value type, whether it is sent depends only
        /// on __isset.status.
        /// </summary>
        private GeoscienceObjectTransferCompletionStatus _status;
        private string _hubCode;
        private string _organizationUUID;
        private string _uploadPath;
        /// <summary>
        /// Each element writes only a struct header and stop marker, so the list conveys no more
        /// than its element count.
        /// </summary>
        private List<GeoscienceObjectUploadFileRemoteInfo> _fileRemoteInfos;

        public Isset __isset;
        public struct Isset
        {
            public bool status;
            public bool hubCode;
            public bool organizationUUID;
            public bool uploadPath;
            public bool fileRemoteInfos;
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

        public string HubCode
        {
            get
            {
                return _hubCode;
            }
            set
            {
                __isset.hubCode = true;
                this._hubCode = value;
            }
        }

        public string OrganizationUUID
        {
            get
            {
                return _organizationUUID;
            }
            set
            {
                __isset.organizationUUID = true;
                this._organizationUUID = value;
            }
        }

        public string UploadPath
        {
            get
            {
                return _uploadPath;
            }
            set
            {
                __isset.uploadPath = true;
                this._uploadPath = value;
            }
        }

        public List<GeoscienceObjectUploadFileRemoteInfo> FileRemoteInfos
        {
            get
            {
                return _fileRemoteInfos;
            }
            set
            {
                __isset.fileRemoteInfos = true;
                this._fileRemoteInfos = value;
            }
        }

        public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
        {
            oprot.IncrementRecursionDepth();
            try
            {
                var struc = new TStruct("GeoscienceObjectUploadReceipt");
                await oprot.WriteStructBeginAsync(struc, cancellationToken);
                // For example, Status = InProgress writes I32 1 as field 1. A receipt built
                // without assigning Status leaves field 1 out of the output entirely, rather than
                // sending Unknown.
                if (__isset.status)
                {
                    await oprot.WriteFieldBeginAsync(new TField("status", TType.I32, 1), cancellationToken);
                    await oprot.WriteI32Async((int)Status, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (HubCode != null && __isset.hubCode)
                {
                    await oprot.WriteFieldBeginAsync(new TField("hubCode", TType.String, 2), cancellationToken);
                    await oprot.WriteStringAsync(HubCode, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (OrganizationUUID != null && __isset.organizationUUID)
                {
                    await oprot.WriteFieldBeginAsync(new TField("organizationUUID", TType.String, 3), cancellationToken);
                    await oprot.WriteStringAsync(OrganizationUUID, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (UploadPath != null && __isset.uploadPath)
                {
                    await oprot.WriteFieldBeginAsync(new TField("uploadPath", TType.String, 4), cancellationToken);
                    await oprot.WriteStringAsync(UploadPath, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (FileRemoteInfos != null && __isset.fileRemoteInfos)
                {
                    await oprot.WriteFieldBeginAsync(new TField("fileRemoteInfos", TType.List, 5), cancellationToken);
                    // The header fixes the element count from FileRemoteInfos.Count before any
                    // element, and an empty list still sends a header with count 0. Each element
                    // must be non-null, since its own WriteAsync is called.
                    await oprot.WriteListBeginAsync(new TList(TType.Struct, FileRemoteInfos.Count), cancellationToken);
                    foreach (GeoscienceObjectUploadFileRemoteInfo _iter0 in FileRemoteInfos)
                    {
                        await _iter0.WriteAsync(oprot, cancellationToken);
                    }
                    await oprot.WriteListEndAsync(cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                // Written after all five optional fields, so a receipt with no flags raised still
                // forms a valid empty struct.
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
