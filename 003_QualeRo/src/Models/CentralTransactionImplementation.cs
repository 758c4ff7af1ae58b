/*
 * Implements one session with the project-collaboration server. Connect gets a licence token for
 * the entitlement and builds the API client for https host:port. It then makes sure the user's
 * terms are accepted, asking on the UI thread when needed, and caches projects, stages and a
 * lowercased feature list. Every later call reuses that client, and the cached "zstd" feature
 * decides whether manifests are ZStd- or ZPAQ-compressed on both upload and download. Publishing
 * runs CreateProjectManifest, which hashes files and asks which fingerprints the server lacks,
 * then UploadProjectManifest, while artifact JSON is walked for upload_required nodes to find
 * blobs to send or fetch.
 */
using Ixritra.Id.Client.API;
using Ixritra.Id.Client.API.DataContracts;
using QualeRo.Services;
using QualeRo.Settings;
using QualeRo.Utils;
using QualeRo.Utils.Central;
using ImpromptuNinjas.ZStd;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Garsavia.Central.Client.API;
using Garsavia.Central.Client.API.DataContracts;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using QualeRo.Presenters;
using SessionToken = QualeRo.Settings.SessionToken;

namespace QualeRo.Models
{
    using CentralServer = Ixritra.Id.Client.API.DataContracts.CentralServer;
    using CentralProject = Garsavia.Central.Client.API.DataContracts.CentralProject;
    internal class CentralTransactionImplementation : CentralTransaction, IDisposable
    {
        private static ILog log = LogManager.GetLogger(typeof(CentralTransactionImplementation));

        /// <summary>
        /// CheckCentralConnection waits this many milliseconds between failed attempts, so with
        /// MaxTries 10 the total wait is at most about 10 × 10 s = 100 s.
        /// </summary>
        private static int CheckIntervalInMilliSeconds = 10000;
        private static int MaxTries = 10;

        private ICentralClient __client;
        /// <summary>
        /// Builds a client on first read from the stored host, port, token and user agent, so it
        /// relies on Connect having stored them; Connect then installs its own client through the
        /// setter.
        /// </summary>
        private ICentralClient Client
        {
            get
            {
                if (__client == null)
                    __client = CentralClientFactory.CreateClient(GetCentralServerUrl(), _token, true, _userAgent);
                return __client;
            }
            set
            {
                __client = value;
            }
        }

        private Guid _entitlementId;
        private string _host;
        private int _port;
        private string _token;
        private string _userAgent;
        private CentralFeatures _serverFeatures;

        /// <summary>
        /// The finalizer path passes false, which releases nothing; only an explicit Dispose call
        /// disposes the client.
        /// </summary>
        ~CentralTransactionImplementation()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The client is disposed only when called from Dispose, because during finalization the
        /// client object may already have been finalized itself.
        /// </summary>
        protected void Dispose(bool iAmBeingCalledFromDisposeAndNotFinalize)
        {
            if (iAmBeingCalledFromDisposeAndNotFinalize)
            {
                if (__client != null)
                {
                    __client.Dispose();
                }
            }
        }

