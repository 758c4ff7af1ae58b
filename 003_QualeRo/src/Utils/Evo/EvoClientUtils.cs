/*
 * Bridges client application requests to the Evo services. Each entry point first checks that the
 * main application exists, that the tray presenter is connected and that the site is online. It
 * then builds a fresh transaction from TransactionFactory, reads discovery and resolves the
 * organization's hub. Upload and download run a presenter dialog on the UI dispatcher to pick
 * files, call Setup on the transaction, hand transfer items to EvoProgressUtils, and return an
 * InProgress receipt while the progress bar carries the work. Downloaded object files are saved by
 * SaveJsonObjectFile, which queues their data blobs for SaveBlobFile, and both report into
 * EvoTransferStatusInfo per cache folder, with path checks keeping every write inside that folder.
 */
using QualeRo.Models;
using QualeRo.Presenters;
using QualeRo.Services;
using QualeRo.Settings;
using QualeRo.Utils.Evo;
using log4net;
using Newtonsoft.Json;
using Garsavia.Evo.Client.API;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace QualeRo.Utils.Evo
{
    /// <summary>
    /// Utility class to provide some helper methods for Garsavia Evo operations
    /// </summary>
    internal static class EvoClientUtils
    {
        /// <summary>
        /// Resolves an organization to (hub code, organization id, hub url). The organization's
        /// service access entry is found by id, then its hub_code is matched against the discovered
        /// hubs; both matches ignore case and take the first hit. Returns null if either lookup
        /// finds nothing.
        /// </summary>
        private static Tuple<string, string, string> GetServiceInformation(GooseInfo info, string orgId)
        {
            var sa = info.discovery.service_access.Where(x => x.org_id.Equals(orgId, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
            if (sa == null)
                return null;

            var hubInfo = info.discovery.hubs.Where(i => i.code.Equals(sa.hub_code, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
            if (hubInfo == null)
                return null;
            return new Tuple<string, string, string>(hubInfo.code, orgId, hubInfo.url);
        }

        /// <summary>
        /// Error receipt with empty hub, organization and path and no remote file infos; every
        /// failed precondition in GeoscienceUploadEvent returns one of these.
        /// </summary>
        private static GeoscienceObjectUploadReceipt MakeFailedUploadResult()
        {
            return new GeoscienceObjectUploadReceipt
            {
                Status = GeoscienceObjectTransferCompletionStatus.Error,
                HubCode = string.Empty,
                OrganizationUUID = string.Empty,
                UploadPath = string.Empty,
                FileRemoteInfos = null
            };
        }

        /// <summary>
        /// Abort receipt with the same empty fields as the error receipt; it is returned only when
        /// the publish dialog reports Cancel.
        /// </summary>
        private static GeoscienceObjectUploadReceipt MakeAbortedUploadResult()
        {
            return new GeoscienceObjectUploadReceipt
            {
                Status = GeoscienceObjectTransferCompletionStatus.Abort,
                HubCode = string.Empty,
                OrganizationUUID = string.Empty,
                UploadPath = string.Empty,
                FileRemoteInfos = null
            };
        }

        /// <summary>
        /// Download error receipt with an empty path and no files, used for every failed
        /// precondition in GeoscienceDownloadEvent.
        /// </summary>
        private static GeoscienceObjectDownloadReceipt MakeFailedDownloadResult()
        {
            return new GeoscienceObjectDownloadReceipt
            {
                Status = GeoscienceObjectTransferCompletionStatus.Error,
                Downloadpath = string.Empty,
                Files = null
            };
        }

        /// <summary>
        /// Download abort receipt, returned only when the hub dialog reports Cancel.
        /// </summary>
        private static GeoscienceObjectDownloadReceipt MakeAbortedDownloadResult()
        {
            return new GeoscienceObjectDownloadReceipt
            {
                Status = GeoscienceObjectTransferCompletionStatus.Abort,
                Downloadpath = string.Empty,
                Files = null
            };
        }

        /// <summary>
        /// Checks the health of Geoscience Object service
        /// </summary>
        /// <returns>A System.Threading.Tasks.Task that represents GeoscienceObjectServiceCheckHealth function execution, Result:
        /// Geoscience Object service is healthy or not, and the health content</returns>
        internal static async Task<GeoscienceObjectCheckHealthResult> GeoscienceObjectServiceCheckHealth(ClientApplication clientApplication,
            string organizationUUID,
            CancellationToken cancellationToken)
        {
            // The organization id is checked before readiness, so a missing id gets its own
            // message even when the connector is also offline.
            if (string.IsNullOrEmpty(organizationUUID))
                return new GeoscienceObjectCheckHealthResult { Health = false, Content = "No organization is selected." };

            var presenter = QualeRoApplication.SystemTrayIconPresenter.Value;
            if (QualeRoApplication.MainApplication.Value == null || !await PresenterConnectedAndSiteOnlineAsync(presenter))
                return new GeoscienceObjectCheckHealthResult { Health = false, Content = "Garsavia Connector is not ready." };

            // Each call builds its own transaction and reads discovery afresh, so the hub url
            // comes from current discovery for this organization.
            var transaction = TransactionFactory.Instance.MakeEvoTransaction();
            var gooseInfo = await transaction.GetDiscovery();
            // Only the hub url is used; the connection check runs against it, and its message and
            // status become the result.
            var serviceInfo = GetServiceInformation(gooseInfo, organizationUUID);
            if (serviceInfo == null)
                return new GeoscienceObjectCheckHealthResult { Health = false, Content = "No service is available for the selected organization." };
            var (_, _, evoHubUrl) = serviceInfo;
            var (message, status) = await transaction.CheckEvoConnection(evoHubUrl);
            return new GeoscienceObjectCheckHealthResult { Health = status, Content = message };
        }

        /// <summary>
        /// Gets the service details from the Geoscience Object Service
        /// </summary>
        /// <returns>A System.Threading.Tasks.Task that represents GeoscienceObjectGetService function execution, Result:
        /// a GeoscienceObjectGetServiceResult item that contains the Geoscience Object service data: version and repository details</returns>
        internal static async Task<GeoscienceObjectGetServiceResult> GeoscienceObjectGetService(
            ClientApplication clientApplication,
            CancellationToken cancellationToken)
        {
            var presenter = QualeRoApplication.SystemTrayIconPresenter.Value;
            // When the connector is not ready, the result holds an empty organization list rather
            // than null.
            if (QualeRoApplication.MainApplication.Value == null || !await PresenterConnectedAndSiteOnlineAsync(presenter))
                return new GeoscienceObjectGetServiceResult { Organizations = new List<GeoscienceObjectOrganizationInfo>() };

            var transaction = TransactionFactory.Instance.MakeEvoTransaction();
            var gooseInfo = await transaction.GetDiscovery();

            GeoscienceObjectGetServiceResult result = new GeoscienceObjectGetServiceResult()
            {
                Organizations = new List<GeoscienceObjectOrganizationInfo>()
            };

            // Every organization in discovery is listed without checking service access, so an
            // organization listed here may still have no hub in GetServiceInformation.
            foreach (var organization in gooseInfo.discovery.organizations)
            {
                result.Organizations.Add(new GeoscienceObjectOrganizationInfo()
                {
                    OrganizationUUID = organization.id,
                    DisplayName = organization.display_name
                });
            }
            return result;
        }

        /// <summary>
        /// Returns the value if the organization is authenticated against Evo API
        /// </summary>
        /// <returns>A System.Threading.Tasks.Task that represents GeoscienceObjectServiceAuthenticated function execution.</returns>
        internal static async Task<bool> GeoscienceObjectServiceAuthenticated(ClientApplication clientApplication,
                string organizationUUID, CancellationToken cancellationToken)
        {
            var presenter = QualeRoApplication.SystemTrayIconPresenter.Value;
            // An empty organization id, a missing application or an offline presenter all yield
            // false without contacting the service.
            if (string.IsNullOrEmpty(organizationUUID) || QualeRoApplication.MainApplication.Value == null || !await PresenterConnectedAndSiteOnlineAsync(presenter))
                return false;

            var transaction = TransactionFactory.Instance.MakeEvoTransaction();
            var gooseInfo = await transaction.GetDiscovery();
            // The first tuple item is the hub code, and the second, taken here as portalUrl, is
            // the organization id; both are passed to Authenticate.
            var (server, portalUrl, _) = GetServiceInformation(gooseInfo, organizationUUID);

            return await transaction.Authenticate(server, portalUrl);
        }

        /// <summary>
        /// Uploads the file to the Geoscience Object
        /// </summary>
        /// <returns>A System.Threading.Tasks.Task that represents GeoscienceUploadEvent function execution, Result:
        /// a Geoscience Object service UploadResult that contains the result status of the operation and object OID</returns>
        internal static async Task<GeoscienceObjectUploadReceipt> GeoscienceUploadEvent(
            ClientApplication clientApplication,
            GeoscienceObjectUploadMetadata metadata,
            CancellationToken cancellationToken)
        {
            // Preconditions are checked in order: organization id, then presenter connection and
            // site, then main application. Each failure returns an Error receipt.
            if (string.IsNullOrEmpty(metadata.OrganizationUUID))
                return MakeFailedUploadResult();

            var presenter = QualeRoApplication.SystemTrayIconPresenter.Value;
            if (!await PresenterConnectedAndSiteOnlineAsync(presenter))
                return MakeFailedUploadResult();

            var app = QualeRoApplication.MainApplication.Value;
            if (app == null)
                return MakeFailedUploadResult();

            var transaction = TransactionFactory.Instance.MakeEvoTransaction();
            var gooseInfo = await transaction.GetDiscovery();
            // Dispatcher.Invoke runs the publish dialog synchronously on the UI thread, so this
            // method waits for the user's choice before going on.
            var publishDialogSetup = app.Dispatcher.Invoke(() =>
                presenter.GetEvoFileTransferFileDetailForPublish(transaction, gooseInfo,
                    metadata.OrganizationUUID, metadata.Files));
            // Cancel gives Abort. Any other non-Proceed status, or Proceed with no files, gives
            // Error.
            if (publishDialogSetup.Status == TransferSetupStatus.Cancel)
                return MakeAbortedUploadResult();

            if (publishDialogSetup.Status != TransferSetupStatus.Proceed || !publishDialogSetup.TransferFiles.Any())
                return MakeFailedUploadResult();

            // The tuple supplies server (hub code), orgId and evoHubUrl to Setup. The null last
            // argument means uploads pass no client product string, unlike downloads.
            var uploadServiceInfo = EvoClientUtils.GetServiceInformation(gooseInfo, metadata.OrganizationUUID);
            if (uploadServiceInfo == null)
                return MakeFailedUploadResult();
            var (server, orgId, evoHubUrl) = uploadServiceInfo;

            // setup
            transaction.Setup(metadata.ApplicationKey, metadata.ApplicationVersion, server, orgId, evoHubUrl, null);

            // filter
            var blobInfoList = await transaction.GetBlobsToUpload(metadata);
            // A null list from GetBlobsToUpload ends the upload with Error. An empty list is
            // accepted, and only object files are then sent.
            if (blobInfoList == null)
                return MakeFailedUploadResult();
            // Blobs already marked Exists are skipped, so only missing data is sent. File names
            // become dictionary keys, so each must be unique for ToDictionary.
            var blobsToUpload = blobInfoList.Where(b => !b.Exists).ToList();

            var blobs = EvoProgressUtils.GetTransferItemsFromBlobFiles(true, blobsToUpload.ToDictionary(x => x.Filename, x => x.Url), transaction.TransferBlobFile);

            // Blob items are placed ahead of object items in the combined sequence handed to the
            // progress bar.
            var objects = EvoProgressUtils.GetTransferItemsFromObjectFiles(true, publishDialogSetup.TransferFiles, transaction.TransferObjectFile);
            // The receipt's upload path and the status key are the folder of the first file only.
            // For example, C:\data\a.json followed by D:\x\b.json gives C:\data.
            var objectFolder = Path.GetDirectoryName(metadata.Files.First().Filename);   // Get directory of first file

            var items = blobs.Concat(objects);
            // Upload status tracking, the progress bar and the notification window start only when
            // there is something to transfer. With no items, the receipt still reports InProgress.
            if (items.Count() > 0)
            {
                EvoTransferStatusInfo.TrackUploadStatus(objectFolder, new GeoscienceObjectTransferStatus { Status = GeoscienceObjectTransferCompletionStatus.InProgress, Error = string.Empty });
                // Show progress bar
                var uploadFileString = string.Join(",", metadata.Files.Select(f => Path.GetFileName(f.Filename)));
                // The progress details label the upload with the local file names joined by
                // commas, for example a.json,b.json. PublishEventId stays 0 and the link stays
                // empty.
                var uploadInfo = new EvoTransferDetails
                {
                    TransferOperation = EvoOperationType.Upload,
                    FileName = uploadFileString,
                    ServerName = server,
                    PortalUrl = evoHubUrl,
                    Directory = objectFolder,
                    ClientProductName = clientApplication?.Application.GetProductString(),
                    ClientProductVersion = clientApplication?.Version,
                    PublishEventId = 0,
                    PublishEventLink = string.Empty
                };
                // The method returns after starting the progress bar and showing the notification
                // window, so the receipt reports InProgress rather than a final status.
                EvoProgressUtils.CreateAndShowProgressBar(transaction, items, uploadInfo, true);
                app.Dispatcher.Invoke(() => presenter.ShowNotificationWindow(true));
            }

            // FileRemoteInfos is an empty list here, not null as in the error and abort receipts.
            return new GeoscienceObjectUploadReceipt()
            {
                Status = GeoscienceObjectTransferCompletionStatus.InProgress,
                HubCode = server,
                OrganizationUUID = metadata.OrganizationUUID,
                UploadPath = objectFolder,
                FileRemoteInfos = new List<GeoscienceObjectUploadFileRemoteInfo>()
            };
        }

        /// <summary>
        /// Downloads the files from the Geoscience Object
        /// </summary>
        /// <returns>A System.Threading.Tasks.Task that represents GeoscienceDownloadEvent function execution, Result:
        /// a List of Geoscience Object service DownloadResult that contains the filename and object content</returns>
        internal static async Task<GeoscienceObjectDownloadReceipt> GeoscienceDownloadEvent(
            ClientApplication clientApplication,
            GeoscienceObjectDownloadMetadata metadata,
            CancellationToken cancellationToken)
        {
            // Preconditions are checked in the same order as for uploads, each failure giving an
            // Error receipt.
            if (string.IsNullOrEmpty(metadata.OrganizationUUID))
                return MakeFailedDownloadResult();

            var presenter = QualeRoApplication.SystemTrayIconPresenter.Value;
            if (!await PresenterConnectedAndSiteOnlineAsync(presenter))
                return MakeFailedDownloadResult();

            var app = QualeRoApplication.MainApplication.Value;
            if (app == null)
                return MakeFailedDownloadResult();

            var transaction = TransactionFactory.Instance.MakeEvoTransaction();
            var gooseInfo = await transaction.GetDiscovery();
            // The hub dialog runs synchronously on the UI thread and resolves the requested object
            // ids into transfer files.
            var publishDialogSetup = app.Dispatcher.Invoke(() =>
                presenter.GetDownloadInfoFromGooseHub(transaction, gooseInfo, metadata.OrganizationUUID, metadata.ObjectUUIDs));
            if (publishDialogSetup.Status == TransferSetupStatus.Cancel)
                return MakeAbortedDownloadResult();

            if (publishDialogSetup.Status != TransferSetupStatus.Proceed || !publishDialogSetup.TransferFiles.Any())
                return MakeFailedDownloadResult();

            var downloadServiceInfo = EvoClientUtils.GetServiceInformation(gooseInfo, metadata.OrganizationUUID);
            if (downloadServiceInfo == null)
                return MakeFailedDownloadResult();
            var (server, orgId, evoHubUrl) = downloadServiceInfo;

            // setup
            if (clientApplication == null)
                return MakeFailedDownloadResult();
            // A null clientApplication fails the download only after the dialog has run. Its
            // UserAgent string goes to Setup, while application key and version are passed empty.
            var clientProduct = clientApplication.UserAgent();
            transaction.Setup(string.Empty, string.Empty, server, orgId, evoHubUrl, clientProduct);

            // A new GUID names a per-download event folder under the project folder in the cache.
            var publishEventId = Guid.NewGuid().ToString();

            // Status for this folder starts with the object count and zero completed; for example,
            // 3 objects give (3, 0). SaveJsonObjectFile and SaveBlobFile later report against the
            // same folder key.
            var downloadPath = GetDownloadFolder(metadata.ProjectUUID, publishEventId);
            EvoTransferStatusInfo.TrackDownloadStatus(downloadPath,
                new EvoTransferStatusInfo.EvoDownloadFilesStatus(publishDialogSetup.TransferFiles.Count(), 0));

            // download objects
            var objects = EvoProgressUtils.GetTransferItemsFromObjectFiles(false, publishDialogSetup.TransferFiles, transaction.TransferObjectFile);
            // Each downloaded object's bytes go to SaveJsonObjectFile, which writes the JSON and
            // then starts the blob downloads for that object.
            objects.ForEach(x => x.OnFileTransfer = new EvoFileTransfer.OnDownloadObjectFile(SaveJsonObjectFile));

            // Show progress bar
            var fileNames = string.Join(",", publishDialogSetup.TransferFiles.Select(x => x.Name));
            // The chosen transfer file names, joined by commas, label the progress, and Directory
            // is the cache folder being filled.
            var downloadInfo = new EvoTransferDetails
            {
                TransferOperation = EvoOperationType.Download,
                FileName = fileNames,
                ServerName = server,
                PortalUrl = evoHubUrl,
                Directory = downloadPath,
                ClientProductName = clientApplication?.Application.GetProductString(),
                ClientProductVersion = clientApplication?.Version,
                PublishEventId = 0,
                PublishEventLink = string.Empty
            };

            EvoProgressUtils.CreateAndShowProgressBar(transaction, objects, downloadInfo, true);
            app.Dispatcher.Invoke(() => presenter.ShowNotificationWindow(true));

            // The receipt leaves Files unset; the caller gets only the folder where results will
            // appear.
            return new GeoscienceObjectDownloadReceipt()
            {
                Status = GeoscienceObjectTransferCompletionStatus.InProgress,
                Downloadpath = downloadPath,
            };
        }

        private static async Task<bool> PresenterConnectedAndSiteOnlineAsync(SystemTrayPresenter presenter)
        {
            // A null or disconnected presenter returns false before any site check is made.
            if (presenter == null || !presenter.IsConnected)
                return false;

            return await IxritraIDUtil.IsSiteOnlineAsync();
        }

        internal static async Task<List<EvoClientWorkspaceResult>> GetWorkspaces(
            string organization_uuid)
        {
            var presenter = QualeRoApplication.SystemTrayIconPresenter.Value;
            if (QualeRoApplication.MainApplication.Value == null || !await PresenterConnectedAndSiteOnlineAsync(presenter))
                return new List<EvoClientWorkspaceResult>();

            var transaction = TransactionFactory.Instance.MakeEvoTransaction();
            // get the host for the organization
            var host = await transaction.GetHostForOrganizationID(organization_uuid);
            // An organization with no host gives an empty list, and so does a null workspace query
            // result.
            if(string.IsNullOrEmpty(host))
                return new List<EvoClientWorkspaceResult>();
            var result = await transaction.QueryWorkspaces(host, organization_uuid);
            if (result == null)
                return new List<EvoClientWorkspaceResult>();

            return result.results;
        }

        /// <summary>
        /// Calculates the SHA256 hash for a file
        /// </summary>
        /// <returns>SHA256 hash</returns>
        public static string GetHashSHA256(string filePath)
        {
            // Starts empty and stays empty if the file can't be opened or hashed.
            string sha256 = string.Empty;
            try
            {
                FileInfo fileInfo = new FileInfo(filePath);
                using (FileStream stream = fileInfo.OpenRead())
                {
                    SHA256Managed serviceProcess = new SHA256Managed();
                    var data = serviceProcess.ComputeHash(stream);
                    // Hash bytes become lowercase hex without separators. For example, bytes AB 01
                    // become "AB-01" from BitConverter and then "ab01"; a full SHA-256 hash gives
                    // 64 characters.
                    sha256 = BitConverter.ToString(data).Replace("-", "").ToLowerInvariant();
                }
            }
            catch
            {
                // Returns empty string if anything fails
            }
            return sha256;
        }

        /// <summary>
        /// Creates and get a downloaded cache path
        /// </summary>
        /// <param name="projectUUID">The project sub folder under the download cache</param>
        /// <param name="publishEventId">The event sub folder under the project</param>
        /// <returns>A full path to the download cache folder</returns>
        public static string GetDownloadFolder(string projectUUID, string publishEventId)
        {
            // The cache root comes from Store, and the project id is the first subfolder under it.
            var downloadPath = Path.Combine(Store.Instance.DownloadCachePath, projectUUID);

            // A new project folder is created and returned as is. The event subfolder is created
            // and returned only when the project folder already exists and lacks it. If both
            // already exist, the project folder is returned.
            if (!Directory.Exists(downloadPath))
            {
                Directory.CreateDirectory(downloadPath);
            }
            else if (!Directory.Exists(Path.Combine(downloadPath, publishEventId)))
            {
                downloadPath = Path.Combine(downloadPath, publishEventId);
                Directory.CreateDirectory(downloadPath);
            }
            return downloadPath;
        }

        /// <summary>
        /// Write the byte array to file
        /// </summary>
        /// <param name="cacheDirectory">The directory to save the file</param>
        /// <param name="fileRemotePathName">The full name of the remote file name</param>
        /// <param name="contents">The content needs to be downloaded</param>
        /// <param name="transaction">The Evo transaction object</param>
        /// <param name="details">The details that stored into event log</param>
        private static void SaveJsonObjectFile(string cacheDirectory, string fileRemotePathName, byte[] contents, EvoTransaction transaction, EvoTransferDetails details)
        {
            // deserialize file and check if any data to download
            var jsonObject = System.Text.Encoding.UTF8.GetString(contents, 0, contents.Length);
            EvoClientObjectInfo obj;
            // The bytes are decoded as UTF-8 and parsed. A parse failure records an error for this
            // file in the folder's status, and nothing is written.
            if (!EvoClient.TryDeserialize("SaveJsonObjectFile", jsonObject, out obj))
            {
                EvoTransferStatusInfo.DownloadFileError(cacheDirectory, fileRemotePathName, $"Failed to deserialize {fileRemotePathName}");
                return;
            }
            // Only the last segment after '/' is kept, so "objects/a/b.json" becomes "b.json" and
            // remote subfolders are flattened into the cache folder.
            var shortName = fileRemotePathName.Split('/').Last();
            var filePathName = Path.Combine(cacheDirectory, shortName);
            // Names containing '..' or rooted paths that would resolve outside the cache folder
            // are reported as errors and not written.
            if (!IsInsideFolder(cacheDirectory, filePathName))
            {
                EvoTransferStatusInfo.DownloadFileError(cacheDirectory, fileRemotePathName, $"Invalid file name {fileRemotePathName}");
                return;
            }

            var directory = Path.GetDirectoryName(filePathName);
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            // Only target_object is written, with null properties dropped.
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            var v = JsonConvert.SerializeObject(obj.target_object, settings);
            // create/overwrite json file
            try
            {
                // An existing file with the same short name is overwritten.
                File.WriteAllText(filePathName, v);
            }
            catch
            {
                var log = LogManager.GetLogger(typeof(EvoClientUtils));
                var msg = $"Failed to save json object to {filePathName}";
                log.Error(msg);
                EvoTransferStatusInfo.DownloadFileError(cacheDirectory, fileRemotePathName, msg);
                return;
            }

            // links.data lists the data blobs the object refers to. The object is reported
            // complete whether or not it has blobs.
            var numBlobs = obj.links.data.Count();
            if (numBlobs == 0)
            {
                // no data
                EvoTransferStatusInfo.DownloadObjectFileCompleted(cacheDirectory, (filePathName, Conversion.FromEvoClientObjectInfo(obj)));
                return;
            }

            // There are blobs to transfer, create download progress bar
            var urls = new Dictionary<string, string>();
            foreach (var d in obj.links.data)
            {
                // Only blob ids accepted by DownloadTryAddBlob for this folder are queued, keyed
                // by id with their download_url.
                if (EvoTransferStatusInfo.DownloadTryAddBlob(cacheDirectory, d.id, fileRemotePathName))
                {
                    urls.Add(d.id, d.download_url);
                }
            }
            // Counted only once its blobs are, so the folder cannot read complete while an earlier
            // object's blobs finish and this object's are not yet added.
            EvoTransferStatusInfo.DownloadObjectFileCompleted(cacheDirectory, (filePathName, Conversion.FromEvoClientObjectInfo(obj)));
            // Blob items are fetched by id from their urls, and each one's bytes are saved by
            // SaveBlobFile.
            var blobs = EvoProgressUtils.GetTransferItemsFromBlobFiles(false, urls, transaction.TransferBlobFile);
            blobs.ForEach(x => x.OnFileTransfer = new EvoFileTransfer.OnDownloadBlobFile(SaveBlobFile));

            // The passed details are relabeled and reused for a second progress bar covering this
            // object's blobs.
            details.FileName = $"blobs for {fileRemotePathName}";
            EvoProgressUtils.CreateAndShowProgressBar(transaction, blobs, details, true);
            var app = QualeRoApplication.MainApplication.Value;
            var presenter = QualeRoApplication.SystemTrayIconPresenter.Value;
            // Without the application or presenter, the blob progress bar has already been created
            // and only the notification window is skipped.
            if (app == null || presenter == null)
                return;
            app.Dispatcher.Invoke(() => presenter.ShowNotificationWindow(true));
        }

        /// <summary>
        /// Writes the byte array to blob file
        /// </summary>
        /// <param name="cacheDirectory">The directory to save the file</param>
        /// <param name="fileName">The full name of the remote file name</param>
        /// <param name="contents">The content needs to be downloaded</param>
        private static void SaveBlobFile(string cacheDirectory, string fileName, byte[] contents)
        {
            // Blobs are stored as "<id>.data"; for example, id abc becomes abc.data in the cache
            // folder.
            fileName = $"{fileName}.data";
            var filePathName = Path.Combine(cacheDirectory, fileName);
            // Unlike object files, a blob name resolving outside the folder throws instead of
            // recording a status error.
            if (!IsInsideFolder(cacheDirectory, filePathName))
                throw new InvalidDataException($"Invalid blob file name {fileName}");

            var directory = Path.GetDirectoryName(filePathName);
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            File.WriteAllBytes(filePathName, contents);

            // Completion is reported only after the bytes are written.
            EvoTransferStatusInfo.DownloadBlobFileCompleted(cacheDirectory);
        }

        private static bool IsInsideFolder(string folder, string path)
        {
            // The root always ends in exactly one separator, so folder C:\cache\p does not accept
            // C:\cache\p2\x, and an empty folder means the current directory. For example,
            // C:\cache\p with ..\x.json resolves to C:\cache\x.json and fails the prefix test. The
            // comparison ignores case.
            var root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
    }
}
