/*
 * Wraps one HttpClient, with its base address, auth headers and cookies, to call a Central
 * server's JSON endpoints for projects, publish events, items, versions and artifacts, and to
 * stream file uploads and downloads. Each public method first clears last_error. It then goes
 * through shared helpers that resolve the link with GetEndPoint, send the request, and unwrap a
 * reply shaped as a one-entry JSON object. Failures reach callers as null, false, default or a
 * failed transfer tuple rather than as exceptions, and LogException or ReadResponseAsError records
 * the cause in last_error for GetLastError. Uploads go out through a separate short-lived client
 * that reports progress.
 */
using log4net;
using Garsavia.Central.Client.API.DataContracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Handlers;
using System.Threading.Tasks;
using System.IO;
using Newtonsoft.Json.Linq;
using System.Text;

namespace Garsavia.Central.Client.API
{
    /// <summary>
    /// Instances hold mutable per-call state, namely last_error and the Id-Token header, which
    /// every method shares. GetLastError therefore describes whichever call finished last on this
    /// instance.
    /// </summary>
    internal class CentralClient : ICentralClient, IDisposable
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(CentralClient));
        private static readonly string TextMimeType = "text/plain";
        private static readonly string JsonMimeType = "application/json";
        private static readonly string CentralAuthorizeUrl = "/authorize";
        private static readonly string CentralIDTokenHeaderKey = "Id-Token";
        private static readonly string FeatureUrl = "/feature";
        private static readonly string ApiUrl = "/api/v1";
        private static readonly string MyRolesUrl = "/my/roles";
        private static readonly string MyLicenseLimitsUrl = "/my/licence_within_limits";
        private static readonly string MyTermsAndConditionsUrl = "/my/terms_and_conditions";
        /// <summary>
        /// These two paths already include "/api/v1" because ids are appended to them directly in
        /// DeletePublishEvent and GetProjectDataFileUrl, instead of following an href returned by
        /// the server.
        /// </summary>
        private static readonly string PublishEventsUrl = "/api/v1/publish_events";
        private static readonly string ProjectDataFilesUrl = "/api/v1/project_files";
        /// <summary>
        /// Each instance has its own cookie store, so a cookie one client receives is sent only by
        /// that client.
        /// </summary>
        private CookieContainer cookieJar = new CookieContainer();

        /// <summary>
        /// This only switches log4net output on or off; last_error is recorded either way.
        /// </summary>
        public bool LogExceptions { get; set; } = true;

        /// <summary>
        /// uri and base_path must not be null, since both are trimmed before any check.
        /// </summary>
        public CentralClient(string uri, string base_path, string token, string userAgent)
        {
            // Leading slashes are dropped and exactly one is put back, so "/central" and "central"
            // both give "/central". An empty base_path or "/" leaves the field as "", and
            // endpoints then resolve straight under the host.
            base_path = base_path.TrimStart('/');
            if (!string.IsNullOrWhiteSpace(base_path))
                this.base_path = $"/{base_path}";

            request = new HttpClient(new HttpClientHandler() { CookieContainer = cookieJar })
            {
                // Every relative endpoint starts with "/", and resolving such a path against
                // BaseAddress replaces any path the uri carried. Path segments below the host
                // therefore come only from base_path.
                BaseAddress = new Uri(uri.TrimEnd('/'))
            };
            // Default headers go on every request sent through request, but not on uploads made by
            // UploadStream, which builds a client of its own.
            request.DefaultRequestHeaders.Add("Accept", JsonMimeType);
            if (!string.IsNullOrEmpty(userAgent))
                request.DefaultRequestHeaders.TryAddWithoutValidation("User-Agent", userAgent);
            if (!string.IsNullOrEmpty(token))
                request.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AuthenticationKey, token);
        }

        /// <summary>
        /// This is null after a successful call, because each public call starts by clearing it.
        /// </summary>
        public CentralClientError GetLastError() => last_error;

        private void ClearLastError() => last_error = null;

        /// <summary>
        /// Returns the id of the token that the authorize endpoint gives for id_token, or null on
        /// any failure, with last_error set.
        /// </summary>
        public async Task<string> Authorize(string id_token)
        {
            ClearLastError();
            try
            {
                // The catch below handles this exception, so a server that is not hosted ends in
                // LogException with this message and a null result.
                if (!CentralAuthorizationUtils.IsInstanceHosted(request.BaseAddress.AbsoluteUri))
                    throw new Exception("This server is not hosted, ID-Token authorization not currently supported.");

                // CheckOptions sets last_error only when the OPTIONS request throws; a non-success
                // status just returns false. The exception thrown next then replaces whatever was
                // recorded.
                var checked_authorize_end_point = await CheckOptions("Authorize", CentralAuthorizeUrl).ConfigureAwait(false);
                if (!checked_authorize_end_point)
                    throw new Exception("Authorize endpoint not found.");

                // Removing the header first keeps a single Id-Token value instead of adding one
                // more on each call. The header then stays on every later request from this
                // client, not only the authorize one.
                request.DefaultRequestHeaders.Remove(CentralIDTokenHeaderKey);
                request.DefaultRequestHeaders.Add(CentralIDTokenHeaderKey, id_token);
                return (await GetTypeFromDictResponse<CentralAuthenticationToken>("GetCentralAuthenticationToken",
                    CentralAuthorizeUrl).ConfigureAwait(false))?.id;
            }
            catch (Exception ex)
            {
                LogException("Authorize", ex);
            }
            return null;
        }

        /// <summary>
        /// Sends OPTIONS to the resolved endpoint and reports whether the status was 2xx; the
        /// response body is not read.
        /// </summary>
        private async Task<bool> CheckOptions(string methodName, string url)
        {
            try
            {
                var response = await request.SendAsync(new HttpRequestMessage(HttpMethod.Options, GetEndPoint(url)))
                    .ConfigureAwait(false);
                return response.IsSuccessStatusCode;
            }
            catch (Exception e)
            {
                LogException(methodName, e);
            }
            return false;
        }

        /// <summary>
        /// The returned object supplies the hrefs that GetProjects and GetProjectStages follow.
        /// </summary>
        public async Task<CentralApi> GetApi()
        {
            ClearLastError();
            return await GetTypeFromDictResponse<CentralApi>("GetApi", ApiUrl).ConfigureAwait(false);
        }

        public async Task<CentralRoles> GetMyRoles()
        {
            ClearLastError();
            return await GetTypeFromDictResponse<CentralRoles>("GetMyRoles", MyRolesUrl).ConfigureAwait(false);
        }

        /// <summary>
        /// false means either that the server answered false or that the call failed. GetLastError
        /// tells the two apart, since it stays null only in the first case.
        /// </summary>
        public async Task<bool> GetMyLicenseWithinLimits()
        {
            ClearLastError();
            return await GetBoolFromDictResponse("GetMyLicenseWithinLimits", MyLicenseLimitsUrl).ConfigureAwait(false);
        }

        public async Task<CentralTermsAndConditions> GetMyTermsAndConditions()
        {
            ClearLastError();
            return await GetTypeFromDictResponse<CentralTermsAndConditions>("GetMyTermsAndConditions",
                MyTermsAndConditionsUrl).ConfigureAwait(false);
        }

        /// <summary>
        /// Absolute URLs, such as hrefs returned by the server, pass through unchanged, and
        /// relative ones get base_path in front. With base_path "/central", "/my/roles" becomes
        /// "/central/my/roles", which HttpClient then resolves against BaseAddress.
        /// </summary>
        private string GetEndPoint(string url)
        {
            return Uri.IsWellFormedUriString(url, UriKind.Absolute) ? url : $"{base_path}{url}";
        }

        /// <summary>
        /// Sends an empty JSON object by PUT and returns true only for a 2xx status.
        /// </summary>
        public async Task<bool> AcceptMyTermsAndConditions()
        {
            ClearLastError();
            try
            {
                var message = new StringContent("{}", Encoding.UTF8, JsonMimeType);
                var response = await request.PutAsync(GetEndPoint(MyTermsAndConditionsUrl), message)
                    .ConfigureAwait(false);
                if (response.IsSuccessStatusCode)
                    return true;
                await ReadResponseAsError("AcceptMyTermsAndConditions", response);
            }
            catch (Exception ex)
            {
                LogException("AcceptMyTermsAndConditions", ex);
            }
            return false;
        }

        public async Task<CentralFeatures> GetFeatures()
        {
            ClearLastError();
            return await GetTypeFromDictResponse<CentralFeatures>("GetFeatures", FeatureUrl).ConfigureAwait(false);
        }

        /// <summary>
        /// The href is read here, before the helper's try block runs. A null api, or one without
        /// projects, therefore throws NullReferenceException to the caller instead of setting
        /// last_error.
        /// </summary>
        public async Task<CentralProjectList> GetProjects(CentralApi api)
        {
            ClearLastError();
            return await GetTypeFromDictResponse<CentralProjectList>("GetProjects", api.projects.href).ConfigureAwait(false);
        }

        public async Task<CentralProjectStageList> GetProjectStages(CentralApi api)
        {
            ClearLastError();
            return await GetTypeFromDictResponse<CentralProjectStageList>("GetProjectStages", api.project_stages.href).ConfigureAwait(false);
        }

        /// <summary>
        /// Posts to the list's self link, so the project list has to be fetched first.
        /// </summary>
        public async Task<CentralProject> RegisterProject(CentralProjectList projects, CentralRegisterProject project)
        {
            ClearLastError();
            return await PostTypeFromDictResponse<CentralProject, CentralRegisterProject>("RegisterProject", projects.self_link.href, project)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// The project is posted whole to its own link, and the server keeps the values sent.
        /// </summary>
        public async Task<CentralProject> UpdateProject(CentralProject project)
        {
            ClearLastError();
            return await PostTypeFromDictResponse<CentralProject, CentralProject>("UpdateProject", project.self_link.href, project)
                .ConfigureAwait(false);
        }

        public async Task<CentralBranchList> GetProjectBranches(CentralProject project)
        {
            ClearLastError();
            return await GetTypeFromDictResponse<CentralBranchList>("GetProjectBranches", project.branches.href).ConfigureAwait(false);
        }

        /// <summary>
        /// Slim entries carry a self link, which GetPublishEvent follows to get the full event with
        /// its finish, project_file, missing_files and artifacts links.
        /// </summary>
        public async Task<CentralPublishEventSlimList> GetPublishEvents(CentralProject project)
        {
            ClearLastError();
            return await GetTypeFromDictResponse<CentralPublishEventSlimList>("GetPublishEvents", project.publish_events.href).ConfigureAwait(false);
        }

        public async Task<CentralPublishEvent> GetPublishEvent(CentralPublishEventSlim ev)
        {
            ClearLastError();
            return await GetTypeFromDictResponse<CentralPublishEvent>("GetPublishEvent", ev.self_link.href).ConfigureAwait(false);
        }

        public async Task<CentralPublishEvent> PublishProject(CentralProject project, CentralPublishRequest publish)
        {
            ClearLastError();
            return await PostTypeFromDictResponse<CentralPublishEvent, CentralPublishRequest>("PublishProject", project.publish_events.href, publish)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Tells the server that every file of the event has been sent. An event named only by its
        /// id and self link is read from that link first, for its finish link.
        /// </summary>
        public async Task<bool> FinishPublishEvent(CentralPublishEvent ev)
        {
            ClearLastError();
            // If this re-read fails, finish_link is null and PostUploaded fails inside its own
            // try. It returns false, and last_error then records that second failure.
            var finish_link = ev.finish_link ?? (await GetTypeFromDictResponse<CentralPublishEvent>("FinishPublishEvent", ev.self_link.href)
                .ConfigureAwait(false))?.finish_link;
            return await PostUploaded(finish_link).ConfigureAwait(false);
        }

        public async Task<bool> DeletePublishEvent(int eventId)
        {
            ClearLastError();
            // The path is built from the id instead of taken from a link, so it goes under
            // base_path. With base_path "/central" and id 42, the DELETE goes to
            // "/central/api/v1/publish_events/42".
            return await DeleteLink(new CentralLink { href = $"{PublishEventsUrl}/{eventId}" }).ConfigureAwait(false);
        }

        /// <summary>
        /// The compressed manifest bytes as they were uploaded to the event's project_file link.
        /// </summary>
        public async Task<byte[]> GetProjectManifest(CentralPublishEvent ev)
        {
            ClearLastError();
            // The body bytes are taken raw, not unwrapped from a JSON dict. An empty body gives an
            // empty array, which still counts as success because only null is treated as failure.
            return await GetResponseAsync<byte[]>("GetProjectManifest", ev.project_file.href,
                response => response.Content.ReadAsByteArrayAsync()).ConfigureAwait(false);
        }

        public async Task<CentralMissingProjectDataFiles> GetMissingProjectDataFiles(CentralPublishEvent ev, CentralProjectFilesFingerprintsWithSizes fingerprints)
        {
            ClearLastError();
            // The fingerprints are posted as JSON to the event's missing-files link, and the
            // reply's single dict value is unwrapped like the other dict responses.
            return await PostTypeFromDictResponse<CentralMissingProjectDataFiles, CentralProjectFilesFingerprintsWithSizes>("GetMissingProjectDataFiles",
                ev.missing_files_link.href, fingerprints).ConfigureAwait(false);
        }

        /// <summary>
        /// href goes unchanged to UploadStream's client, which has no base address, so a relative
        /// href fails there and is reported as an error.
        /// </summary>
        public async Task<Tuple<FileTransferStatus, string, byte[]>> UploadProjectFile(string href, FileInfo file, ICentralFileProgressHandler progress_handler)
        {
            ClearLastError();
            return await UploadTransferFile(href, file, progress_handler).ConfigureAwait(false);
        }

        /// <summary>
        /// GetProjectDataFileUrl makes the id-based address absolute, as the upload client needs.
        /// </summary>
        public async Task<Tuple<FileTransferStatus, string, byte[]>> UploadProjectDataFile(int id, FileInfo file, ICentralFileProgressHandler progress_handler)
        {
            ClearLastError();
            return await UploadTransferFile(GetProjectDataFileUrl(id), file, progress_handler).ConfigureAwait(false);
        }

        /// <summary>
        /// The contents come back in the result only; the caller writes them to every path the
        /// manifest lists for the file.
        /// </summary>
        public async Task<Tuple<FileTransferStatus, string, byte[]>> DownloadProjectDataFile(int id, FileInfo file, ICentralFileProgressHandler progress_handler)
        {
            ClearLastError();
            return await DownloadTransferFile("DownloadProjectDataFile", GetProjectDataFileUrl(id), null, progress_handler).ConfigureAwait(false);
        }

        /// <summary>
        /// url reaches UploadStream unchanged, so it must be absolute.
        /// </summary>
        public async Task<Tuple<FileTransferStatus, string, byte[]>> UploadArtifactBlob(string url, FileInfo file, ICentralFileProgressHandler progress_handler)
        {
            ClearLastError();
            return await UploadTransferFile(url, file, progress_handler).ConfigureAwait(false);
        }

        /// <summary>
        /// The blob is written to file and also returned in the result.
        /// </summary>
        public async Task<Tuple<FileTransferStatus, string, byte[]>> DownloadArtifactBlob(string url, FileInfo file, ICentralFileProgressHandler progress_handler)
        {
            ClearLastError();
            // Unlike uploads, this url is resolved through GetEndPoint on the shared client, so
            // relative links work here.
            return await DownloadTransferFile("DownloadArtifactBlob", url, file, progress_handler).ConfigureAwait(false);
        }

        /// <summary>
        /// Posts the artifact JSON as it is and returns the server's reply, whose "artifact" root
        /// marks the blobs still to upload.
        /// </summary>
        public async Task<string> PublishArtifact(CentralPublishEvent ev, string json_artifact)
        {
            ClearLastError();
            // JRaw makes the JSON serializer in PostResponseAsync write json_artifact verbatim, so
            // the text must already be valid JSON. The reply string is returned without
            // unwrapping.
            return await PostResponseAsync("PublishArtifact", ev.artifacts_link.href, new JRaw(json_artifact),
                response => response.Content.ReadAsStringAsync()).ConfigureAwait(false);
        }

        public async Task<string> GetArtifact(string href)
        {
            ClearLastError();
            // Returns the body text as it is; an empty body still counts as success.
            return await GetResponseAsync<string>("GetArtifact", href, response => response.Content.ReadAsStringAsync()).ConfigureAwait(false);
        }

        /// <summary>
        /// UploadStream sends with a client of its own, so the data file's address is made absolute.
        /// </summary>
        private string GetProjectDataFileUrl(int id)
        {
            return new Uri(request.BaseAddress, GetEndPoint($"{ProjectDataFilesUrl}/{id}")).AbsoluteUri;
        }

        /// <summary>
        /// On success the tuple holds Complete, an empty message and no bytes. On failure the
        /// details come from last_error, which UploadFileAsync sets on each path that returns
        /// false.
        /// </summary>
        private async Task<Tuple<FileTransferStatus, string, byte[]>> UploadTransferFile(string url, FileInfo file, ICentralFileProgressHandler progress_handler)
        {
            if (await UploadFileAsync(url, file.FullName, progress_handler).ConfigureAwait(false))
                return Tuple.Create(FileTransferStatus.Complete, string.Empty, (byte[])null);
            return GetTransferError();
        }

        /// <summary>
        /// file may be null, in which case the contents are only returned.
        /// </summary>
        private async Task<Tuple<FileTransferStatus, string, byte[]>> DownloadTransferFile(string methodName, string url, FileInfo file, ICentralFileProgressHandler progress_handler)
        {
            try
            {
                // ResponseHeadersRead returns as soon as the headers arrive, so the body can be
                // read in chunks with progress reports. The cancellation token covers both the
                // request and each read.
                using (var response = await request.GetAsync(GetEndPoint(url), HttpCompletionOption.ResponseHeadersRead, progress_handler.CancellationToken)
                    .ConfigureAwait(false))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        // Without a Content-Length header, total is 0 and progress is reported
                        // against 0.
                        var total = response.Content.Headers.ContentLength ?? 0;
                        using (var source = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                        using (var contents = new MemoryStream())
                        {
                            // The body is read 81920 bytes at a time, but all of it builds up in
                            // memory before it is written or returned.
                            var buffer = new byte[81920];
                            int read;
                            while ((read = await source.ReadAsync(buffer, 0, buffer.Length, progress_handler.CancellationToken).ConfigureAwait(false)) > 0)
                            {
                                contents.Write(buffer, 0, read);
                                // Reports the running byte count after each chunk. If every read
                                // fills the buffer, a 200000-byte body reports 81920, 163840 and
                                // then 200000; reads may also return fewer bytes.
                                progress_handler.ReportProgress(contents.Length, total);
                            }
                            var bytes = contents.ToArray();
                            if (file != null)
                                File.WriteAllBytes(file.FullName, bytes);
                            return Tuple.Create(FileTransferStatus.Complete, string.Empty, bytes);
                        }
                    }
                    // This is reached only for a non-success status.
                    await ReadResponseAsError(methodName, response).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                LogException(methodName, ex);
            }
            return GetTransferError();
        }

        /// <summary>
        /// A cancelled transfer reads Cancelled; any other failure reads as a server error, with
        /// the server's message.
        /// </summary>
        private Tuple<FileTransferStatus, string, byte[]> GetTransferError()
        {
            // This relies on the failing path having set last_error. WasCancelled is true only
            // when a TaskCanceledException was caught, and every other failure maps to
            // CentralServerDownloadError, uploads included.
            var status = last_error.WasCancelled ? FileTransferStatus.Cancelled : FileTransferStatus.CentralServerDownloadError;
            return Tuple.Create(status, last_error.GetErrorMessage(), (byte[])null);
        }

        public async Task<CentralItems> GetItems(CentralLink datastore_parent)
        {
            ClearLastError();
            return await GetTypeFromDictResponse<CentralItems>("GetItems", datastore_parent.href).ConfigureAwait(false);
        }

        /// <summary>
        /// new_item is wrapped so that the request body reads {"CreateItem": {...}}.
        /// </summary>
        public async Task<CentralItem> CreateItem(CentralLink datastore_parent, CentralNewItem new_item)
        {
            ClearLastError();
            return await PostTypeFromDictResponse<CentralItem, CentralCreateItem>("CreateItem", datastore_parent.href, new CentralCreateItem() { CreateItem = new_item })
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Newtonsoft serializes this with the property name as the JSON key, so renaming the
        /// property changes the wire format.
        /// </summary>
        internal class CentralCreateItem
        {
            public CentralNewItem CreateItem { get; set; }
        }

        /// <summary>
        /// Does not clear last_error itself; UploadNewItemVersion, its caller, already does. The
        /// body posted to the item's versions link is {"CreateItemVersion": {"name":
        /// version_name}}.
        /// </summary>
        private async Task<CentralNewItemVersionLinks> CreateNewItemVersion(CentralItem item, string version_name)
        {
            var message = new CreateItemVersionContent() { CreateItemVersion = new CreateItemVersion() { name = version_name } };
            return await PostTypeFromDictResponse<CentralNewItemVersionLinks, CreateItemVersionContent>("CreateItemVersion", item.links_versions.href, message)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// The lowercase property name is the wire key, because serialization keeps property names
        /// unchanged.
        /// </summary>
        internal class CreateItemVersion
        {
            public string name { get; set; }
        }

        internal class CreateItemVersionContent
        {
            public CreateItemVersion CreateItemVersion { get; set; }
        }

        public async Task<CentralItemVersions> GetItemVersions(CentralItem item)
        {
            ClearLastError();
            return await GetTypeFromDictResponse<CentralItemVersions>("GetItemVersions", item.links_versions.href).ConfigureAwait(false);
        }

        /// <summary>
        /// The steps run in order: create the version, upload the bytes to its upload link, then
        /// post to its uploaded link. Guid.Empty means one of these steps failed, and last_error
        /// comes from that step.
        /// </summary>
        public async Task<Guid> UploadNewItemVersion(CentralItem item, string file_name, ICentralProgressHandler progress_handler)
        {
            ClearLastError();
            // Only the file name, without directories, names the version, so "C:\data\model.ifc"
            // gives "model.ifc".
            var new_version_links = await CreateNewItemVersion(item, Path.GetFileName(file_name)).ConfigureAwait(false);
            if (new_version_links == null)
                return Guid.Empty;

            var uploaded = await UploadFileAsNewItemVersion(new_version_links, file_name, progress_handler).ConfigureAwait(false);
            if (!uploaded)
            {
                // The version created above is removed again when the upload or the completion
                // post fails. This goes straight to request.DeleteAsync rather than DeleteLink, so
                // last_error keeps the upload's failure; the delete's own result, or its failure,
                // is ignored.
                try
                {
                    await request.DeleteAsync(GetEndPoint(new_version_links.links_self.href))
                        .ConfigureAwait(false);
                }
                catch { }
                return Guid.Empty;
            }
            return new_version_links.uuid;
        }

        /// <summary>
        /// Filled from the single dict value of the create-version reply. links_self, links_upload
        /// and links_uploaded drive the later delete, upload and completion calls, and uuid is the
        /// value that UploadNewItemVersion returns.
        /// </summary>
        internal class CentralNewItemVersionLinks
        {
            public Guid uuid { get; set; }
            public string original_name { get; set; }
            public CentralLink links_self { get; set; }
            public CentralLink links_upload { get; set; }
            public CentralLink links_uploaded { get; set; }
            public string created_by { get; set; }
            public DateTime date_created { get; set; }
        }

        /// <summary>
        /// The uploaded link is posted only after the upload succeeded, and a false result from
        /// either step leaves last_error set.
        /// </summary>
        private async Task<bool> UploadFileAsNewItemVersion(CentralNewItemVersionLinks new_version_links, string file_name, ICentralProgressHandler progress_handler)
        {
            var uploaded = await UploadFileAsync(new_version_links.links_upload.href, file_name, progress_handler).ConfigureAwait(false);
            if (!uploaded)
                return false;
            return await PostUploaded(new_version_links.links_uploaded).ConfigureAwait(false);
        }

        /// <summary>
        /// The file stays open for the whole upload and closes when the using block ends, after the
        /// response has arrived. A missing or locked file makes OpenRead throw, and that is caught
        /// and logged the same way as a network error.
        /// </summary>
        private async Task<bool> UploadFileAsync(string url, string file_name, ICentralProgressHandler progress_handler)
        {
            try
            {
                using (var stream = File.OpenRead(file_name))
                {
                    var response = await UploadStream(url, stream, progress_handler).ConfigureAwait(false);
                    if (response.IsSuccessStatusCode)
                        return true;
                    await ReadResponseAsError("UploadFileAsync", response).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                LogException("UploadFileAsync", ex);
            }
            return false;
        }

        /// <summary>
        /// The separate HttpClient keeps the 24-hour timeout and the progress handler away from
        /// request. It also carries none of request's default headers and does not use its cookie
        /// jar.
        /// </summary>
        private async Task<HttpResponseMessage> UploadStream(string url, Stream fileStream, ICentralProgressHandler progress_handler)
        {
            var message = new StreamContent(fileStream);
            using (var handler = new ProgressMessageHandler())
            {
                using (HttpClient client = HttpClientFactory.Create(handler))
                {
                    // The timeout is set before sending because HttpClient rejects Timeout changes
                    // after its first request.
                    client.Timeout = new TimeSpan(24, 0, 0);
                    // e.BytesTransferred is cumulative and is reported against the file length,
                    // which the FileStream from File.OpenRead can give because it is seekable.
                    handler.HttpSendProgress += (s, e) => progress_handler.ReportProgress(e.BytesTransferred, fileStream.Length);

                    // With no BaseAddress, url must be absolute. A relative one throws
                    // InvalidOperationException, which UploadFileAsync catches.
                    return await client.PutAsync(url, message, progress_handler.CancellationToken)
                        .ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Marks an upload finished with an empty text/plain POST; both item versions and publish
        /// events use it.
        /// </summary>
        private async Task<bool> PostUploaded(CentralLink links_uploaded)
        {
            try
            {
                var message = new StringContent("", Encoding.UTF8, TextMimeType);
                var response = await request.PostAsync(GetEndPoint(links_uploaded.href), message)
                    .ConfigureAwait(false);
                if (response.IsSuccessStatusCode)
                    return true;
                await ReadResponseAsError("PostUploaded", response).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                LogException("PostUploaded", ex);
            }
            return false;
        }

        public async Task<bool> DeleteItem(CentralItem item)
        {
            ClearLastError();
            return await DeleteLink(item.links_self).ConfigureAwait(false);
        }

        public async Task<bool> DeleteItemVersion(CentralItemVersion item_version)
        {
            ClearLastError();
            return await DeleteLink(item_version.links_self).ConfigureAwait(false);
        }

        /// <summary>
        /// Every caller, DeleteItemVersion and DeletePublishEvent included, logs under the name
        /// "DeleteItem".
        /// </summary>
        private async Task<bool> DeleteLink(CentralLink links_self)
        {
            try
            {
                var response = await request.DeleteAsync(GetEndPoint(links_self.href)).ConfigureAwait(false);
                if (response.IsSuccessStatusCode)
                    return true;
                await ReadResponseAsError("DeleteItem", response).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                LogException("DeleteItem", ex);
            }
            return false;
        }

        /// <summary>
        /// The first value of the dict is used whatever its key, so {"within": true} gives true. A
        /// JSON null value or an empty object falls through to ReadResponseAsError and false.
        /// </summary>
        private async Task<bool> GetBoolFromDictResponse(string methodName, string url)
        {
            return await GetResponseAsync<bool>(methodName, url, async response =>
            {
                // Read content assuming dict format like this:
                // { // dict starts
                //      "item_name": item_content
                // } // dict ends
                var central_dict = await response.Content.ReadAsAsync<Dictionary<string, bool?>>()
                    .ConfigureAwait(false);
                var item_content = central_dict?.Values.FirstOrDefault();
                if (item_content.HasValue)
                    return item_content.Value;

                // If we were not able to read as expected, try parse the response incase it has an error reason.
                await ReadResponseAsError(methodName, response).ConfigureAwait(false);
                return false;
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Only the first value is taken, so {"roles": {...}} yields the roles object. When it is
        /// missing or null this records the error and returns null; GetResponseAsync then records
        /// the same response again, so last_error describes that response.
        /// </summary>
        private async Task<T> GetTypeFromDictResponse<T>(string methodName, string url) where T : class
        {
            return await GetResponseAsync<T>(methodName, url, async response =>
            {
                // Read content assuming dict format like this:
                // { // dict starts
                //      "item_name": item_content
                // } // dict ends
                var central_dict = await response.Content.ReadAsAsync<Dictionary<string, T>>()
                    .ConfigureAwait(false);
                var item_content = central_dict?.Values.FirstOrDefault();
                if (item_content != null)
                    return item_content;

                // If we were not able to read as expected, try parse the response incase it has an error reason.
                await ReadResponseAsError(methodName, response).ConfigureAwait(false);
                return null;
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Any non-2xx status, and any null returned by func, goes to ReadResponseAsError, while
        /// exceptions thrown while sending or reading go to LogException. The failure result is
        /// default(T), which is null for classes and false for bool.
        /// </summary>
        private async Task<T> GetResponseAsync<T>(string methodName, string url, Func<HttpResponseMessage, Task<T>> func)
        {
            try
            {
                var response = await GetResponseAsync(url).ConfigureAwait(false);
                if (response.IsSuccessStatusCode)
                {
                    var ret = await func(response).ConfigureAwait(false);
                    // For a value type such as bool, ret is never null, so whatever func returns,
                    // false included, is passed back.
                    if (ret != null)
                        return ret;
                }
                await ReadResponseAsError(methodName, response).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                LogException(methodName, ex);
            }
            return default;
        }

        /// <summary>
        /// Unwraps the reply to a JSON POST the same way GetTypeFromDictResponse unwraps a GET
        /// reply.
        /// </summary>
        private async Task<ReturnT> PostTypeFromDictResponse<ReturnT, MessageT>(string methodName, string url, MessageT message) where ReturnT : class where MessageT : class
        {
            return await PostResponseAsync(methodName, url, message, async response =>
            {
                // Read content assuming dict format like this:
                // { // dict starts
                //      "item_name": item_content
                // } // dict ends
                var central_dict = await response.Content.ReadAsAsync<Dictionary<string, ReturnT>>()
                    .ConfigureAwait(false);
                var item_content = central_dict?.Values.FirstOrDefault();
                if (item_content != null)
                    return item_content;

                // If we were not able to read as expected, try parse the response incase it has an error reason.
                await ReadResponseAsError(methodName, response).ConfigureAwait(false);
                return null;
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Mirrors GetResponseAsync for POST, but returns null instead of default, which the class
        /// constraint on ReturnT allows.
        /// </summary>
        private async Task<ReturnT> PostResponseAsync<ReturnT, MessageT>(string methodName, string url, MessageT message, Func<HttpResponseMessage, Task<ReturnT>> func) where ReturnT : class where MessageT : class
        {
            try
            {
                var response = await PostResponseAsync(url, message).ConfigureAwait(false);
                if (response.IsSuccessStatusCode)
                {
                    var ret = await func(response).ConfigureAwait(false);
                    if (ret != null)
                        return ret;
                }
                await ReadResponseAsError(methodName, response).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                LogException(methodName, ex);
            }
            return null;
        }

        /// <summary>
        /// For an HttpRequestException the inner exception's message is added as a second line;
        /// when there is no inner exception that line is empty.
        /// </summary>
        private string GetExceptionMessage(Exception exception)
        {
            var sb = new StringBuilder();
            sb.AppendLine(exception.Message);
            if (exception is HttpRequestException web_ex)
                sb.AppendLine(web_ex.InnerException?.Message);
            return sb.ToString();
        }

        /// <summary>
        /// FromException marks the error as coming from an exception, HttpStatusCode.Unused stands
        /// for "no HTTP status", and ErrorResponse keeps the full exception text including the
        /// stack trace.
        /// </summary>
        private void LogException(string methodName, Exception ex)
        {
            if (LogExceptions)
                log.Error("CentralClient::" + methodName, ex);
            last_error = new CentralClientError
            {
                FromException = true,
                WasCancelled = ex is TaskCanceledException,
                ErrorReason = GetExceptionMessage(ex),
                HttpStatusCode = HttpStatusCode.Unused,
                ErrorResponse = ex.ToString()
            };
        }

        /// <summary>
        /// Reading the body again here after ReadAsAsync works because GetAsync, PostAsync,
        /// PutAsync and DeleteAsync buffer the content by default.
        /// </summary>
        private async Task ReadResponseAsError(string methodName, HttpResponseMessage response)
        {
            var reason = response.ReasonPhrase;
            var response_string = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            var parsed_error_response = TryParseCentralClientErrorResponse(response_string);   // might be null, if parsing failed
            if (LogExceptions)
                log.Error(string.Format("CentralClient::{0} - {1} - {2} - {3} ", methodName, response.StatusCode, reason, response_string));
            // When the response has no reason phrase, "Unknown" is stored. Error stays null if the
            // body was not a one-entry error object.
            last_error = new CentralClientError
            {
                FromException = false,
                ErrorReason = reason ?? "Unknown",
                HttpStatusCode = response.StatusCode,
                ErrorResponse = response_string,
                Error = parsed_error_response
            };
        }

        /// <summary>
        /// Expects the error body as a one-entry object such as {"error": {...}} and takes its
        /// first value. Malformed JSON or a body that is not an object gives null instead of
        /// throwing.
        /// </summary>
        private static CentralClientErrorResponse TryParseCentralClientErrorResponse(string errorResponseString)
        {
            CentralClientErrorResponse result = null;
            try
            {
                result = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, CentralClientErrorResponse>>(errorResponseString)?.Values.FirstOrDefault();
            }
            catch { }
            return result;
        }

        /// <summary>
        /// Serializes with Newtonsoft's default settings, so null properties are written as JSON
        /// null.
        /// </summary>
        private async Task<HttpResponseMessage> PostResponseAsync<T>(string url, T message)
        {
            var json = Newtonsoft.Json.JsonConvert.SerializeObject(message);
            var content = new StringContent(json, Encoding.UTF8, JsonMimeType);
            return await request.PostAsync(GetEndPoint(url), content).ConfigureAwait(false);
        }

        /// <summary>
        /// Uses the default completion option, so the whole body is buffered before the response is
        /// returned.
        /// </summary>
        private async Task<HttpResponseMessage> GetResponseAsync(string url)
        {
            return await request.GetAsync(GetEndPoint(url)).ConfigureAwait(false);
        }

        private readonly string AuthenticationKey = "Bearer";
        /// <summary>
        /// Every call except UploadStream's shares this client.
        /// </summary>
        private HttpClient request;
        private string base_path = "";
        /// <summary>
        /// The latest failure overwrites it, and each public call clears it at the start. Nothing
        /// locks it, so concurrent calls on one instance share it.
        /// </summary>
        private CentralClientError last_error = null;

        #region IDisposable Support

        /// <summary>
        /// This flag turns a second Dispose into a no-op.
        /// </summary>
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Disposing the HttpClient also disposes the HttpClientHandler passed to it in the
                // constructor, and with it the handler's connections.
                if (disposing)
                    request.Dispose();

                // request is null after this, so any later call on the client throws. The cookie
                // jar belongs to this instance only.
                request = null;

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