        /// <summary>
        /// Runs the login steps in a fixed order and stops at the first failure, returning false
        /// with the client's last error, or with a translated message when the terms are declined;
        /// (true, null) comes back only after every step has succeeded.
        /// </summary>
        public override async Task<(bool success, CentralClientError error)> Connect(
            CentralServer server,
            SessionToken sessionToken,
            ClientApplication clientApplication)
        {
            // These values feed GetCentralServerUrl, CheckCentralConnection and the lazy Client
            // getter for the rest of the session.
            _entitlementId = server.entitlement_id;
            _host = server.host;
            _port = server.port;
            // The identity client is needed only for the licence token and is disposed when
            // Connect returns, on every exit path.
            using (var client = XIDClientFactory.MakeClient())
            {
                // The returned token becomes the credential passed to CreateClient below, so it
                // must be stored before the client is built.
                var licResp = await client.GetLicenseToken(sessionToken, _entitlementId, "CENTRAL_SERVER_INSTANCE_LOGIN_LI");
                _token = licResp.Token;
        

                // Set the user agent text from the client application
                _userAgent = clientApplication.UserAgent();

                //Create the client
                Client = CentralClientFactory.CreateClient(GetCentralServerUrl(), _token, true, _userAgent);

                // The API root is reused by GetProjects and GetProjectStages; a null result is
                // treated as failure with the detail read from GetLastError, a pattern repeated
                // for every step below.
                var api = await Client.GetApi();
                if (api == null)
                {
                    var err = Client.GetLastError();
                    log.Error($"Central API - {JsonConvert.SerializeObject(err)}");
                    return (false, err);
                }

                var terms = await Client.GetMyTermsAndConditions();
                if (terms == null)
                {
                    var err = Client.GetLastError();
                    log.Error($"Central TermsAndConditions - {JsonConvert.SerializeObject(err)}");
                    return (false, err);
                }
                // The user is asked only when the tray presenter exists and reports itself
                // connected; otherwise this block is skipped and Connect goes on without accepting
                // the terms.
                if (!terms.accepted)
                {
                    var accepted = false;
                    var presenter = QualeRoApplication.SystemTrayIconPresenter.Value;

                    if (presenter != null && presenter.IsConnected)
                    {
                        var app = QualeRoApplication.MainApplication.Value;
                        if (app != null)
                        {
                            // Dispatcher.Invoke runs the dialog synchronously on the WPF UI
                            // thread, because after the awaits this code may be on a worker
                            // thread, and blocks until the user answers.
                            accepted = app.Dispatcher.Invoke<bool>(presenter.ShowAcceptCentralTermsAndConditions);
                        }

                        // accepted stays false when no main application exists as well, so a
                        // missing window and a refusal both end with the same translated message.
                        if (!accepted)
                        {
                            return (false, new CentralClientError
                            {
                                ErrorReason = _("Central Terms and Conditions must be accepted before you can use the service")
                            });
                        }

                        // The acceptance is recorded on the server only after the user agreed
                        // locally; a server failure here still fails Connect.
                        if (!await Client.AcceptMyTermsAndConditions())
                        {
                            var err = Client.GetLastError();
                            log.Error($"Central AcceptTermsAndConditions - {JsonConvert.SerializeObject(err)}");
                            return (false, err);
                        }
                    }
                }

                // Projects and Stages are read through the API root fetched above, and each is set
                // before its null check, so a failure leaves the null value stored.
                Projects = await Client.GetProjects(api);
                if (Projects == null)
                {
                    var err = Client.GetLastError();
                    log.Error($"Central Projects - {JsonConvert.SerializeObject(err)}");
                    return (false, err);
                }

                Stages = await Client.GetProjectStages(api);
                if (Stages == null)
                {
                    var err = Client.GetLastError();
                    log.Error($"Central Project Stages - {JsonConvert.SerializeObject(err)}");
                    return (false, err);
                }

                _serverFeatures = await Client.GetFeatures();
                if (_serverFeatures == null)
                {
                    var err = Client.GetLastError();
                    log.Error($"Central Features - {JsonConvert.SerializeObject(err)}");
                    return (false, err);
                }

                // Lowercased once so that the later Contains("zstd") checks match whatever case
                // the server sends; for example "ZSTD" becomes "zstd".
                _serverFeatures.features = _serverFeatures.features.Select(x => x.ToLowerInvariant()).ToList();

                return (true, null);
            }
        }

        /// <summary>
        /// Passes the cached project list along with the new project. On failure it only logs, so
        /// null reaches the caller, as in the query methods below.
        /// </summary>
        public override async Task<CentralProject> RegisterCentralProjectAsync(CentralRegisterProject newProject)
        {
            var ret = await Client.RegisterProject(Projects, newProject);
            if (ret == null)
            {
                var err = Client.GetLastError();
                log.Error($"Central RegisterCentralProjectAsync - {JsonConvert.SerializeObject(err)}");
            }

            return ret;
        }


