/*
 * Coordinates publishing a project to the cloud project service and downloading it back, on behalf
 * of the tray presenter. Each public entry point first checks that the tray presenter is connected
 * and that the main application exists. It then creates a new transaction and runs any dialog on
 * the main application's dispatcher. Publishing updates the project's coordinates when needed,
 * picks a parent event and publishes. It then uploads generic artifacts, writes and uploads a
 * manifest, and hands all file transfers to a progress bar. Downloading reuses cached files whose
 * hashes match earlier manifests and queues the rest, while static dictionaries keep download
 * completion and upload status across calls.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Ixritra.Id.Client.API.DataContracts;
using QualeRo.Models;
using QualeRo.Presenters;
using Newtonsoft.Json;
using Garsavia.Central.Client.API.DataContracts;

namespace QualeRo.Utils.Central
{
    class CentralUtils
    {
        /// <summary>
        /// Name of the manifest written into each publish folder; CopyFromLocalFiles searches the
        /// download cache for files with this same name.
        /// </summary>
        private static readonly string ManifestFileName = "project.manifest";

        /// <summary>
        /// Download completion flags keyed by download path, compared case-insensitively so paths
        /// differing only in case share one entry.
        /// </summary>
        private static ConcurrentDictionary<string, bool> Downloads = new ConcurrentDictionary<string, bool>(StringComparer.InvariantCultureIgnoreCase);
        /// <summary>
        /// Upload status keyed by "serverUUID_eventId", each holding the project id and the latest
        /// transfer status; entries are added by TrackUpload and replaced by UpdateUploadStatus,
        /// never removed here.
        /// </summary>
        private static ConcurrentDictionary<string, Tuple<string,CentralTransferStatus>> Uploads = new ConcurrentDictionary<string, Tuple<string,CentralTransferStatus>>(StringComparer.InvariantCultureIgnoreCase);
        /// <summary>
        /// Subfolder under the publish cache and project id that holds the files of the current
        /// publish; SetPublishEventFolder must set it before CentralPublishEvent builds the publish
        /// folder path from it.
        /// </summary>
        private static string PublishEventFolder = null;

        /// <summary>
        /// Asks the user for new publish and download cache paths, seeded with the current ones,
        /// and saves them only if the dialog returns a result. Nothing happens when the tray
        /// presenter is missing or not connected.
        /// </summary>
        public static void DisplayCachePathDialog()
        {
            string oldPublishCachePath = QualeRo.Settings.Store.Instance.PublishCachePath;
            string oldDownloadCachePath = QualeRo.Settings.Store.Instance.DownloadCachePath;

            var presenter = QualeRoApplication.SystemTrayIconPresenter.Value;
            if (presenter != null && presenter.IsConnected)
            {
                var dispathcher = QualeRoApplication.MainApplication.Value;
                if (dispathcher != null)
                {
                    // The dialog is UI, so it runs through the main application's dispatcher;
                    // Invoke blocks until it returns, and the as cast turns a null result into
                    // null, which skips the save.
                    var setCachePath = dispathcher.Dispatcher.Invoke(new Func<string, string, Tuple<string, string>>(presenter.SetCachePath), oldPublishCachePath, oldDownloadCachePath) as Tuple<string, string>;
                    if(setCachePath != null)
                    {
                        QualeRo.Settings.Store.Instance.PublishCachePath = setCachePath.Item1;
                        QualeRo.Settings.Store.Instance.DownloadCachePath = setCachePath.Item2;
                        // Both paths are assigned before a single save, so the stored settings
                        // change together.
                        QualeRo.Settings.Store.Save();

                        //this isn't ideal but there's no target frame for navigation (like in the web browser).
                        presenter.ShowCachePathMessage();
                    }
                }
            }
        }

        /// <summary>
        /// Maps a publish result into the revision shape returned to scripting callers. Numeric ids
        /// and the timestamp become strings, and a missing stage gives an empty stage name rather
        /// than null.
        /// </summary>
        static CentralRevision BuildResultAsRevision(CentralProject project, CentralPublishEvent publishResult, CentralProjectStage stage)
        {
            return new CentralRevision
            {
                Branch = new CentralBranch
                {
                    Project = project,
                    Id = publishResult.branch_id.ToString(),
                    Name = publishResult.branch_name
                },
                Id = publishResult.id.ToString(),
                Author = publishResult.user_name,
                Stage = stage?.name ?? "",
                Date = publishResult.timestamp.ToString(),
                Note = publishResult.description
            };
        }

        /// <summary>
        /// Publishes a project and starts uploading its files. Returns the new revision, or null
        /// when the presenter is unavailable, the publish dialog gives nothing, or a server step
        /// fails. The returned revision means the publish event exists and its transfers were
        /// handed to the progress bar.
        /// </summary>
        public async static Task<CentralRevision> CentralPublishEvent(ClientApplication clientApplication, List<Ixritra.Id.Client.API.DataContracts.CentralServer> servers, string instanceUUID, string projectUUID, string projectName, CentralProjectMetadata metadata, string parentEventId, CancellationToken cancellationToken)
        {
            var presenter = QualeRoApplication.SystemTrayIconPresenter.Value;
            if (presenter != null && presenter.IsConnected)
            {
                var dispathcher = QualeRoApplication.MainApplication.Value;
                if (dispathcher != null)
                {
                    var transaction = TransactionFactory.Instance.MakeCentralTransaction();
                    var publishInformation = dispathcher.Dispatcher.Invoke(() =>
                        presenter.PublishCentralProject(transaction, clientApplication, instanceUUID, projectUUID, projectName, servers, metadata.CoordinateSystem, parentEventId));

                    // No publish information means there is nothing to send, so the method stops
                    // before touching the server.
                    if (publishInformation == null)
                    {
                        return null;
                    }

                    var (server, project, projectModified, storesModified, publishRequest) = publishInformation;

                    // A location is filled in only when both coordinates are missing, using the
                    // centre of the extents; for example X1 = 100 and X2 = 300 give coordinate_x =
                    // 200. If just one coordinate is set, neither is changed.
                    if (!project.coordinate_x.HasValue && !project.coordinate_y.HasValue && metadata.Extents != null)
                    {
                        project.coordinate_x = (metadata.Extents.X1 + metadata.Extents.X2) / 2;
                        project.coordinate_y = (metadata.Extents.Y1 + metadata.Extents.Y2) / 2;
                        projectModified = true;
                    }

                    if(!String.IsNullOrEmpty(metadata.CoordinateSystem))
                    {
                        // The coordinate system from the metadata overwrites the project's
                        // whenever the two differ, so the metadata wins over what the server
                        // holds.
                        if(String.IsNullOrEmpty(project.coordinate_reference_system) || project.coordinate_reference_system != metadata.CoordinateSystem)
                        {
                            project.coordinate_reference_system = metadata.CoordinateSystem;
                            projectModified = true;
                        }
                    }

                    //These two components can be modified before the transfer, the transfer isn't needed
                    if (projectModified)
                    {
                        // The project update is awaited before publishing so the publish event is
                        // created against the updated project; a failure stops the publish and
                        // shows the returned message.
                        var (updatedCentralProject, msg) = await transaction.UpdateProject(project);
                        if (updatedCentralProject == null)
                        {
                            DisplayMessage(_("Publish to Central"), _f($"Failed to publish project to Central.\n\n{msg}"));
                            return null;
                        }
                    }

                    //We set this outside the conditional for backwards compatability. If the client can't modify project coordinates then
                    //we already logged that, so that functionality isn't entirely lost
                    publishRequest.app_license_key = metadata.ApplicationKey;

                    publishRequest.app_version = metadata.ApplicationVersion;   
                    publishRequest.project_version = metadata.ProjectVersion;

                    publishRequest.project_dehydrated = false;

                    if(!String.IsNullOrEmpty(metadata.Image))
                    {
                        // The thumbnail file is read whole and sent base64-encoded inside the
                        // publish request.
                        var image = File.ReadAllBytes(metadata.Image);

                        publishRequest.thumbnail = Convert.ToBase64String(image);
                    }

                    // A given parent event is used only when the data stores were not modified;
                    // otherwise, or when none is given, parent_id is cleared. A parent id that is
                    // not an integer, such as "abc", leaves parent_id as the request already had
                    // it.
                    if (!String.IsNullOrEmpty(parentEventId) && !storesModified)
                    {
                        if (int.TryParse(parentEventId, out int pid))
                        {
                            publishRequest.parent_id = pid;
                        }
                    }
                    else
                    {
                        publishRequest.parent_id = null;
                    }

                    //not assigning a parentid means it will always use the last event
                    if(publishRequest.parent_id == null)
                    {
                        //the legacy behavior is that we publish into named branches. 
                        //so we'll get the list of branches, find the branch with the requested name if it exists
                        //and use it's head event id.
                        CentralBranchList branches = await transaction.GetProjectBranchesAsync(project);
                        // If branches cannot be fetched, or no branch matches the request's branch
                        // name ignoring case, parent_id stays null and the publish goes ahead with
                        // it unset.
                        if(branches != null)
                        {
                            var mainBranch = branches.items.Where(b => b.branch_name.Equals(publishRequest.branch_name, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                            if (mainBranch != null)
                            {
                                publishRequest.parent_id = mainBranch.head_event_id;
                            }
                        }
                    }

                    // The second value is only used as the error detail in the failure message.
                    var (publishResult, correlationId) = await transaction.PublishCentralProjectAsync(project, publishRequest);
                    if (publishResult == null)
                    {
                        DisplayMessage(_("Publish to Central"), _f($"Failed to publish project to Central.\n\n{correlationId}"));
                        return null;
                    }

                    // Tracking starts as InProgress under the server and new event id so
                    // UpdateUploadStatus and GetUploadStatus can find this publish later; TryAdd
                    // ignores a repeat for the same key.
                    TrackUpload(server.instance_id.ToString(), publishResult.id, projectUUID);

                    //Collect generic objects and upload dependent data
                    var genericArtifacts = metadata.Files.Where(x => x.GenericObject);
                    var createdIds = new List<(string, string)>();
                    // Each generic object file is uploaded as an artifact; the returned map from
                    // data file key to created id is translated through the artifact's DataFiles,
                    // giving pairs of local data file and server id for the blob uploads.
                    foreach (var artifact in genericArtifacts)
                    {
                        var content = File.ReadAllText(artifact.Filename);
                        var artifactIds = await transaction.UploadArtifactFile(publishResult, content);
                        if (artifactIds == null)
                        {
                            DisplayMessage(_("Publish to Central"), _("Failed to publish project to Central."));
                            return null;
                        }

                        foreach(var entry in artifactIds)
                        {
                            createdIds.Add((artifact.DataFiles[entry.Key], entry.Value));
                        }
                    }

                    // Keys are the data file paths, so each path may appear only once across all
                    // generic artifacts or ToDictionary throws.
                    var blobsMap = createdIds.ToDictionary(x => x.Item1, x => x.Item2);
                    var genericTransfers = CentralProgressUtils.GetTransferItemsFromArtifactBlobs(blobsMap, transaction.UploadArtifactBlob);
                    //Updated the artifacts first before doing lazy resources

                    var projectStoreFiles = metadata.Files.Where(x => !x.GenericObject).Select(x => x.Filename);
                    var publishFolder = Path.Combine(QualeRo.Settings.Store.Instance.PublishCachePath, projectUUID, PublishEventFolder);
                    var listOfProjectStoreFiles = projectStoreFiles.ToList();

                    // Only files lying directly in the publish folder whose full path appears,
                    // ignoring case, in the metadata's non-generic list go into the manifest, so
                    // metadata filenames must be full paths inside that folder to match.
                    List<FileInfo> listOfStoreFilePath = Directory.GetFiles(publishFolder).Where(x => listOfProjectStoreFiles.Contains(x, StringComparer.InvariantCultureIgnoreCase)).Select(x => new FileInfo(x)).ToList();

                    // Manifest creation returns both the manifest and a map from file id to local
                    // path; that map later drives the individual file uploads.
                    var (createManifestResult, idMap) = await transaction.CreateProjectManifest(publishResult, listOfStoreFilePath, publishFolder);
                    if (createManifestResult == null)
                    {
                        DisplayMessage(_("Publish to Central"), _("Failed to publish project manifest to Central."));
                        return null;
                    }
                    var manifest = JsonConvert.SerializeObject(createManifestResult);

                    var utilFolder = Path.Combine(publishFolder, ManifestFileName);

                    // The manifest is written beside the store files because the upload below
                    // reads it from this path.
                    File.WriteAllText(utilFolder, manifest);

                    var uploadManifestResult = await transaction.UploadProjectManifest(publishResult, utilFolder);                    
                    // A non-empty result is treated as an error; empty or null means success. The
                    // message shown includes this result as the error detail.
                    if (!String.IsNullOrEmpty(uploadManifestResult))
                    {
                        DisplayMessage(_("Publish to Central"), _f($"Failed to publish project manifest to Central.\n\n{uploadManifestResult}"));
                        return null;
                    }

                    // Project file transfers come from the id map of manifest creation, so only
                    // files the manifest listed are uploaded.
                    var projectTransferItems = CentralProgressUtils.GetTransferItemsFromProjectFiles(idMap.ToDictionary(f => f.Key, f => new FileInfo(f.Value)), transaction.UploadProjectFile, null);                    
                    var transferItems = genericTransfers.Concat(projectTransferItems);                                       

                    var details = new CentralTransferDetails()
                    {
                        TransferOperation = CentralOperationType.Upload,
                        ProjectName = project.name,
                        ServerName = server.name,
                        BranchName = publishResult.branch_name,
                        PortalUrl = project.share_project_url.href,
                        PublishEventLink = publishResult.self_link.href,
                        PublishEventId = publishResult.id,
                        ServerUUID = server.instance_id.ToString(),
                        ClientProductName = clientApplication?.Application.GetProductString(),
                        ClientProductVersion = clientApplication?.Version,
                    };

                    // The transaction and details go with the transfer items so the progress view
                    // reports against this publish event and server.
                    CentralProgressUtils.CreateAndShowProgressBar(transaction, transferItems, details, true);
                    dispathcher.Dispatcher.Invoke(() =>
                    {
                        presenter.ShowNotificationWindow(true);
                    });

                    //return the Revision object for the mex scripting API so it can do something with it
                    var stage = transaction.Stages.items.Where(s => s.id == publishResult.stage_id).FirstOrDefault();
                    // A stage id with no match gives null, which BuildResultAsRevision turns into
                    // an empty stage name.
                    return BuildResultAsRevision(CentralClientUtils.ToCentralProject(project, CentralClientUtils.ToCentralServer(server)), publishResult, stage);
                }
            }

            return null;
        }

        /// <summary>
        /// Looks up one revision by server instance, project and branch, returning null as soon as
        /// any part is not found. A null revisionId is passed on unchanged to
        /// GetCentralRevisionAsync.
        /// </summary>
        public static async Task<CentralRevision> CentralGetRevisionEvent(ClientApplication clientApplication, IEnumerable<Ixritra.Id.Client.API.DataContracts.CentralServer> servers, Guid instanceId, Guid projectId, int branchId, int? revisionId = null)
        {
            var presenter = QualeRoApplication.SystemTrayIconPresenter.Value;
            if (presenter == null || !presenter.IsConnected)
            {
                return null;
            }

            var dispathcher = QualeRoApplication.MainApplication.Value;
            if (dispathcher == null)
            {
                return null;
            }
            var transaction = TransactionFactory.Instance.MakeCentralTransaction();

            var server = servers.Where(s => s.instance_id == instanceId).FirstOrDefault();
            if (server == null)
            {
                return null;
            }

            // Only the first project found is used.
            var project = (await CentralClientUtils.FindProjectAsync(transaction, clientApplication, server, projectId)).FirstOrDefault();
            if (project == null)
            {
                return null;
            }

            var branch = (await CentralClientUtils.FindBranchAsync(transaction, project, branchId)).FirstOrDefault();
            if (branch == null)
            {
                return null;
            }

            var publishEvent = await CentralClientUtils.GetCentralRevisionAsync(transaction, project, branch, revisionId);

            // The revision is built from nested conversions: the server into the project, the
            // project into the branch, then the branch into the revision.
            var result = CentralClientUtils.ToCentralRevision(publishEvent, CentralClientUtils.ToCentralBranch(branch, CentralClientUtils.ToCentralProject(project, CentralClientUtils.ToCentralServer(server))));

            //Get the project stage name from it's stage id
            var stage = transaction.Stages.items.Where(s => s.id == publishEvent.stage_id).FirstOrDefault();

            // An unknown stage id gives an empty stage name rather than null.
            result.Stage = stage?.name ?? "";

            return result;
        }

        /// <summary>
        /// Runs the download dialog on the dispatcher and returns its result as is; when the
        /// presenter or main application is unavailable it returns a null revision with an empty
        /// event id and download path.
        /// </summary>
        public static (CentralRevision revision, string eventId, string downloadPath) CentralDownload(ClientApplication clientApplication, List<Ixritra.Id.Client.API.DataContracts.CentralServer> servers, string instanceUUID, string projectUUID)
        {
            var presenter = QualeRoApplication.SystemTrayIconPresenter.Value;

            if (presenter != null && presenter.IsConnected)
            {
                var dispathcher = QualeRoApplication.MainApplication.Value;
                if (dispathcher != null)
                {
                    var transaction = TransactionFactory.Instance.MakeCentralTransaction();
                    var downloadInformation = dispathcher.Dispatcher.Invoke(() =>
                       presenter.DownloadProject(transaction, clientApplication, servers, instanceUUID, projectUUID));
                    return downloadInformation;
                }
            }

            return (null, String.Empty, String.Empty);
        }

        /// <summary>
        /// Queues the transfers for one download: the blobs of each generic artifact, then project
        /// files not already copied from the local cache. Generic blobs are saved as "key_n" in the
        /// project folder, where n counts from 0 within each artifact, so an artifact keyed 7 with
        /// two blobs gives files 7_0 and 7_1.
        /// </summary>
        internal static void DownloadProjectDataFiles(CentralProjectManifest manifest, Dictionary<int, string> generics, string downloadPath, CentralTransaction transaction, CentralTransferDetails details)
        {
            var presenter = QualeRoApplication.SystemTrayIconPresenter.Value;

            if (presenter != null && presenter.IsConnected)
            {
                var dispathcher = QualeRoApplication.MainApplication.Value;
                if (dispathcher != null)
                {
                    var projectFolder = new DirectoryInfo(downloadPath).ToString();

                    List<CentralTransferItem> genericTransfers = new List<CentralTransferItem>();
                    foreach (var kvp in generics)
                    {
                        List<CentralTransferItem> genericTransferItems = transaction.GetBlobsToDownloadFromArtifact(kvp.Value).ToList();
                        int counter = 0;
                        // counter is captured by the lambda and incremented once per item; it
                        // restarts at 0 for each artifact because it is declared inside the loop.
                        genericTransferItems.ForEach(x => { x.File = new FileInfo(Path.Combine(projectFolder, $"{kvp.Key}_{counter++}")); x.TransferFunction = transaction.DownloadArtifactBlob; });
                        genericTransfers.AddRange(genericTransferItems);
                    }

                    // Files whose hash matches an earlier download are copied into downloadPath
                    // now; only the returned items are downloaded.
                    var manifestItems = CopyFromLocalFiles(manifest.manifest_items, downloadPath);
                    // Each remaining item gets a target file named by its file id, so file ids
                    // must be unique or ToDictionary throws.
                    var fileMap = manifestItems.ToDictionary(f => f.file_id, f => new FileInfo(Path.Combine(projectFolder, f.file_id.ToString())));

                    if (!Directory.Exists(projectFolder))
                    {
                        Directory.CreateDirectory(projectFolder);
                    }
                    var transferItems = CentralProgressUtils.GetTransferItemsFromProjectFiles(fileMap, transaction.DownloadProjectFile, manifestItems);
                    // SaveProjectFile receives each downloaded file's bytes and writes them to
                    // every path the item lists.
                    transferItems.ForEach(x => x.OnFileTransfer = SaveProjectFile);

                    var allTransferItems = genericTransfers.Concat(transferItems);
                    CentralProgressUtils.CreateAndShowProgressBar(transaction, allTransferItems, details, true);
                    dispathcher.Dispatcher.Invoke(() =>
                    {
                        presenter.ShowNotificationWindow(true);
                    });
                }
            }
        }

        /// <summary>
        /// Writes one downloaded content to each listed relative path under the target file's
        /// folder, creating subfolders as needed. A path that resolves outside that folder, such as
        /// "..\x.txt", is skipped.
        /// </summary>
        private static void SaveProjectFile(CentralTransferItem file, byte[] contents)
        {
            foreach (var path in file.Filenames)
            {
                var packagePath = Path.Combine(file.File.DirectoryName, path);
                if (!IsInsideFolder(file.File.DirectoryName, packagePath))
                {
                    continue;
                }
                var dir = Path.GetDirectoryName(packagePath);
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                File.WriteAllBytes(packagePath, contents);
            }
        }

        /// <summary>
        /// Reuses files from earlier downloads: every manifest under the download cache is read,
        /// and each requested item whose hash matches a cached item is copied from that cached copy
        /// to each of its own relative paths under copyTo. Items with no match, with a cached path
        /// outside its folder, or whose cached file is missing are returned for download.
        /// </summary>
        public static List<CentralProjectManifestItem> CopyFromLocalFiles(List<CentralProjectManifestItem> manifestItems, string copyTo)
        {
            //get list of all downloaded manifests, extract files
            var downloadedManifests = Directory.GetFiles(QualeRo.Settings.Store.Instance.DownloadCachePath, ManifestFileName, SearchOption.AllDirectories);
            Dictionary<CentralProjectManifestItem, string> others = new Dictionary<CentralProjectManifestItem, string>();
            foreach (var manifestFile in downloadedManifests)
            {
                var manifest = File.ReadAllText(manifestFile);
                var projectManifest = JsonConvert.DeserializeObject<CentralProjectManifest>(manifest);

                projectManifest.manifest_items.ForEach(x => others.Add(x, manifestFile));
            }


            //compare to those files hashes
            List<CentralProjectManifestItem> filesToDownload = new List<CentralProjectManifestItem>();
            foreach (var item in manifestItems)
            {
                // The first cached item with an equal hash wins, whichever manifest it came from.
                var kvp = others.FirstOrDefault(x => x.Key.file_hash == item.file_hash);
                if (kvp.Key == null)
                {
                    filesToDownload.Add(item);
                    continue;
                }

                // The source is only the cached item's first listed file, taken relative to the
                // folder holding its manifest.
                var localPath = Path.Combine(Path.GetDirectoryName(kvp.Value), kvp.Key.files.First());
                if (!IsInsideFolder(Path.GetDirectoryName(kvp.Value), localPath))
                {
                    filesToDownload.Add(item);
                    continue;
                }

                //copy files
                foreach (var file in item.files)
                {
                    var fullPath = Path.Combine(copyTo, file);
                    // Target paths that would escape copyTo are skipped and are not queued for
                    // download either.
                    if (!IsInsideFolder(copyTo, fullPath))
                    {
                        continue;
                    }
                    if (!Directory.Exists(Path.GetDirectoryName(fullPath)))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
                    }
                    // If the cached file is gone, the item is queued once and copying stops for
                    // it; files already copied for that item stay in place.
                    if (File.Exists(localPath))
                    {
                        File.Copy(localPath, fullPath);
                    }
                    else
                    {
                        filesToDownload.Add(item);
                        break;
                    }
                }
            }
            return filesToDownload;
        }

        /// <summary>
        /// Resolves both paths to absolute form and checks that the path starts with the base plus
        /// a trailing separator, so "C:\cache\a\b" is inside "C:\cache\a" but "C:\cache\ab" is not.
        /// Case is ignored, and an empty base means the current directory.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string path)
        {
            var basePath = Path.GetFullPath(String.IsNullOrEmpty(baseFolder) ? "." : baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Picks a fresh folder for a download under the download cache. If the project folder does
        /// not exist yet, it is created and returned itself. Otherwise a numbered subfolder under
        /// the event id is created: "1" for a new event, else one more than the current count of
        /// subfolders, so with subfolders 1 and 2 present the result ends in 3.
        /// </summary>
        public static string GetDownloadFolder(string projectUUID, string publishEventId)
        {
            var projectEventPath = Path.Combine(QualeRo.Settings.Store.Instance.DownloadCachePath, projectUUID);

            if (!Directory.Exists(projectEventPath))
            {
                Directory.CreateDirectory(projectEventPath);  
            }
            else
            {
                if (!Directory.Exists(Path.Combine(projectEventPath, publishEventId)))
                {
                    projectEventPath = Path.Combine(projectEventPath, publishEventId, "1");
                    Directory.CreateDirectory(projectEventPath);
                }
                else
                {
                    var existingProjectPath = Path.Combine(projectEventPath, publishEventId);
                    DirectoryInfo d = new DirectoryInfo(existingProjectPath);
                    var directories = d.GetDirectories();

                    projectEventPath = Path.Combine(projectEventPath, publishEventId, (directories.Count() + 1).ToString());
                    Directory.CreateDirectory(projectEventPath);
                }                
            }
            
            return projectEventPath;
        }

        /// <summary>
        /// Must be called before CentralPublishEvent, which combines this value into the publish
        /// folder path.
        /// </summary>
        public static void SetPublishEventFolder(String publishEventGuid)
        {
            PublishEventFolder = publishEventGuid;
        }

        /// <summary>
        /// Returns the recorded completion flag for a path, or false when the path was never
        /// tracked; the path lookup ignores case.
        /// </summary>
        public static bool CheckDownloadCompleted(string downloadPath)
        {
            try
            {
                if (Downloads.ContainsKey(downloadPath))
                {
                    if(Downloads.TryGetValue(downloadPath, out bool status))
                    {
                        return status;
                    }
                }
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Records or overwrites the flag for a path; calling it without a status marks the
        /// download as not completed.
        /// </summary>
        public static void TrackDownloadStatus(string downloadPath, bool status = false)
        {
            try
            {
                if (Downloads.ContainsKey(downloadPath))
                {
                    Downloads.AddOrUpdate(downloadPath, status, (key, currentValue) => (status));
                }
                else
                {
                    Downloads.TryAdd(downloadPath, status);
                }
            }
            catch { }
        }

        /// <summary>
        /// Shows an OK message box through the dispatcher; the message is dropped when the
        /// presenter is missing or disconnected.
        /// </summary>
        static void DisplayMessage(string title, string message)
        {
            var presenter = QualeRoApplication.SystemTrayIconPresenter.Value;
            if (presenter != null && presenter.IsConnected)
            {
                var showMessage = new Func<string, string, MessagePresenter.Buttons, MessagePresenter.ResultTypes>(presenter.ShowMessageBoxOverExistingView);
                var dispathcher = QualeRoApplication.MainApplication.Value;
                if (dispathcher != null)
                {
                    dispathcher.Dispatcher.Invoke(showMessage, title, message, MessagePresenter.Buttons.OK);
                }
            }
        }

        /// <summary>
        /// Adds an InProgress entry for a new upload; returns false and keeps the existing entry if
        /// the key is already tracked.
        /// </summary>
        static bool TrackUpload(string serverUUID, int eventId, string projectId)
        {
            var trackingKey = $"{serverUUID}_{eventId}";
            return Uploads.TryAdd(trackingKey, Tuple.Create(projectId, new CentralTransferStatus() { ServerUUID = serverUUID, EventId = eventId, Status = CentralTransferCompletionStatus.InProgress }));
        }

        /// <summary>
        /// Replaces the status of a tracked upload while keeping its project id. Returns false if
        /// the upload was never tracked, or if the entry changed between the read and the update,
        /// since TryUpdate compares against the value read.
        /// </summary>
        public static bool UpdateUploadStatus(string serverUUID, int eventId, CentralTransferCompletionStatus newStatus, string error="")
        {
            var trackingKey = $"{serverUUID}_{eventId}";
            if (!Uploads.TryGetValue(trackingKey, out var currentValue))
            {
                return false;
            }

            var updatedValue = new CentralTransferStatus() { ServerUUID = serverUUID, EventId = eventId, Status = newStatus, Error = error };
            return Uploads.TryUpdate(trackingKey, Tuple.Create(currentValue.Item1, updatedValue), currentValue);
        }

        /// <summary>
        /// Returns the tracked project id and status, or an empty project id with a default status
        /// when the upload is unknown.
        /// </summary>
        public static Tuple<string, CentralTransferStatus> GetUploadStatus(string serverUUID, int eventId)
        {
            var trackingKey = $"{serverUUID}_{eventId}";
            if (Uploads.TryGetValue(trackingKey, out var value))
            {
                return value;
            }
            return Tuple.Create(string.Empty, new CentralTransferStatus());
        }

        private static string _n(string text)
        {
            return text;
        }

        /// <summary>
        /// Translates a literal into the current language; _f passes the interpolated string itself
        /// rather than its formatted result.
        /// </summary>
        private static string _(string text)
        {
            return Translate.TranslateString(text, Translate.GetCurrentLanguage());
        }

        private static string _f(FormattableString text)
        {
            return Translate.TranslateFormattableString(text, Translate.GetCurrentLanguage());
        }
    }
}
