/*
 * EvoTransaction over one IEvoClient from EvoClientFactory. The client is made on first use; Setup
 * makes a fresh one with the caller's user agent and points it at the organisation's hub. The
 * blobs of a publish are the "<id>.data" files beside each object file whose ids the object names
 * in its "data" properties, the layout an import writes, so that what was imported can be published
 * again. Evo has no publish events, so finishing and deleting one does nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using log4net;
using Newtonsoft.Json.Linq;
using Garsavia.Evo.Client.API;

namespace QualeRo.Models
{
    internal class EvoTransactionImplementation : EvoTransaction
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(EvoTransactionImplementation));

        private IEvoClient __client;
        private IEvoClient Client
        {
            get
            {
                if (__client == null)
                    __client = EvoClientFactory.MakeClient();
                return __client;
            }
        }

        public override async Task<GooseInfo> GetDiscovery()
        {
            var response = await Client.Discovery();
            EvoClient.TryDeserialize(nameof(GetDiscovery), response, out GooseInfo info);
            return info;
        }

        public override Task<(string, bool)> CheckEvoConnection(string host = null)
        {
            return Client.CheckGooseHealth(host);
        }

        /// <summary>
        /// True when the service hands out a token for the organisation on the hub.
        /// </summary>
        public override async Task<bool> Authenticate(string hubCode, string organizationID)
        {
            var response = await Client.AuthenticateAndGetGooseToken(hubCode, organizationID);
            return EvoClient.TryDeserialize(nameof(Authenticate), response, out JObject token)
                && !string.IsNullOrEmpty((string)token["access_token"]);
        }

        /// <summary>
        /// The url of the hub that discovery gives the organisation access to; null when it has none.
        /// </summary>
        public override async Task<string> GetHostForOrganizationID(string organizationID)
        {
            var info = await GetDiscovery();
            var hubCode = info?.discovery.service_access.FirstOrDefault(x => x.org_id == organizationID)?.hub_code;
            return info?.discovery.hubs.FirstOrDefault(x => x.code == hubCode)?.url;
        }

        public override Task<EvoClientListWorkspaceResult> QueryWorkspaces(string host, string organizationID)
        {
            return Client.QueryWorkspaces(host, organizationID);
        }

        public override Task<EvoClientWorkspaceStructure> PopulateGeoscienceObjectsFromPath(string host, string organizationID,
            string workspaceID, string relativePath, bool restoreTree)
        {
            return Client.PopulateObjectsFromPath(host, organizationID, workspaceID, relativePath, restoreTree);
        }

        public override void Setup(string applicationKey, string applicationVersion, string hubCode, string organizationID,
            string hubUrl, string userAgent)
        {
            __client?.Dispose();
            __client = EvoClientFactory.MakeClient(userAgent);
            __client.Setup(applicationKey, applicationVersion, hubCode, organizationID, hubUrl);
        }

        /// <summary>
        /// Asks the hub where to put each blob the objects refer to and finds beside them; null when
        /// the hub does not answer.
        /// </summary>
        public override Task<List<GooseBlobInfo>> GetBlobsToUpload(GeoscienceObjectUploadMetadata metadata)
        {
            var blobs = new Dictionary<string, string>();
            foreach (var file in metadata.Files)
            {
                JToken body;
                try
                {
                    body = JToken.Parse(File.ReadAllText(file.Filename));
                }
                catch (Exception ex)
                {
                    log.Error($"Failed to read {file.Filename}: {ex.Message}");
                    continue;
                }

                var ids = body.SelectTokens("..data").Where(x => x.Type == JTokenType.String).Select(x => (string)x);
                foreach (var id in ids)
                {
                    var blobFile = Path.Combine(Path.GetDirectoryName(file.Filename), $"{id}.data");
                    if (File.Exists(blobFile))
                        blobs[id] = blobFile;
                }
            }
            return Client.GetUploadUrls(blobs);
        }

        public override Task<ITransferDetails> TransferObjectFile(EvoHttpMethodType methodType, string workspaceID, string folder,
            string fileName, string objectID, IEvoFileProgressHandler progressHandler)
        {
            return Client.TransferObjectFile(methodType, workspaceID, folder, fileName, objectID, progressHandler);
        }

        public override Task<ITransferDetails> TransferBlobFile(EvoHttpMethodType methodType, string url, string fileName,
            IEvoFileProgressHandler progressHandler)
        {
            return Client.TransferBlobFile(methodType, url, fileName, progressHandler);
        }

        public override Task FinishPublishEvent(EvoPublishEvent publishEvent)
        {
            return Task.CompletedTask;
        }

        public override Task<string> DeletePublishEvent(int publishEventId)
        {
            return Task.FromResult(string.Empty);
        }
    }
}