        public override async Task<CentralBranchList> GetProjectBranchesAsync(CentralProject project)
        {
            var ret = await Client.GetProjectBranches(project);
            if (ret == null)
            {
                var err = Client.GetLastError();
                log.Error($"Central GetProjectBranchesAsync - {JsonConvert.SerializeObject(err)}");
            }

            return ret;
        }

        public override async Task<CentralPublishEvent> GetPublishEvent(CentralPublishEventSlim ev)
        {
            var ret = await Client.GetPublishEvent(ev);
            if (ret == null)
            {
                var err = Client.GetLastError();
                log.Error($"Central GetPublishEvent - {JsonConvert.SerializeObject(err)}");
            }

            return ret;
        }

        /// <summary>
        /// Lists every event of the project and keeps those whose branch_name equals branchName
        /// exactly, case-sensitively. It sorts them by timestamp and fetches the full details of
        /// the last one. Null is returned when the list fails, the branch has no events or the
        /// detail fetch fails. OrderBy is stable, so among equal timestamps the one listed last by
        /// the server wins.
        /// </summary>
        public override async Task<CentralPublishEvent> GetLastPublishEvent(CentralProject project, string branchName)
        {
            var events = await Client.GetPublishEvents(project);
            if (events == null)
            {
                var err = Client.GetLastError();
                log.Error($"Central GetLastPublishEvent - {JsonConvert.SerializeObject(err)}");
                return null;
            }

            var branchEvents = events.items.Where(x => x.branch_name == branchName);
            if (!branchEvents.Any())
                return null;

            branchEvents = branchEvents.OrderBy(x => x.timestamp);

            var lastPublishEvent = await Client.GetPublishEvent(branchEvents.Last());
            if (lastPublishEvent == null)
            {
                var err = Client.GetLastError();
                log.Error($"Central GetLastPublishEvent - {JsonConvert.SerializeObject(err)}");
            }

            return lastPublishEvent;
        }

        public override async Task<CentralPublishEventSlimList> GetPublishEventsAsync(CentralProject project)
        {
            var ret = await Client.GetPublishEvents(project);
            if (ret == null)
            {
                var err = Client.GetLastError();
                log.Error($"Central GetPublishEventsAsync - {JsonConvert.SerializeObject(err)}");
            }

            return ret;
        }

        /// <summary>
        /// The error element carries the server's raw ErrorResponse text, and it is null when
        /// publishing succeeded.
        /// </summary>
        public override async Task<(CentralPublishEvent pub, string error)> PublishCentralProjectAsync(CentralProject project, CentralPublishRequest publish)
        {
            var ret = await Client.PublishProject(project, publish);
            if (ret == null)
            {
                var err = Client.GetLastError();
                log.Error($"Central PublishCentralProjectAsync - {JsonConvert.SerializeObject(err)}");
                return (ret, err.ErrorResponse);
            }

            return (ret, null);
        }

        /// <summary>
        /// A null event returns false without contacting the server.
        /// </summary>
        public override async Task<bool> FinishPublishEvent(CentralPublishEvent ev)
        {
            if (ev == null)
                return false;

            return await Client.FinishPublishEvent(ev);
        }

        public override async Task<(CentralProject project, string error)> UpdateProject(CentralProject project)
        {
            var ret = await Client.UpdateProject(project);
            if (ret == null)
            {
                var err = Client.GetLastError();
                log.Error($"Central UpdateProject - {JsonConvert.SerializeObject(err)}");
                return (ret, err.ErrorResponse);
            }

            return (ret, null);
        }

        /// <summary>
        /// Starts one GetArtifact request per generic entry at the same time, keyed by entry id,
        /// and waits for all of them; reading Result afterwards then no longer blocks. A repeated
        /// id makes ToDictionary throw, and any failed request faults WhenAll, so its exception
        /// surfaces here.
        /// </summary>
        public override async Task<Dictionary<int, string>> GetArtifacts(CentralPublishEvent ev)
        {
            var tasks = ev.generics.ToDictionary(x => x.id, x => Client.GetArtifact(x.self_link.href));

            await Task.WhenAll(tasks.Values);

            return tasks.ToDictionary(x => x.Key, x => x.Value.Result);
        }

