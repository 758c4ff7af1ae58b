using System;
using System.Collections.Generic;
using System.IO;

namespace QualeRo.Utils.Central
{
    /// <summary>
    /// One file of a Central transfer batch. TransferFunction takes (FileId, File, handler) for a
    /// project file and (TransferUrl, File, handler) for a generic artifact; OnFileTransfer, when
    /// set, receives a downloaded file's contents.
    /// </summary>
    internal class CentralTransferItem
    {
        public CentralTransferItemType TransferType { get; set; }

        public string TransferUrl { get; set; }

        public int FileId { get; set; }

        public long Size { get; set; }

        /// <summary>
        /// Paths, relative to File's folder, that the contents are written to on download.
        /// </summary>
        public List<string> Filenames { get; set; }

        public FileInfo File { get; set; }

        public Delegate TransferFunction { get; set; }

        public CentralFileTransfer.OnDownloadFile OnFileTransfer { get; set; }
    }
}
