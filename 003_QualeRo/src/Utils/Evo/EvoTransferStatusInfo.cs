/*
 * Keeps process-wide, thread-safe progress for Evo transfers in two static maps keyed by local
 * path: one for downloads and one for uploads. A download is registered with TrackDownloadStatus,
 * which replaces any earlier entry for the path. DownloadTryAddBlob then raises its expected count
 * for each new data block, the two completion calls raise its finished count, and DownloadFileError
 * collects messages.
 * QueryDownloadStatus reports Success once the two counts are equal and InProgress otherwise.
 * Uploads store a whole status object that is registered, replaced and read back. Calls for a path
 * that was never registered do nothing, return false or report Unknown.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Garsavia.Evo.Client.API;
using static System.StringComparer;

namespace QualeRo.Utils.Evo
{
    /// <summary>
    /// Evo Application transfer status info
    /// </summary>
    internal static class EvoTransferStatusInfo
    {
        /// <summary>
        /// Download counters per path. The case-insensitive comparer makes paths that differ only
        /// in letter case, such as "C:\Data\a.json" and "c:\data\A.JSON", share one entry.
        /// </summary>
        private static ConcurrentDictionary<string, EvoDownloadFilesStatus> Downloads = new(InvariantCultureIgnoreCase);

        /// <summary>
        /// Upload statuses per path, matched in the same case-insensitive way; each value is
        /// replaced whole rather than changed in place.
        /// </summary>
        private static ConcurrentDictionary<string, GeoscienceObjectTransferStatus> Uploads = new(InvariantCultureIgnoreCase);

        /// <summary>
        /// Can track the file downloads and blob downloads
        /// </summary>
        public class EvoDownloadFilesStatus
        {
            /// <summary>
            /// Maps each data-block hash already counted to the folder given with it, so that a
            /// hash adds to Total only once per download.
            /// </summary>
            private Dictionary<string, string> _blobHashIdRemoteFolderDict;
            /// <summary>
            /// Guards Total, Downloaded, Errors, ObjectMetadata and the hash map, because
            /// completions and errors can arrive from several threads through the static methods.
            /// </summary>
            private readonly object _updateLock = new();

            /// <summary>
            /// Files to download
            /// </summary>
            public int Total { get; private set; }
            /// <summary>
            /// Files downloaded
            /// </summary>
            public int Downloaded { get; private set; }
            /// <summary>
            /// Errors while downloading
            /// </summary>
            public List<string> Errors { get; private set; }
            /// <summary>
            /// Files metadata
            /// </summary>
            public Dictionary<string, GeoscienceObjectMetadata> ObjectMetadata { get; private set; }

            /// <summary>
            /// Starts with the caller's expected and finished counts; blocks found later raise
            /// Total through TryAddBlob.
            /// </summary>
            public EvoDownloadFilesStatus(int total, int downlaoded)
            {
                Total = total;
                Downloaded = downlaoded;
                Errors = new List<string>();
                _blobHashIdRemoteFolderDict = new Dictionary<string, string>();
                ObjectMetadata = new Dictionary<string, GeoscienceObjectMetadata>();
            }
            /// <summary>
            /// Update error while downloading
            /// </summary>
            /// <param name="updateError"></param>
            public void UpdateError(string updateError)
            {
                // Null or empty messages are dropped. Errors never change Downloaded, so a file
                // that only fails leaves the download short of Total.
                lock (_updateLock)
                {
                    if (!string.IsNullOrEmpty(updateError))
                        Errors = new List<string>(Errors) { updateError };
                }
            }
            /// <summary>
            /// Update total and downloaded
            /// </summary>
            /// <param name="updateTotal"></param>
            /// <param name="updateDownloaded"></param>
            public void UpdateCompleted(int updateTotal, int updateDownloaded, (string downloadPath, GeoscienceObjectMetadata metadata)? fileMetadata = null)
            {
                // The callers in this class always pass 0 for the total change and 1 for the
                // finished change. Metadata is stored only for object files, keyed by the path
                // passed in, and Dictionary.Add throws if that path is already stored.
                lock (_updateLock)
                {
                    // update total + not downloaded
                    Total += updateTotal;
                    // update downloaded
                    Downloaded += updateDownloaded;

                    // objectMetadata can be null if it is a blob download
                    if (fileMetadata.HasValue)
                        ObjectMetadata.Add(fileMetadata.HasValue ? fileMetadata.Value.downloadPath : null, fileMetadata.HasValue ? fileMetadata.Value.metadata : null);
                }
            }

            /// <summary>
            /// Returns false without changing any count when the hash is already known. Otherwise
            /// it records the hash and raises Total by one, so the download is not complete until
            /// that block also finishes. For example, a download started at Total 1 that gets two
            /// new hashes reaches Total 3 and needs three completions.
            /// </summary>
            public bool TryAddBlob(string hash, string remoteFolder)
            {
                lock (_updateLock)
                {
                    // check if the blog hash already added
                    if (_blobHashIdRemoteFolderDict.ContainsKey(hash))
                        return false;

                    // try adding the blob inside the root downloading folder name: < remote object joson file name as node > and try as file remote handle with empty sub path
                    _blobHashIdRemoteFolderDict.Add(hash, remoteFolder);
                    // increment the blobs total (so we wait for that total to be downloaded too)
                    Total++;
                    return true;
                }
            }
        }

        /// <summary>
        /// Track download to the dictionary
        /// </summary>
        /// <param name="downloadPath"></param>
        /// <param name="status"></param>
        public static void TrackDownloadStatus(string downloadPath, EvoDownloadFilesStatus status)
        {
            // A new download for a path replaces the status of an earlier one; the empty catch
            // also swallows the ArgumentNullException that a null path raises.
            try
            {
                Downloads[downloadPath] = status;
            }
            catch { }
        }
        /// <summary>
        /// Update error while download
        /// </summary>
        /// <param name="downloadPath"></param>
        /// <param name="fileName"></param>
        /// <param name="error"></param>
        public static void DownloadFileError(string downloadPath, string fileName, string error)
        {
            // Errors for paths that were never tracked are discarded, and fileName is not part of
            // the stored message.
            if (Downloads.TryGetValue(downloadPath, out EvoDownloadFilesStatus status))
            {
                status.UpdateError(error);
            }
        }
        /// <summary>
        /// Update object file download completed
        /// </summary>
        /// <param name="downloadPath"></param>
        /// <param name="fileMetadata"></param>
        public static void DownloadObjectFileCompleted(string downloadPath, (string filename, GeoscienceObjectMetadata metadata) fileMetadata)
        {
            if (Downloads.TryGetValue(downloadPath, out EvoDownloadFilesStatus status))
            {
                // Counts one finished file and stores its metadata under the tuple's first item.
                status.UpdateCompleted(0, 1, fileMetadata);
            }
        }
        /// <summary>
        /// Update blob file download completed
        /// </summary>
        /// <param name="downloadPath"></param>
        public static void DownloadBlobFileCompleted(string downloadPath)
        {
            if (Downloads.TryGetValue(downloadPath, out EvoDownloadFilesStatus status))
            {
                // Counts one finished block, with no metadata.
                status.UpdateCompleted(0, 1);
            }
        }
        /// <summary>
        /// Try add blob file if not added already
        /// </summary>
        /// <param name="downloadPath"></param>
        /// <param name="blobHash"></param>
        /// <returns>is added</returns>
        public static bool DownloadTryAddBlob(string downloadPath, string blobHash, string remoteJosonFile)
        {
            // The short-circuit returns false both when the path is not tracked and when the hash
            // was already added, so callers cannot tell the two apart.
            return Downloads.TryGetValue(downloadPath, out EvoDownloadFilesStatus status) && status.TryAddBlob(blobHash, remoteJosonFile);
        }
        /// <summary>
        /// Query download status of given file in the tracking dictionary
        /// </summary>
        /// <param name="downloadPath"></param>
        /// <returns></returns>
        public static GeoscienceObjectTransferStatus QueryDownloadStatus(string downloadPath)
        {
            if (Downloads.TryGetValue(downloadPath, out EvoDownloadFilesStatus status))
            {
                // Completion needs exact equality, so Downloaded must catch up with every
                // TryAddBlob increment. On Success the collected errors are not reported;
                // InProgress joins them with ";", for example "a failed;b failed".
                if (status.Total == status.Downloaded)
                    return new GeoscienceObjectTransferStatus { Status = GeoscienceObjectTransferCompletionStatus.Success, Error = string.Empty, ObjectMetadata = status.ObjectMetadata };
                else
                    return new GeoscienceObjectTransferStatus { Status = GeoscienceObjectTransferCompletionStatus.InProgress, Error = string.Join(";", status.Errors) };
            }
            // An untracked path reports Unknown with an empty error.
            return new GeoscienceObjectTransferStatus { Status = GeoscienceObjectTransferCompletionStatus.Unknown, Error = string.Empty };
        }
        /// <summary>
        /// Track upload to the dictionary
        /// </summary>
        /// <param name="uploadPath"></param>
        /// <param name="newStatus"></param>
        public static void TrackUploadStatus(string uploadPath, GeoscienceObjectTransferStatus newStatus)
        {
            try
            {
                // As with downloads, a new upload from the same path replaces the earlier status.
                Uploads[uploadPath] = newStatus;
            }
            catch { }
        }
        /// <summary>
        /// Update the upload status of entry - has to exist already
        /// </summary>
        /// <param name="uploadPath"></param>
        /// <param name="newStatus"></param>
        public static void UpdateUploadStatus(string uploadPath, GeoscienceObjectTransferStatus newStatus)
        {
            try
            {
                // Paths not registered through TrackUploadStatus are ignored.
                if (Uploads.TryGetValue(uploadPath, out GeoscienceObjectTransferStatus status))
                {
                    // TryUpdate replaces the entry only if it still equals the value just read; if
                    // another thread changed it in between, this update is dropped without notice.
                    Uploads.TryUpdate(uploadPath, newStatus, status);
                }
            }
            catch { }
        }

        /// <summary>
        /// Query upload status of given file in the tracking dictionary
        /// </summary>
        /// <param name="uploadPath"></param>
        /// <returns></returns>
        public static GeoscienceObjectTransferStatus QueryUploadStatus(string uploadPath)
        {
            if (Uploads.TryGetValue(uploadPath, out GeoscienceObjectTransferStatus status))
            {
                return status;
            }
            // Without a registered entry the caller gets a fresh Unknown status rather than null.
            return new GeoscienceObjectTransferStatus { Status = GeoscienceObjectTransferCompletionStatus.Unknown, Error = string.Empty };
        }
    }
}