        public override IEnumerable<CentralTransferItem> GetBlobsToDownloadFromArtifact(string artifactJson)
        {
            // Empty or whitespace JSON gives an empty sequence and a warning instead of a parse
            // exception; any other invalid JSON still throws from JObject.Parse.
            if (string.IsNullOrWhiteSpace(artifactJson))
            {
                log.Warn("Central GetBlobsToDownloadFromArtifact - artifactJson is null or empty");
                return Enumerable.Empty<CentralTransferItem>();
            }

            var
                jObject = JObject.Parse(artifactJson);
            // Every object that carries an upload_required property becomes a download item,
            // whatever that property's value is.
            var nodes = this.GetNodesWithUploadProperty(jObject);
            return GetDownloadItems(nodes);
        }


        /// <summary>
        /// An empty string means success; any non-empty string is the server's error response.
        /// </summary>
        public override async Task<string> DeletePublishEvent(int eventId)
        {
            var success = await Client.DeletePublishEvent(eventId);
            if (!success)
            {
                var err = Client.GetLastError();
                log.Error($"Central DeletePublishEvent - {JsonConvert.SerializeObject(err)}");
                return err.ErrorResponse;
            }

            return String.Empty;
        }

        /// <summary>
        /// Picks ZStd when the server lists "zstd" and ZPAQ otherwise, and also falls back to ZPAQ
        /// when ZStd decoding throws ZStdException. When both paths fail the result is null with a
        /// translated message. The ZPAQ path can also return a null manifest with an empty error
        /// when no extracted file is found.
        /// </summary>
        public override async Task<(CentralProjectManifest projectManifest, string error)> GetProjectManifest(CentralPublishEvent pubEvent)
        {
            // Get the manifest byte array
            var projectManifestResponse = await Client.GetProjectManifest(pubEvent);
            if (projectManifestResponse == null)
            {
                var err = Client.GetLastError();
                log.Error($"Central GetProjectManifest - {JsonConvert.SerializeObject(err)}");
                return (null, err.ErrorResponse);
            }

            var uncompressZpaq = !_serverFeatures.features.Contains("zstd");

            if (_serverFeatures.features.Contains("zstd"))
            {
                try
                {
                    // Decompress manifest with ZSTD
                    using (var inputStream = new MemoryStream(projectManifestResponse))
                    using (var zstdDecompressStream = new ZStdDecompressStream(inputStream, 4096))
                    using (var outStream = new MemoryStream())
                    {
                        // The whole manifest is decompressed into memory through a 4096-byte
                        // buffer before it is parsed.
                        zstdDecompressStream.CopyTo(outStream);

                        var byteBuffer = outStream.ToArray();
                        // The decompressed bytes are read as UTF-8 JSON text.
                        return (JsonConvert.DeserializeObject<CentralProjectManifest>(Encoding.UTF8.GetString(byteBuffer)), string.Empty);
                    }
                }
                catch (ZStdException e)
                {
                    // Only ZStdException reaches this fallback; a JSON deserialization error above
                    // still propagates to the caller.
                    log.Error($"Central GetProjectManifest - Decompress ZSTD - {e.InnerException?.Message ?? e.Message}");
                    uncompressZpaq = true;
                }
            }

            if (uncompressZpaq)
            {
                try
                {
                    // Decompress manifest with ZPAQ
                    var tempFile = Path.GetTempFileName();
                    // DecompressArchive takes paths, so the bytes go to a temp file first, and
                    // extraction goes into a fresh random directory so that the first file found
                    // there belongs to this archive.
                    var extractLocation = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                    Directory.CreateDirectory(extractLocation);
                    File.WriteAllBytes(tempFile, projectManifestResponse);
                    ZpaqUtils.DecompressArchive(tempFile, extractLocation);
                    return (ParseProjectManifest(extractLocation), string.Empty);
                }
                catch (Exception e)
                {
                    log.Error($"Central GetProjectManifest - Decompress ZPAQ - {e.InnerException?.Message ?? e.Message}");
                }
            }

            return (null, _("Error decompressing project manifest"));
        }

