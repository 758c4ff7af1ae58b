using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Garsavia.Evo.Client.API;
using Ixritra.Id.Client.API;
using Newtonsoft.Json.Linq;
using QualeRo.Models;
using QualeRo.Utils.Evo;
using Xunit;

namespace QualeRo.Tests
{
    /// <summary>
    /// Evo as the program reaches it beneath the entry points' tray check: EvoTransaction over the
    /// factory's client, and the Utils/Evo status and conversion code, against the stand-in.
    /// </summary>
    public class EvoProgramTests
    {
        private static async Task<(EvoTransaction, string org, GooseHub hub)> Transaction()
        {
            _ = StandInServer.Shared;
            EvoClientFactory.EvoFactory = ua => new EvoClient(new SessionToken("id", "access", "refresh", 3600), ua);
            var transaction = new EvoTransactionImplementation();
            var info = await transaction.GetDiscovery();
            var access = info.discovery.service_access.Single();
            return (transaction, access.org_id, info.discovery.hubs.Single(h => h.code == access.hub_code));
        }

        [Fact]
        public async Task OrganisationsHaveAHealthyHubAndAuthenticate()
        {
            var (transaction, org, hub) = await Transaction();
            Assert.Equal(hub.url, await transaction.GetHostForOrganizationID(org));
            Assert.True((await transaction.CheckEvoConnection(hub.url)).Item2);
            Assert.True(await transaction.Authenticate(hub.code, org));
        }

        [Fact]
        public async Task WorkspacesBecomeEvoWorkspaces()
        {
            var (transaction, org, hub) = await Transaction();
            var workspace = (await transaction.QueryWorkspaces(hub.url, org)).results.Single().ToEvoWorkspace(org);
            Assert.Equal(("owner", org), (workspace.Current_user_role, workspace.Organization_uuid));
            Assert.True((await transaction.QueryWorkspaces(hub.url, org)).results.Single().HasWritePermissions());
        }

        [Fact]
        public async Task PublishedObjectsWithTheirBlobsComeBackByIdWithTheSameBytes()
        {
            var (transaction, org, hub) = await Transaction();
            var ws = (await transaction.QueryWorkspaces(hub.url, org)).results.Single().id;
            transaction.Setup("tests", "1.0", hub.code, org, hub.url, null);

            // Two objects laid out as a download writes them: the object JSON and "<id>.data" beside it.
            var dir = Directory.CreateDirectory(Path.Combine(StandInServer.Shared.DataDir, Guid.NewGuid().ToString("N"))).FullName;
            var datasets = new List<GeoscienceObjectDataset>();
            foreach (var name in new[] { "a.json", "b.json" })
            {
                var bytes = Guid.NewGuid().ToByteArray();
                var id = Convert.ToHexString(System.Security.Cryptography.SHA256.HashData(bytes)).ToLowerInvariant();
                File.WriteAllBytes(Path.Combine(dir, $"{id}.data"), bytes);
                File.WriteAllText(Path.Combine(dir, name), new JObject { ["schema"] = "/objects/pointset/1.0.0/pointset.schema.json", ["locations"] = new JObject { ["data"] = id } }.ToString());
                datasets.Add(new GeoscienceObjectDataset { Filename = Path.Combine(dir, name), ObjectType = "pointset", ObjectUUID = string.Empty });
            }
            var metadata = new GeoscienceObjectUploadMetadata { OrganizationUUID = org, ApplicationKey = "tests", ApplicationVersion = "1.0", Files = datasets };

            var blobs = await transaction.GetBlobsToUpload(metadata);
            Assert.Equal(2, blobs.Count(b => !b.Exists));
            EvoTransferStatusInfo.TrackUploadStatus(dir, new GeoscienceObjectTransferStatus { Status = GeoscienceObjectTransferCompletionStatus.InProgress, Error = string.Empty });
            foreach (var blob in blobs)
                Assert.Equal(FileTransferStatus.OK, (await transaction.TransferBlobFile(EvoHttpMethodType.Create, blob.Url, blob.Filename, new EvoFileProgressHandler())).Status);
            var folder = $"/tests/{Path.GetFileName(dir)}/";
            foreach (var dataset in datasets)
                transaction.FileTransferDetails[dataset.Filename] = await transaction.TransferObjectFile(EvoHttpMethodType.Create, ws, folder, dataset.Filename, null, new EvoFileProgressHandler());
            EvoTransferStatusInfo.UpdateUploadStatus(dir, new GeoscienceObjectTransferStatus
            {
                Status = GeoscienceObjectTransferCompletionStatus.Success,
                Error = string.Empty,
                ObjectMetadata = transaction.FileTransferDetails.Where(d => datasets.Any(x => x.Filename == d.Key))
                    .ToDictionary(d => d.Key, d => Conversion.FromEvoClientObjectInfo(((IUploadObjectfileDetails)d.Value).ObjectInfo))
            });
            var uploaded = EvoTransferStatusInfo.QueryUploadStatus(dir);
            Assert.Equal(GeoscienceObjectTransferCompletionStatus.Success, uploaded.Status);

            // Again by id, as the import dialog finds them, into a download folder.
            var listing = (await transaction.PopulateGeoscienceObjectsFromPath(hub.url, org, ws, folder, false)).ObjectList;
            var target = Directory.CreateDirectory(Path.Combine(dir, "download")).FullName;
            foreach (var metadataOfObject in uploaded.ObjectMetadata.Values)
            {
                var remote = listing.Single(o => o.object_id == metadataOfObject.Object_id);
                var content = (IDownloadFileDetails)await transaction.TransferObjectFile(EvoHttpMethodType.Get, ws, remote.path, remote.name, null, new EvoFileProgressHandler());
                Assert.True(EvoClient.TryDeserialize("test", System.Text.Encoding.UTF8.GetString(content.Content), out EvoClientObjectInfo info));
                var link = info.links.data.Single();
                var blob = (IDownloadFileDetails)await transaction.TransferBlobFile(EvoHttpMethodType.Get, link.download_url, link.id, new EvoFileProgressHandler());
                Assert.Equal(File.ReadAllBytes(Path.Combine(dir, $"{link.id}.data")), blob.Content);
            }
        }

        [Fact]
        public async Task AnOrganisationWithoutAHubHasNoHostAndIsNotAuthenticated()
        {
            var (transaction, _, hub) = await Transaction();
            var org = Guid.NewGuid().ToString();
            Assert.Null(await transaction.GetHostForOrganizationID(org));
            Assert.False(await transaction.Authenticate(hub.code, org));
        }
    }
}
