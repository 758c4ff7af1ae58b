/*
 * One file for a progress bar to move. Object files go to or from a workspace folder, blob files
 * to or from their own URL. TransferFunction holds an EvoFileTransfer.TransferObjectFile or
 * TransferBlobFile delegate, and OnFileTransfer the optional EvoFileTransfer.OnDownloadObjectFile or
 * OnDownloadBlobFile run on the downloaded bytes; both are cast back when used.
 */
using System;
using Garsavia.Evo.Client.API;

namespace QualeRo.Utils.Evo
{
    internal class EvoTransferItem
    {
        public string FileName { get; set; }
        public string Folder { get; set; }
        public string WorkspaceUUID { get; set; }
        public string ObjectID { get; set; }
        public string TransferUrl { get; set; }
        public long Size { get; set; }
        public EvoTransferItemType TransferType { get; set; }
        public EvoHttpMethodType HttpMethod { get; set; }
        public Delegate TransferFunction { get; set; }
        public Delegate OnFileTransfer { get; set; }
    }
}