        /// <summary>
        /// Returns null when the extraction directory is missing or holds no file at any depth
        /// searched.
        /// </summary>
        private CentralProjectManifest ParseProjectManifest(string manifestLocation)
        {
            var directory = new DirectoryInfo(manifestLocation);
            if (!directory.Exists)
            {
                return null;
            }

            var file = GetExtractedFile(directory);

            if (file == null)
            {
                return null;
            }

            var manifest = File.ReadAllText(file.FullName);

            return JsonConvert.DeserializeObject<CentralProjectManifest>(manifest);
        }

        /// <summary>
        /// Searches depth-first, but at each level only the first subdirectory listed is entered;
        /// for dir/a/b/x.json it descends into a, then b, and returns x.json.
        /// </summary>
        private FileInfo GetExtractedFile(DirectoryInfo dir)
        {
            if (dir.GetFiles().Any())
            {
                return dir.GetFiles().First();
            }

            if (dir.GetDirectories().Any())
            {
                return GetExtractedFile(dir.GetDirectories().First());
            }

            return null;
        }

        // Download file
        public override async Task<Tuple<FileTransferStatus, string, byte[]>> DownloadProjectFile(int id, FileInfo file, ICentralFileProgressHandler progressHandler)
        {
            // This method and the three transfer methods after it forward straight to the client
            // and return its status, message and byte tuple unchanged, with no logging here.
            return await Client.DownloadProjectDataFile(id, file, progressHandler);
        }

        // Upload file
        public override async Task<Tuple<FileTransferStatus, string, byte[]>> UploadProjectFile(int id, FileInfo file, ICentralFileProgressHandler progressHandler)
        {
            return await Client.UploadProjectDataFile(id, file, progressHandler);
        }

        public override async Task<Tuple<FileTransferStatus, string, byte[]>> UploadArtifactBlob(string url, FileInfo file,
            ICentralFileProgressHandler progressHandler)
        {
            return await Client.UploadArtifactBlob(url, file, progressHandler);
        }

        public override async Task<Tuple<FileTransferStatus, string, byte[]>> DownloadArtifactBlob(string url, FileInfo file,
            ICentralFileProgressHandler progressHandler)
        {
            return await Client.DownloadArtifactBlob(url, file, progressHandler);
        }

