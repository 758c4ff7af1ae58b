/*
 * A client for a geoscience-object web service: it reads service details and tokens from an
 * identity host, checks service health, and lists, creates and deletes workspaces. It also builds
 * a folder tree from object listings, moves object and blob files with progress reports, and
 * batches content-hash queries for upload addresses. Most calls go through the shared HttpClient,
 * which the constructor sets up with the bearer token. The transfer and workspace-write calls
 * instead build short-lived clients with a progress handler and a six-hour timeout. Setup must run
 * before anything that builds URLs from the goose host or organisation fields. Failures are logged
 * and come back as null, false, empty text or a failed transfer result; last_error and
 * fileTransferError hold the most recent error details.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Handlers;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Ixritra.Id.Client.API;
using Ixritra.Service.Common.Config;
using log4net;
using Newtonsoft.Json;

namespace Garsavia.Evo.Client.API
{
    public class EvoClient : IEvoClient, IDisposable
    {
        /// <summary>
        /// Builds the one HttpClient that the query methods share. It accepts JSON, sends the
        /// optional user agent, and carries the session access token as a bearer header on every
        /// request made through it.
        /// </summary>
        public EvoClient(SessionToken sessionToken, string userAgent = "")
        {
            // The handler is handed to HttpClient, which disposes it along with itself in Dispose.
            HttpClientHandler handler = new HttpClientHandler();
            handler.CookieContainer = cookieJar;
            request = new HttpClient(handler);

            request.DefaultRequestHeaders.Add("Accept", JsonMimeType);

            if (!string.IsNullOrEmpty(userAgent))
            {
                request.DefaultRequestHeaders.Add("User-Agent", userAgent);
            }

            // Keeps a copy of the token for the per-call clients built in UploadJson,
            // CreateWorkspace and DeleteWorkspace, which do not inherit the shared client's
            // headers.
            _accessToken = sessionToken.AccessToken;

            request.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AuthenticationKey, sessionToken.AccessToken);
        }

        public const string EvoClientID = "BlockPixie";

        private static readonly ILog log = LogManager.GetLogger(typeof(EvoClient));

        private static readonly string JsonMimeType = "application/json";
        private static readonly string BinaryMimeType = "application/binary";
        private static readonly string GeoscienceService = "geoscienceobject";
        private static readonly string IdApiHostUrl = Entitlements.EntitlementsServiceUrl;
        private static readonly string EvoIdentityUrl = "evo/identity/v1";
        private static readonly string Format = "application/json";
        private static readonly string AuthenticationKey = "Bearer";

        /// <summary>
        /// Held per instance, so each EvoClient keeps the token it was constructed with.
        /// </summary>
        private string _accessToken = string.Empty;

        private string UserInfoUrl => $"{Entitlements.IdentityProviderBaseUrl}/userinfo";
        private string DiscoveryUrl => $"{IdApiHostUrl}/{EvoIdentityUrl}/discovery?service={GeoscienceService}";
        /// <summary>
        /// Until Setup stores a goose host, this starts with "/geoscience-object/...", which is the
        /// form CheckGooseHealth appends to a host passed in by the caller.
        /// </summary>
        private string GooseHealthUrl => $"{config_goose_host}/geoscience-object/health_check?full=true&check_dependencies=true";
        private string OrganizationUrl => $"{config_goose_host}/geoscience-object/orgs/{config_org_uuid}";
        /// <summary>
        /// The endpoint that GetUploadUrls sends content hashes to with a PUT.
        /// </summary>
        private string UploadBlobUrl => $"{OrganizationUrl}/data";

        /// <summary>
        /// Batch size for the dictionary overload of GetUploadUrls: 23 hashes go out as requests of
        /// 10, 10 and 3.
        /// </summary>
        private const int MaxFilesToObtainUploadUrlFor = 10;
        /// <summary>
        /// Each instance has its own cookie store, so a cookie one client receives is sent only by
        /// that client.
        /// </summary>
        private CookieContainer cookieJar = new CookieContainer();

        private HttpClient request = null;

        /// <summary>
        /// Written only by HandleErrorResponse and cleared at the start of each file transfer, so
        /// it reflects the last HTTP error response seen.
        /// </summary>
        private EvoClientError last_error = null; // store last error for any unexpected condition caused by missing parameters or request errors
        private bool disposedValue;

        private void ClearLastError()
        {
            last_error = null;
        }

        private string config_org_uuid = "";
        private string config_goose_host = "";
        private string config_hub = "";

        private string _identityToken = string.Empty;

        private string application_key = "";
        private string application_version = "";

        public bool LogExceptions { get; set; } = true;

        /// <summary>
        /// Holds the message of the most recent failed transfer, and is also passed to
        /// TransferDetails.Failed.
        /// </summary>
        private string fileTransferError = string.Empty;

        #region Discovery
        public async Task<string> Discovery()
        {
            string responseContent = null;

            try
            {
                // RunInTryAndCatch only catches exceptions thrown while the request is being
                // started. Errors that occur later in the request surface at the await below and
                // reach this method's catch.
                var (responseTask, responseError) = RunInTryAndCatch(() =>
                {
                    return request.GetAsync(DiscoveryUrl);
                }, nameof(Discovery));

                // If starting the request threw, the task yields a null response, the content read
                // below fails, and the catch logs it, so the method returns null.
                var response = await responseTask;

                if (!string.IsNullOrWhiteSpace(responseError))
                {
                    LogError(nameof(Discovery), responseError);
                }

                // The body is returned as raw text whatever the status code, so callers must
                // inspect it themselves.
                responseContent = await response.Content.ReadAsStringAsync();
            }
            catch (Exception ex)
            {
                LogException(nameof(Discovery), ex);
            }

            return responseContent;
        }
        #endregion

        #region CheckUser
        /// <summary>
        /// Asks the identity provider's userinfo endpoint about the bearer token the constructor
        /// set, and returns the raw body, or null if the request fails.
        /// </summary>
        public async Task<string> CheckUser()
        {
            string responseContent = null;

            try
            {
                var (responseTask, responseError) = RunInTryAndCatch(() =>
                {
                    return request.GetAsync(UserInfoUrl);
                }, nameof(CheckUser));

                var response = await responseTask;

                if (!string.IsNullOrWhiteSpace(responseError))
                {
                    LogError(nameof(CheckUser), responseError);
                }


                responseContent = await response.Content.ReadAsStringAsync();
            }
            catch (Exception ex)
            {
                LogException(nameof(CheckUser), ex);
            }


            return responseContent;
        }
        #endregion

        #region AuthenticateAndGetGooseToken
        /// <summary>
        /// Requests a service token scoped to the given hub and organisation, using the session
        /// bearer token. It returns the raw response body, which is empty if an exception occurred.
        /// </summary>
        public async Task<string> AuthenticateAndGetGooseToken(string hubCode, string orgID)
        {
            var authenticateUrl = $"{IdApiHostUrl}/{EvoIdentityUrl}/token?service={GeoscienceService}&hub={hubCode}&org_id={orgID}";
            string contentResult = string.Empty;

            try
            {
                var (responseTask, responseError) = RunInTryAndCatch(() =>
                {
                    return request.GetAsync(authenticateUrl);
                }, nameof(AuthenticateAndGetGooseToken));

                var response = await responseTask;

                if (!string.IsNullOrWhiteSpace(responseError))
                {
                    LogError(nameof(AuthenticateAndGetGooseToken), responseError);
                }

                contentResult = await response.Content.ReadAsStringAsync();

            }
            catch (Exception ex)
            {
                LogException(nameof(AuthenticateAndGetGooseToken), ex);
            }

            return contentResult;
        }
        #endregion

        #region CheckGooseHealth
        /// <summary>
        /// Returns the health response text together with true only for HTTP 200. Non-200 bodies
        /// are returned with false, and an exception returns whatever text was read so far with
        /// false.
        /// </summary>
        public async Task<(string, bool)> CheckGooseHealth(string gooseHost)
        {
            var contentResult = string.Empty;
            bool statusResult = false;

            // With neither a stored nor a passed host there is nothing to call, so the message is
            // returned without any request.
            if (string.IsNullOrEmpty(gooseHost) && string.IsNullOrEmpty(config_goose_host))
            {
                contentResult = "No goose host provided";
                return (contentResult, statusResult);
            }

            var healthUrl = string.IsNullOrEmpty(config_goose_host) ? $"{gooseHost.TrimEnd('/')}{GooseHealthUrl}" : GooseHealthUrl;

            try
            {
                var (responseTask, responseError) = RunInTryAndCatch(() =>
                {
                    return request.GetAsync(healthUrl);
                }, nameof(CheckGooseHealth));

                var result = await responseTask;
                contentResult = await result.Content.ReadAsStringAsync();

                if (result.StatusCode != HttpStatusCode.OK)
                {
                    LogError(nameof(CheckGooseHealth), contentResult);
                    return (contentResult, statusResult);
                }

                statusResult = true;
            }
            catch (Exception ex)
            {
                LogException(nameof(CheckGooseHealth), ex);
            }

            return (contentResult, statusResult);

        }
        #endregion

        #region IDisposable Support

        /// <summary>
        /// Standard dispose pattern with no finalizer, so disposing is always true here. The
        /// disposedValue guard makes repeated calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    request.Dispose();
                }

                // After disposal the shared client is gone, and every method that uses request can
                // no longer send.
                request = null;

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion

        #region Setup
        /// <summary>
        /// Stores the host and organisation that OrganizationUrl, UploadBlobUrl, UploadJson and
        /// UploadBlob build on. It must be called before those are used.
        /// </summary>
        public void Setup(string applicationKey, string applicationVersion, string hub, string orgID, string gooseHost)
        {
            application_key = applicationKey;
            application_version = applicationVersion;

            config_hub = hub;
            config_org_uuid = orgID;
            config_goose_host = gooseHost;
        }
        #endregion

        #region TransferFile
        /// <summary>
        /// Chooses the object endpoint and direction from methodType. Create and Update upload the
        /// local file's JSON text, and Get downloads the named object into memory.
        /// </summary>
        public async Task<ITransferDetails> TransferObjectFile(EvoHttpMethodType methodType, string workspaceID, string path, string fileName, string objectID, IEvoFileProgressHandler progressHandler)
        {
            ClearLastError();

            switch (methodType)
            {
                case EvoHttpMethodType.Create: // create object
                    // Slashes are trimmed so the URL has single separators: path "/a/b/" and file
                    // "C:\\x\\obj.json" give ".../objects/path/a/b/obj.json", because only the
                    // file name part is kept.
                    path = path.Trim('/');
                    var createURL = $"{OrganizationUrl}/workspaces/{workspaceID}/objects/path/{path}/{Path.GetFileName(fileName)}";
                    return await PutFileAsync("CreateObjectFile", createURL, fileName, progressHandler).ConfigureAwait(false);

                case EvoHttpMethodType.Update: // update existing object
                    // Update addresses the object by its ID, so path is not used. It still goes
                    // through UploadJson, which sends a POST.
                    var updateURL = $"{OrganizationUrl}/workspaces/{workspaceID}/objects/{objectID}";
                    return await PutFileAsync("UpdateObjectFile", updateURL, fileName, progressHandler).ConfigureAwait(false);

                case EvoHttpMethodType.Get: // download object
                    path = path.Trim('/');
                    // Here fileName is the remote object name and is used as given. The bytes come
                    // back in the result rather than being written to disk.
                    var downloadURL = $"{OrganizationUrl}/workspaces/{workspaceID}/objects/path/{path}/{fileName}";
                    return await GetFileAsync("DownloadObjectFile", downloadURL, fileName, progressHandler).ConfigureAwait(false);

                default:
                    LogError(nameof(TransferObjectFile), $"Unknown operation {methodType}");
                    return TransferDetails.UnknownOperation();
            }
        }

        /// <summary>
        /// Blob transfers use a full URL supplied by the caller, such as one returned by
        /// GetUploadUrls, instead of an organisation-based URL.
        /// </summary>
        public async Task<ITransferDetails> TransferBlobFile(EvoHttpMethodType methodType, string url, string fileName, IEvoFileProgressHandler progressHandler)
        {
            ClearLastError();

            switch (methodType)
            {
                case EvoHttpMethodType.Create: // put blob file
                    return await PutFileAsync("UploadBlobFile", url, fileName, progressHandler, true).ConfigureAwait(false);

                case EvoHttpMethodType.Get: // download blob file
                    return await GetFileAsync("DownloadBlobFile", url, fileName, progressHandler, true).ConfigureAwait(false);

                default:
                    LogError(nameof(TransferBlobFile), $"Unknown operation {methodType}");
                    return TransferDetails.UnknownOperation();
            }
        }

        /// <summary>
        /// Downloads into a byte array using a dedicated client, so the long timeout and binary
        /// Accept header do not change the shared client. Any failure is turned into a Failed
        /// result with a message in fileTransferError.
        /// </summary>
        private async Task<ITransferDetails> GetFileAsync(string methodName, string url, string fileName, IEvoFileProgressHandler progressHandler, bool blob = false)
        {
            try
            {
                using (var handler = new ProgressMessageHandler())
                using (var client = HttpClientFactory.Create(handler))
                {
                    client.BaseAddress = request.BaseAddress;

                    // Blob downloads go out without the bearer header; object downloads copy it
                    // from the shared client.
                    if (!blob)
                    {
                        client.DefaultRequestHeaders.Authorization = request.DefaultRequestHeaders.Authorization;
                    }

                    // Copies the shared client's user agent as text, unchecked, so an empty one
                    // does not throw. The shared client's other default headers, such as the JSON
                    // Accept, are not carried over.
                    client.DefaultRequestHeaders.TryAddWithoutValidation("User-Agent", request.DefaultRequestHeaders.UserAgent.ToString());
                    client.Timeout = new TimeSpan(6, 0, 0);                                               // 6 hour timeout = why not?
                    client.DefaultRequestHeaders.Add("Accept", BinaryMimeType);                           // blob or object file

                    // A missing Content-Length is reported as a total of 0, so the progress
                    // handler must allow an unknown size.
                    handler.HttpReceiveProgress += (s, e) => progressHandler.ReportProgress(e.BytesTransferred, e.TotalBytes.HasValue ? e.TotalBytes.Value : 0);

                    var requestMessage = new HttpRequestMessage(HttpMethod.Get, url);

                    // ResponseHeadersRead lets progress events fire while the body streams, and
                    // the handler's token can cancel the request.
                    using (var response = await client.SendAsync(requestMessage, HttpCompletionOption.ResponseHeadersRead, progressHandler.CancellationToken).ConfigureAwait(false))
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            var result = await response.Content.ReadAsStreamAsync();

                            // The whole body is buffered in memory, so large files need that much
                            // memory.
                            using (var memStream = new MemoryStream())
                            {
                                result.CopyTo(memStream);
                                return DownloadFileDetails.Success(memStream.ToArray());
                            }
                        }
                        else
                        {
                            // Error responses are parsed and stored in last_error, and the detail
                            // object's text becomes the failure message.
                            var responseError = await ReadResponseAsError(methodName, response).ConfigureAwait(false);
                            fileTransferError = responseError.Error.ToString();
                        }
                    }
                }
            }
            catch (WebException wex)
            {
                fileTransferError = "Problem downloading the file: " + fileName + ".";
                LogException(methodName, wex);
            }
            catch (HttpRequestException hre)
            {
                fileTransferError = "The download was not successful for file: " + fileName + ".";
                LogException(methodName, hre);
            }
            catch (TaskCanceledException tce) when (tce.InnerException is TimeoutException)
            {
                // This filtered clause comes before the plain TaskCanceledException clause so that
                // timeouts get their own message; any other cancellation falls to the next clause.
                fileTransferError = "The download was not successful for file: " + fileName + ". The upload timed out";
                LogException(methodName, tce);
            }
            catch (TaskCanceledException tce)
            {
                fileTransferError = "The download for file : " + fileName + " was cancelled";
                LogException(methodName, tce);
            }
            catch (Exception ex)
            {
                // Catches wrapped cancellations, such as one whose inner exception is a
                // TaskCanceledException, and reports them as cancelled rather than unknown.
                fileTransferError = CheckCancelled(ex) ? "The download for file : " + fileName + " was cancelled" : "The download for file : " + fileName + " failed for an unknown reason";
                LogException(methodName, ex);
            }

            return TransferDetails.Failed(fileTransferError);
        }

        /// <summary>
        /// Uploads either an object JSON file, whose success result carries the server's object
        /// info, or a blob file streamed from disk. All failures end as a Failed result with a
        /// message.
        /// </summary>
        private async Task<ITransferDetails> PutFileAsync(string methodName, string url, string fileName, IEvoFileProgressHandler progressHandler, bool blob = false)
        {
            try
            {
                // Object files are read whole as text and posted as JSON. A success body that does
                // not match EvoClientObjectInfo throws into the catches below.
                if (!blob)
                {
                    var response = await UploadJson(url, fileName, progressHandler).ConfigureAwait(false);

                    if (response.IsSuccessStatusCode)
                    {
                        return UploadObjectFileDetails.Success(JsonConvert.DeserializeObject<EvoClientObjectInfo>(await response.Content.ReadAsStringAsync()));
                    }
                    else
                    {
                        var responseError = await ReadResponseAsError(methodName, response).ConfigureAwait(false);
                        fileTransferError = responseError.Error.ToString();
                    }
                }
                else
                {
                    // The file stays open until UploadBlob has finished the PUT, because the
                    // stream is read while sending.
                    using (var fs = File.Open(fileName, FileMode.Open, FileAccess.Read))
                    {
                        var response = await UploadBlob(url, fs, progressHandler).ConfigureAwait(false);
                        if (response.IsSuccessStatusCode)
                        {
                            return UploadBlobFileDetails.Success();
                        }
                        else
                        {
                            var responseError = await ReadResponseAsError(methodName, response).ConfigureAwait(false);
                            fileTransferError = responseError.Error.ToString();
                        }
                    }
                }
            }
            catch (WebException wex)
            {
                fileTransferError = "Problem uploading the file: " + fileName + ".";
                LogException(methodName, wex);
            }
            catch (HttpRequestException hre)
            {
                fileTransferError = "The upload was not successful for file: " + fileName + ".";
                LogException(methodName, hre);
            }
            catch (TaskCanceledException tce) when (tce.InnerException is TimeoutException)
            {
                fileTransferError = "The upload was not successful for file: " + fileName + ". The upload timed out";
                LogException(methodName, tce);
            }
            catch (TaskCanceledException tce)
            {
                fileTransferError = "The upload for file : " + fileName + " was cancelled";
                LogException(methodName, tce);
            }
            catch (Exception ex)
            {
                fileTransferError = CheckCancelled(ex) ? "The upload for file : " + fileName + " was cancelled" : "The upload for file : " + fileName + " failed for an unknown reason";
                LogException(methodName, ex);
            }

            // Reached only after a non-success response or a caught exception; successes return
            // earlier.
            return TransferDetails.Failed(fileTransferError);
        }

        #endregion

        #region Upload Blob

        /// <summary>
        /// Streams a file with a PUT, with no bearer header, reporting bytes sent. The caller owns
        /// the stream and closes it.
        /// </summary>
        private async Task<HttpResponseMessage> UploadBlob(string url, FileStream fileStream, IEvoFileProgressHandler progress_handler)
        {
            var fileStreamContent = new StreamContent(fileStream);
            var fileLength = fileStream.Length;
            // Marks the upload for the blob store as a single block blob.
            fileStreamContent.Headers.Add("x-ms-blob-type", "BlockBlob");
            fileStreamContent.Headers.ContentRange = new ContentRangeHeaderValue(0, fileLength > 0 ? fileLength - 1 : 0, fileLength);

            using (var handler = new ProgressMessageHandler())
            using (var client = HttpClientFactory.Create(handler))
            {
                // The URL passed in is absolute, but the Uri here is still built from the stored
                // goose host. Before Setup that host is empty and this throws, which PutFileAsync
                // reports as an unknown failure.
                client.BaseAddress = new Uri(config_goose_host);
                client.Timeout = new TimeSpan(6, 0, 0); // 6 hour timeout = why not?
                // Only bytes sent are reported; unlike downloads, no total is passed.
                handler.HttpSendProgress += (s, e) => progress_handler.ReportProgress(e.BytesTransferred);

                return await client.PutAsync(url, fileStreamContent, progress_handler.CancellationToken).ConfigureAwait(false);
            }
        }

        #endregion

        #region Json Messages

        /// <summary>
        /// Posts the file's text as UTF-8 JSON with the stored bearer token. The text is read fully
        /// before sending, so progress only covers the network part.
        /// </summary>
        private async Task<HttpResponseMessage> UploadJson(string url, string fileName, IEvoFileProgressHandler progress_handler)
        {
            using (var handler = new ProgressMessageHandler())
            using (var client = HttpClientFactory.Create(handler))
            {
                var strContent = new StringContent(File.ReadAllText(fileName), Encoding.UTF8, "application/json");

                client.BaseAddress = new Uri(config_goose_host);
                // Uses the stored token rather than the shared client's header, since this client
                // is new and has no defaults.
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AuthenticationKey, _accessToken);

                client.Timeout = new TimeSpan(6, 0, 0); // 6 hour timeout = why not?
                handler.HttpSendProgress += (s, e) => progress_handler.ReportProgress(e.BytesTransferred);

                return await client.PostAsync(url, strContent, progress_handler.CancellationToken);
            }
        }

        /// <summary>
        /// Reads the error body as text and hands it to HandleErrorResponse, which also stores it
        /// in last_error.
        /// </summary>
        private async Task<EvoClientError> ReadResponseAsError(string methodName, HttpResponseMessage response)
        {
            string responseAsString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            var responseAsError = HandleErrorResponse(methodName, response, responseAsString);

            return responseAsError;
        }

        /// <summary>
        /// Builds an EvoClientError from a failed response. It tries the service's JSON error shape
        /// first; for an HTML page it falls back to the page title.
        /// </summary>
        private EvoClientError HandleErrorResponse(string methodName, HttpResponseMessage response, string responseAsString)
        {
            if (LogExceptions)
            {
                log.Error($"EvoClient::{methodName} - {responseAsString} ");
            }

            if (!TryDeserialize($"EvoClient::{methodName}:HandleErrorResponse", responseAsString, out EvoClientErrorResponse errorBody))
            {
                // Singleline lets the title span line breaks. With no title the group value is an
                // empty string, so detail becomes "".
                var reason = System.Text.RegularExpressions.Regex.Match(
                    responseAsString,
                    @"<title>(.+)</title>",
                    System.Text.RegularExpressions.RegexOptions.Singleline
                ).Groups[1].Value;

                errorBody = new EvoClientErrorResponse { detail = reason };
            }

            // Without a reason phrase the error records "Unknown".
            string errorReason = response?.ReasonPhrase;

            var evoClientError = new EvoClientError
            {
                FromException = false,
                ErrorReason = errorReason ?? "Unknown",
                HttpStatusCode = response.StatusCode,
                ErrorResponse = responseAsString,
                Error = errorBody
            };

            // Every parsed error overwrites the previous one, so only the latest is kept.
            last_error = evoClientError;

            return evoClientError;
        }

        /// <summary>
        /// Looks one level deep: the exception itself or its direct inner exception counts if it is
        /// a TaskCanceledException or a WebException with RequestCanceled status.
        /// </summary>
        private bool CheckCancelled(Exception ex)
        {
            if (ex is TaskCanceledException || (ex.InnerException != null && ex.InnerException is TaskCanceledException) ||
                ex is WebException && (ex as WebException).Status == WebExceptionStatus.RequestCanceled ||
                ex.InnerException != null && ex.InnerException is WebException && (ex.InnerException as WebException).Status == WebExceptionStatus.RequestCanceled)
            {
                return true;
            }

            return false;
        }

        #endregion

        #region QueryUploadUrl

        /// <summary>
        /// Hashes each local file, asks for upload addresses for all hashes in one PUT, and maps
        /// each returned id back to its file path. Any failure returns null.
        /// </summary>
        public async Task<List<GooseBlobInfo>> GetUploadUrls(List<string> blobs)
        {
            try
            {
                // Two files with the same content give the same hash, so Dictionary.Add throws and
                // the method returns null.
                var hashes = BuildHashDictionary(blobs);
                var stringHashes = JsonConvert.SerializeObject(hashes.Keys);
                var content = new StringContent(stringHashes, Encoding.UTF8, Format);

                var (responseTask, responseError) = RunInTryAndCatch(() =>
                {
                    return request.PutAsync(UploadBlobUrl, content);
                }, nameof(GetUploadUrls));

                var result = await responseTask;
                var resultAsString = await result.Content.ReadAsStringAsync();

                // A non-200 response is only logged. Parsing then continues, and an error body
                // that is not an upload-info array throws into the catch, giving null.
                if (result.StatusCode != HttpStatusCode.OK)
                {
                    LogError(nameof(GetUploadUrls), resultAsString);
                }

                return BuildBlobInfos(hashes, resultAsString);
            }
            catch (Exception ex)
            {
                LogException(nameof(GetUploadUrls), ex);
            }

            return null;
        }

        /// <summary>
        /// Takes hashes that are already computed, as hash-to-filename pairs, and queries them in
        /// batches of MaxFilesToObtainUploadUrlFor. Results are appended in batch order.
        /// </summary>
        public async Task<List<GooseBlobInfo>> GetUploadUrls(Dictionary<string, string> blobs)
        {
            try
            {
                var remainingHashes = new List<string>(blobs.Keys);
                var blobInfos = new List<GooseBlobInfo>();

                // Each pass takes the first batch and then removes it, so 23 hashes take three
                // passes of 10, 10 and 3.
                while (remainingHashes.Count > 0)
                {
                    var currentBatch = remainingHashes.Take(MaxFilesToObtainUploadUrlFor).ToList();
                    var stringHashes = JsonConvert.SerializeObject(currentBatch);
                    var content = new StringContent(stringHashes, Encoding.UTF8, Format);

                    var (responseTask, responseError) = RunInTryAndCatch(() =>
                    {
                        return request.PutAsync(UploadBlobUrl, content);
                    }, nameof(GetUploadUrls));

                    var result = await responseTask;
                    var resultAsString = await result.Content.ReadAsStringAsync();

                    // One failed batch makes the whole call return null, and results from earlier
                    // batches are dropped.
                    if (result.StatusCode != HttpStatusCode.OK)
                    {
                        LogError(nameof(GetUploadUrls), resultAsString);
                        return null;
                    }

                    // The full dictionary is passed, so ids from any batch resolve. An id the
                    // server returns that is not in it throws KeyNotFoundException, and the method
                    // returns null.
                    blobInfos.AddRange(BuildBlobInfos(blobs, resultAsString));
                    remainingHashes.RemoveRange(0, currentBatch.Count());
                }

                return blobInfos;
            }
            catch (Exception ex)
            {
                LogException(nameof(GetUploadUrls), ex);
            }

            return null;
        }

        /// <summary>
        /// Maps each file's SHA-256 to its path, reading each file once and in full.
        /// </summary>
        private Dictionary<string, string> BuildHashDictionary(List<string> blobs)
        {
            var hashes = new Dictionary<string, string>();

            foreach (var blob in blobs)
            {
                var fileInfo = new FileInfo(blob);

                using (var fileReader = fileInfo.OpenRead())
                {
                    // BitConverter gives "AB-CD-..."; the dashes are removed and the text
                    // lower-cased, giving 64 hex characters.
                    string hash = BitConverter.ToString(new System.Security.Cryptography.SHA256Managed().ComputeHash(fileReader)).Replace("-", "").ToLowerInvariant();
                    hashes.Add(hash, blob);
                }
            }

            return hashes;
        }

        /// <summary>
        /// Turns the server's upload-info array into GooseBlobInfo entries. Each id is looked up in
        /// hashes to recover the local file name.
        /// </summary>
        private List<GooseBlobInfo> BuildBlobInfos(Dictionary<string, string> hashes, string jsonResult)
        {
            var blobInfos = new List<GooseBlobInfo>();
            UploadInfo[] result = JsonConvert.DeserializeObject<UploadInfo[]>(jsonResult);

            foreach (var info in result)
            {
                // Exists reports the server's flag from the response, and upload_url is copied
                // unchanged.
                var blobInfo = new GooseBlobInfo { Hash = info.id, Filename = hashes[info.id], Url = info.upload_url, Exists = info.exists };
                blobInfos.Add(blobInfo);
            }

            return blobInfos;
        }

        #endregion

        #region Workspace REST commands

        /// <summary>
        /// Lists the organisation's workspaces on the host passed in, not the stored goose host.
        /// Returns null when the call fails or the body does not deserialize.
        /// </summary>
        public async Task<EvoClientListWorkspaceResult> QueryWorkspaces(string host, string orgID)
        {
            try
            {
                string listWorkspaceUrl = $"{host}/workspace/orgs/{orgID}/workspaces";

                var (responseTask, responseError) = RunInTryAndCatch(() =>
                {
                    return request.GetAsync(listWorkspaceUrl);
                }, nameof(QueryWorkspaces));

                var response = await responseTask;

                if (!string.IsNullOrWhiteSpace(responseError))
                {
                    LogError(nameof(QueryWorkspaces), responseError);
                }

                string responseContent = await response.Content.ReadAsStringAsync();

                // The result of TryDeserialize is ignored because a failure already leaves the out
                // value null, which is what gets returned.
                TryDeserialize(nameof(QueryWorkspaces), responseContent, out EvoClientListWorkspaceResult clientListWorkspaceResult);

                return clientListWorkspaceResult;
            }
            catch (Exception ex)
            {
                LogException(nameof(QueryWorkspaces), ex);
            }

            return null;
        }

        /// <summary>
        /// Posts the workspace definition with null properties left out. It has no catch, so
        /// network exceptions reach the caller. An error response or unreadable body gives null,
        /// and error details go to last_error.
        /// </summary>
        public async Task<EvoClientWorkspaceResult> CreateWorkspace(string host, string orgID, WorkspaceInfo workspaceInfo)
        {
            string createWorkspaceUrl = $"{host}/workspace/orgs/{orgID}/workspaces";

            using (var handler = new ProgressMessageHandler())
            using (var client = HttpClientFactory.Create(handler))
            {
                JsonSerializerSettings settings = new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore
                };

                var strContent = new StringContent(JsonConvert.SerializeObject(workspaceInfo, settings), Encoding.UTF8, "application/json");

                client.BaseAddress = new Uri(host);
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AuthenticationKey, _accessToken);
                client.Timeout = new TimeSpan(6, 0, 0); // 6 hour timeout = why not?

                var response = await client.PostAsync(createWorkspaceUrl, strContent);

                // A success body that does not deserialize also falls through to null.
                if (response.IsSuccessStatusCode)
                {
                    string responseContent = await response.Content.ReadAsStringAsync();
                    if (TryDeserialize(nameof(CreateWorkspace), responseContent, out EvoClientWorkspaceResult evoClientResult))
                    {
                        return evoClientResult;
                    }
                }
                else
                {
                    // Called only for its side effects: it logs the error and stores it in
                    // last_error.
                    await ReadResponseAsError(nameof(CreateWorkspace), response).ConfigureAwait(false);
                }
            }

            return null;
        }

        /// <summary>
        /// Sends a DELETE with the stored token. It returns true only for a success status with an
        /// empty body, so a 2xx with any content gives false.
        /// </summary>
        public async Task<bool> DeleteWorkspace(string host, string orgID, string workspaceID)
        {
            string deleteWorkspaceUrl = $"{host}/workspace/orgs/{orgID}/workspaces/{workspaceID}";

            using (var handler = new ProgressMessageHandler())
            using (var client = HttpClientFactory.Create(handler))
            {
                client.BaseAddress = new Uri(host);
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AuthenticationKey, _accessToken);                
                client.Timeout = new TimeSpan(6, 0, 0); // 6 hour timeout = why not?

                var response = await client.DeleteAsync(deleteWorkspaceUrl);

                if (response.IsSuccessStatusCode)
                {
                    string responseContent = await response.Content.ReadAsStringAsync();
                    return string.IsNullOrEmpty(responseContent);
                }

                await ReadResponseAsError(nameof(DeleteWorkspace), response).ConfigureAwait(false);
            }

            return false;
        }

        /// <summary>
        /// Lists the objects under a workspace path and builds them into a structure, optionally
        /// with a folder tree. Returns null on any failure.
        /// </summary>
        public async Task<EvoClientWorkspaceStructure> PopulateObjectsFromPath(string host, string orgID, string workspaceID, string relativePath, bool restoreTree)
        {
            // An empty path becomes "/". Otherwise leading slashes are removed, so "/a/b" is sent
            // as "a/b".
            relativePath = string.IsNullOrEmpty(relativePath) ? "/" : relativePath.TrimStart('/');
            var url = $"{host}/geoscience-object/orgs/{orgID}/workspaces/{workspaceID}/objects?path={relativePath}";
            EvoClientWorkspaceStructure ecws = null;

            try
            {
                ecws = await GetObjectTreeFromLink(url, restoreTree);
            }
            catch (Exception ex)
            {
                LogException("PopulateObjectsFromRootPath", ex);
            }

            return ecws;
        }

        /// <summary>
        /// Fetches the listing through the shared client and passes the body on. A non-200 response
        /// is logged, and its body then fails to parse into objects, which gives null.
        /// </summary>
        private async Task<EvoClientWorkspaceStructure> GetObjectTreeFromLink(string url, bool restoreTree)
        {
            EvoClientWorkspaceStructure ecws = null;

            try
            {

                var (responseTask, responseError) = RunInTryAndCatch(() =>
                {
                    return request.GetAsync(url);
                }, nameof(GetObjectTreeFromLink));

                var result = await responseTask;
                var resultAsString = await result.Content.ReadAsStringAsync();

                if (result.StatusCode != HttpStatusCode.OK)
                {
                    LogError(nameof(GetObjectTreeFromLink), resultAsString);
                }

                ecws = GetFoldersFromResult(resultAsString, restoreTree);

            }
            catch (Exception ex)
            {
                LogException(nameof(GetObjectTreeFromLink), ex);
            }

            return ecws;
        }

        /// <summary>
        /// Builds a folder tree from object paths. The flat list is always returned as well, and
        /// the tree is left empty when restoreFolderHierarchy is false.
        /// </summary>
        private EvoClientWorkspaceStructure GetFoldersFromResult(string contentResult, bool restoreFolderHierarchy)
        {
            var pathTree = new List<EvoClientObjectTreeItem>();
            TryDeserialize(nameof(GetFoldersFromResult), contentResult, out EvoClientListObjectResult listObjectResult);
            var objects = listObjectResult?.objects;

            if (objects == null)
            {
                return null;
            }

            if (restoreFolderHierarchy)
            {
                // Objects are placed in descending path order, so the top-level folder for "/b/"
                // is created before the one for "/a/" and the tree keeps that order.
                foreach (var ecloc in objects.OrderByDescending(x => x.path).ToList())
                {
                    // Blank segments are dropped, so "/a//b/" and "a/b" both give the segments a
                    // and b.
                    var pathNames = ecloc.path.Trim().Trim('/').Split('/').Where(x => !string.IsNullOrEmpty(x));
                    var lastItems = pathTree;
                    string parentPath = "/";

                    foreach (string pathName in pathNames)
                    {
                        // The folder path accumulates with both slashes: segment a gives "/a/",
                        // then b gives "/a/b/".
                        parentPath += pathName + "/";
                        // Folders are matched by name within the current level, so objects sharing
                        // a path prefix end up in the same nodes.
                        EvoClientObjectTreeItem lastItem = lastItems.Where((x) => x.IsFolder && x.Name == pathName).FirstOrDefault();

                        if (lastItem != null)
                        {
                            lastItems = lastItem.SubItems;
                        }
                        else
                        {
                            var clei = new EvoClientObjectTreeItem { Name = pathName, Path = parentPath, IsFolder = true, SubItems = new List<EvoClientObjectTreeItem>() };
                            lastItems.Add(clei);
                            lastItems = clei.SubItems;
                        }
                    }

                    // The item is added under the deepest folder reached. For path "/a/b/" and
                    // name "x" its Path is "/a/b/x"; for an empty path it goes at the top level.
                    var fileItem = new EvoClientObjectTreeItem { Name = ecloc.name, Path = ecloc.path + ecloc.name, DownloadLink = ecloc?.links?.download, IsFolder = false, Details = ecloc };
                    lastItems.Add(fileItem);
                }
            }

            return new EvoClientWorkspaceStructure { ObjectTree = pathTree, ObjectList = objects };
        }

        #endregion

        #region Json Deserializer

        /// <summary>
        /// Deserializes without throwing: any exception is swallowed, and false is returned with a
        /// null value. JSON text "null" also counts as a failure.
        /// </summary>
        public static bool TryDeserialize<T>(string method, string responseAsString, out T outValue) where T : class
        {
            outValue = null;

            try
            {
                JsonSerializerSettings settings = new JsonSerializerSettings
                {
                    MissingMemberHandling = MissingMemberHandling.Ignore
                };

                outValue = JsonConvert.DeserializeObject<T>(responseAsString, settings);
            }
            catch
            {
            }
            finally
            {
                // Runs after both success and failure, so any null result, whether from an
                // exception or from the input, is logged under the target type's logger.
                if (outValue == null)
                {
                    var log = LogManager.GetLogger(typeof(T));
                    log.Error($"{method}: Failed to deserialize json object type = {typeof(T)}");
                }
            }

            return outValue != null;
        }

        #endregion

        #region HttpRequests Try-Catch
        /// <summary>
        /// Invokes the request delegate, catching only exceptions thrown before it returns a task.
        /// In that case it returns a completed task with a null response and the exception message.
        /// </summary>
        private static Tuple<Task<HttpResponseMessage>, string> RunInTryAndCatch(Func<Task<HttpResponseMessage>> action, string name)
        {
            string responseError = string.Empty;

            try
            {
                // Exceptions raised later by the running task are not caught here; they appear
                // when the caller awaits.
                return Tuple.Create(action.Invoke(), responseError);
            }
            catch (Exception ex)
            {
                responseError = ex.Message;
                log.Error($"Application Startup Check - {name} failed becasue: {ex.Message}");
            }

            return Tuple.Create(Task.FromResult<HttpResponseMessage>(null), responseError);
        }
        #endregion

        /// <summary>
        /// Logging here depends on LogExceptions, unlike LogError below, which always logs.
        /// </summary>
        private void LogException(string methodName, Exception ex)
        {
            if (LogExceptions)
            {
                log.Error($"EvoClient::{methodName}", ex);
            }
        }

        private void LogError(string methodName, string error)
        {
            log.Error($"EvoClient::{methodName} - {error}");
        }
    }
}