        /// <summary>
        /// Groups files by SHA-256 content hash so that identical files share one manifest item. It
        /// then asks the server which hashes it already holds and returns the manifest plus a map
        /// from each new file id to one local path to upload. For example, a.txt and b.txt with the
        /// same content plus a different c.txt give item_count 2 and file_count 3; if only c's hash
        /// is missing, the upload map has one entry, for c's id. When the server's answer fails, both
        /// are null.
        /// </summary>
        public override async Task<Tuple<CentralProjectManifest, Dictionary<int, string>>> CreateProjectManifest(
            CentralPublishEvent publlishEvent, List<FileInfo> files, string publishDir)
        {
            // Create the project manifest

            var manifestFiles = new Dictionary<string, ManifestItem>();
            foreach (var file in files)
            {
                // The hash is computed over the whole file contents, so every file is read in full
                // once.
                var hash = ComputeHash(file);
                if (manifestFiles.ContainsKey(hash))
                {
                    // A repeated hash only adds its path; the size recorded stays the first file's
                    // length, which equal contents make identical.
                    manifestFiles[hash].files.Add(file.FullName);
                }
                else
                {
                    manifestFiles.Add(
                    hash,
                    new ManifestItem
                    {
                        size = file.Length,
                        files = new List<string>
                        {
                            file.FullName
                        },
                    });
                }
            }

            // Get missing file ids for the project manifest
            var request = new CentralProjectFilesFingerprintsWithSizes
            {
                fingerprints = manifestFiles.Keys.ToList(),
                sizes = manifestFiles.Values.Select(x => x.size).ToList()
            };

            // The request sends fingerprints and sizes from the Keys and Values of one dictionary,
            // which enumerate in matching order, so sizes[i] belongs to fingerprints[i].
            var response = await Client.GetMissingProjectDataFiles(publlishEvent, request);
            if (response == null)
            {
                var err = Client.GetLastError();
                log.Error($"Central GetMissingProjectDataFiles - {JsonConvert.SerializeObject(err)}");
                return Tuple.Create<CentralProjectManifest, Dictionary<int, string>>(null, null);
            }
            // The server answers with parallel arrays, and each fingerprint is paired with the id
            // at the same index; for example missing_fingerprints [h1, h2] with missing_ids [7, 9]
            // map h1 to 7 and h2 to 9.
            var missingFileIds = response.missing_fingerprints.Select((k, i) => new { k = k, v = response.missing_ids[i] }).ToDictionary(x => x.k, x => x.v);
            var existingFileIds = response.existing_fingerprints.Select((k, i) => new { k = k, v = response.existing_ids[i] }).ToDictionary(x => x.k, x => x.v);


            // A hash found in neither map keeps id 0, the int default.
            foreach (var file in manifestFiles)
            {
                // Assign the file ids to the manifest file
                if (missingFileIds.ContainsKey(file.Key))
                {
                    file.Value.id = missingFileIds[file.Key];
                }
                else if (existingFileIds.ContainsKey(file.Key))
                {
                    file.Value.id = existingFileIds[file.Key];
                }
            }

            // Set up upload dictionary with the missing file ids so upload is only performed for the missing file ids
            var fileUploadList =
                missingFileIds.ToDictionary(x => x.Value, x => manifestFiles[x.Key].files.First());

            // Convert manifest to a list
            var manifestItems = manifestFiles.Select(x => new CentralProjectManifestItem
            {
                file_hash = x.Key,
                file_id = x.Value.id,
                file_size = x.Value.size,
                files = x.Value.files.Select(f => f.Substring(publishDir.Length + 1)).ToList(),
            });


            // manifestItems is a lazy query and runs here through ToList, after the ids have been
            // assigned. Each stored path drops publishDir plus one separator character, so every
            // file must lie under publishDir; with publishDir C:\pub, the path C:\pub\data\x.csv
            // is stored as data\x.csv. The upload map holds only the first path of each hash
            // group.
            return Tuple.Create(new CentralProjectManifest
            {
                event_id = publlishEvent.id,
                file_count = files.Count,
                item_count = manifestFiles.Count,
                last_loaded_time = DateTime.UtcNow.Ticks,
                manifest_items = manifestItems.ToList()
            }, fileUploadList);
        }

        /// <summary>
        /// manifest is a file path. Its bytes are compressed into a temp file with ZStd when the
        /// server lists "zstd", or into a ZPAQ archive otherwise, then uploaded to the event's
        /// project_file link. It returns an empty string on success, or a translated message after
        /// logging any exception.
        /// </summary>
        public override async Task<string> UploadProjectManifest(CentralPublishEvent publlishEvent, string manifest)
        {
            if (_serverFeatures.features.Contains("zstd"))
            {
                try
                {
                    // Compress the manifest

                    var tempFile = Path.GetTempFileName();
                    using (var fileStream = File.Create(tempFile))
                    using (var zstdCompression = new ZStdCompressStream(fileStream, 4096))
                    {
                        // The whole manifest is read into memory and written to the compressor as
                        // one block.
                        var manifestByteBuffer = File.ReadAllBytes(manifest);
                        zstdCompression.Write(manifestByteBuffer, 0, manifestByteBuffer.Length);
                        // The upload only starts after this using block closes both streams, so
                        // the temp file is complete when it is sent.
                        zstdCompression.Flush();
                    }

                    // Upload the file to central
                    await Client.UploadProjectFile(publlishEvent.project_file.href, new FileInfo(tempFile), new CentralFileProgressHandler());

                    // Delete the temporary file
                    File.Delete(tempFile);
                }
                catch (Exception e)
                {
                    log.Error($"Central - UploadProjectManifest - ZSTD - {e.InnerException?.Message ?? e.Message}");
                    return _("Error publishing manifest");
                }

                return string.Empty;
            }

            try
            {
                // Compress the manifest
                var tempFile = Path.GetTempFileName();
                // Stores the manifest in the archive under the entry name project.manifest.
                ZpaqUtils.CompressFiles(new[] { manifest }, tempFile, "project.manifest");

                // Upload the file to central
                await Client.UploadProjectFile(publlishEvent.project_file.href, new FileInfo(tempFile), new CentralFileProgressHandler());

                // Delete the temporary file
                File.Delete(tempFile);
            }
            catch (Exception e)
            {
                log.Error($"Central - UploadProjectManifest - ZPAQ - {e.InnerException?.Message ?? e.Message}");
                return _("Error publishing manifest");
            }

            return string.Empty;
        }

        /// <summary>
        /// Publishes the artifact JSON and returns a map from file_hash to binary_location for
        /// every blob the server's reply marks as needing upload, or null when the publish fails.
        /// </summary>
        public override async Task<Dictionary<string, string>> UploadArtifactFile(CentralPublishEvent ev, string jsonArtifact)
        {
            var responseJsonArtifact = await Client.PublishArtifact(ev, jsonArtifact);
            if (responseJsonArtifact == null)
            {
                var err = Client.GetLastError();
                log.Error($"Central PublishArtifact - {JsonConvert.SerializeObject(err)}");
                return null;
            }
            return GetArtifactFilesToUpload(responseJsonArtifact);
        }

        private Dictionary<string, string> GetArtifactFilesToUpload(string artifactResponse)
        {
            // Only the "artifact" node of the reply is searched.
            var root = JObject.Parse(artifactResponse)["artifact"];
            var nodes = this.GetNodesWithUploadProperty(root);
            return this.GetUploadUrlIfUploadRequired(nodes);
        }

        /// <summary>
        /// A value's ancestors include the JProperty that wraps it; skipping JProperty makes
        /// GetParent land on the enclosing object or array.
        /// </summary>
        private readonly Type[] _skipTokens = {typeof(JProperty)};

        /// <summary>
        /// parent counts container levels above the token, with 0 meaning the nearest one. In
        /// {"a":{"upload_required":true}} the value true has the ancestors property
        /// upload_required, the inner object, property a and the root, so parent 0 returns the
        /// inner object.
        /// </summary>
        private JToken GetParent(JToken token, int parent = 0)
        {
            if (token == null)
                return null;

            if (parent < 0)
                throw new ArgumentOutOfRangeException("Must be positive");


            var containers = token.Ancestors()
                .Where(a => _skipTokens.All(t => !t.IsInstanceOfType(a)))
                .Skip(parent);

            return containers.FirstOrDefault();
        }

        /// <summary>
        /// The recursive-descent path ..upload_required matches the property at any depth, and each
        /// matched value is mapped to the object that owns it.
        /// </summary>
        private IEnumerable<JToken> GetNodesWithUploadProperty(JToken parent)
        {
            var parents = new List<JToken>();
            foreach (var jToken in parent
                ?.SelectTokens($@"..upload_required")
                .ToList())
            {
                var t = this.GetParent(jToken);
                if (t != null)
                    parents.Add(t);
            }

            return parents;
        }

        /// <summary>
        /// Only nodes whose upload_required is true pass, because a missing or null value reads as
        /// false through GetValueOrDefault. Both binary_location and file_hash must be non-empty,
        /// and a repeated file_hash makes Add throw.
        /// </summary>
        private Dictionary<string, string> GetUploadUrlIfUploadRequired(IEnumerable<JToken> nodes)
        {
            var outputDict = new Dictionary<string, string>();
            if (nodes != null)
            {
                foreach (var node in nodes)
                {
                    if (node == null)
                        continue;

                    if (node.Value<bool?>("upload_required").GetValueOrDefault() != false)
                    {
                        var url = node.Value<string>("binary_location");
                        var fileHash = node.Value<string>("file_hash");
                        if (!string.IsNullOrEmpty(url) && !string.IsNullOrEmpty(fileHash))
                        {
                            outputDict.Add(fileHash, url);
                        }
                    }
                }
            }

            return outputDict;
        }


        /// <summary>
        /// Makes one item per node without checking upload_required; the file hash is the item's
        /// only file name, and content_length becomes its size.
        /// </summary>
        private IEnumerable<CentralTransferItem> GetDownloadItems(IEnumerable<JToken> nodes)
        {
            var result = new List<CentralTransferItem>();

            foreach (var node in nodes)
            {
                if(node == null)
                    continue;

                var url = node.Value<string>("binary_location");
                var size = node.Value<long>("content_length");
                var fileHash = node.Value<string>("file_hash");

                var item = new CentralTransferItem
                {
                    TransferType = CentralTransferItemType.GenericArtifact,
                    TransferUrl = url,
                    Size = size,
                    Filenames = new List<string>
                    {
                        fileHash
                    }
                };

                result.Add(item);
            }

            return result;
        }


        private string GetCentralServerUrl()
        {
            return String.Format("https://{0}:{1}", _host.TrimEnd(new[] { '/' }), _port);
        }

        /// <summary>
        /// SHA-256 over the whole file, Base64-encoded: 32 bytes give a 44-character string, which
        /// serves as the manifest fingerprint.
        /// </summary>
        private string ComputeHash(FileInfo fi)
        {
            using (FileStream fileStream = fi.OpenRead())
            {
                byte[] bytes = new SHA256Managed().ComputeHash(fileStream);
                return Convert.ToBase64String(bytes);
            }
        }

        /// <summary>
        /// Blocks the calling thread, retrying a TCP connection with a 10 s sleep after each
        /// failure. It returns true when a connection succeeds before ten sleeps have run, so the
        /// waiting lasts at most about 100 s; the counter named seconds counts sleeps, not seconds.
        /// </summary>
        public override bool CheckCentralConnection()
        {
            var seconds = 0;
            while (!this.CanConnectToServer(_host, _port) && seconds < MaxTries)
            {
                Thread.Sleep(CheckIntervalInMilliSeconds);
                seconds++;
            }

            return seconds < MaxTries;
        }

        /// <summary>
        /// Opens a TCP connection and closes it at once. Only SocketException counts as
        /// unreachable, and any other exception propagates to the caller.
        /// </summary>
        private bool CanConnectToServer(string host, int port)
        {
            try
            {
                using (var tcpClient = new TcpClient(host, port))
                {
                    return true;
                }
            }
            catch (SocketException)
            {
            }

            return false;
        }

        public override string GetPortalProjectPageUrl(int projectId)
        {
            // Uses the user_portal link from the features cached by Connect; for a portal link
            // ending in "/" and project 42, the slash is trimmed and "/projects/42" is appended.
            return $@"{_serverFeatures.user_portal.href.TrimEnd(new[] { '/' })}/projects/{projectId}";
        }

        private string _n(string text)
        {
            return text;
        }

        /// <summary>
        /// Translates into the current language, and is used for every message returned to callers.
        /// </summary>
        private string _(string text)
        {
            return Translate.TranslateString(text, Translate.GetCurrentLanguage());
        }

        public static string _f(FormattableString text)
        {
            return Translate.TranslateFormattableString(text, Translate.GetCurrentLanguage());
        }

        /// <summary>
        /// Holds the working data for one content hash while the manifest is built: the content
        /// size, every local full path with that content, and the server file id, which stays 0
        /// until it is assigned.
        /// </summary>
        internal class ManifestItem
        {
            public long size { get; set; }

            public List<string> files { get; set; }

            public int id { get; set; }
        }
    }
}
