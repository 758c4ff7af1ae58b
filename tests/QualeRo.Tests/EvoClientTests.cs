/*
 * Runs EvoClient directly against the shared StandInServer: discovery, workspace listing, a full
 * publish and download round trip, and a request that fails. Each test first calls Connect, which
 * builds a client from a fixed session token and takes the organisation and hub from the discovery
 * document. Later calls use the hub URL and organisation from that tuple. Both transfer tests call
 * Setup with the hub and organisation before transferring. The publish test then expects its
 * uploads to be found again by the listing and downloads that follow.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Garsavia.Evo.Client.API;
using Ixritra.Id.Client.API;
using Newtonsoft.Json.Linq;
using Xunit;

namespace QualeRo.Tests
{
    public class EvoClientTests
    {
        /// <summary>A client on the stand-in (no user agent), with the organisation and hub discovery gives.</summary>
        private static async Task<(EvoClient, string org, GooseHub hub, GooseInfo info)> Connect()
        {
            // Touching Shared makes sure the server exists before the client sends anything; the
            // value itself is discarded.
            _ = StandInServer.Shared;
            var client = new EvoClient(new SessionToken("id", "access", "refresh", 3600));
            Assert.True(EvoClient.TryDeserialize("test", await client.Discovery(), out GooseInfo info));
            // Single throws unless discovery grants access to exactly one organisation, and the
            // hub is the one whose code that grant names.
            var access = info.discovery.service_access.Single();
            return (client, access.org_id, info.discovery.hubs.Single(h => h.code == access.hub_code), info);
        }

        [Fact]
        public async Task DiscoveryGivesTheSeededOrganisationAndAHealthyHub()
        {
            var (client, org, hub, info) = await Connect();
            Assert.Equal(org, Assert.Single(info.discovery.organizations).id);
            Assert.Equal(StandInServer.Shared.Address, hub.url);
            Assert.True((await client.CheckGooseHealth(hub.url)).Item2);
        }

        [Fact]
        public async Task ListsTheSeededWorkspace()
        {
            var (client, org, hub, _) = await Connect();
            var workspace = Assert.Single((await client.QueryWorkspaces(hub.url, org)).results);
            Assert.Equal("owner", workspace.current_user_role);
            Assert.False(string.IsNullOrEmpty(workspace.id));
        }

        [Fact]
        public async Task PublishesAnObjectWithItsBlobsAndDownloadsThemByteForByte()
        {
            var (client, org, hub, _) = await Connect();
            var ws = (await client.QueryWorkspaces(hub.url, org)).results.Single().id;
            client.Setup("tests", "1.0", hub.code, org, hub.url);
            // A fresh folder under the server's data directory, named by a new GUID, so neither
            // the local files nor the remote folder built from its name clash with earlier runs.
            var dir = Directory.CreateDirectory(Path.Combine(StandInServer.Shared.DataDir, Guid.NewGuid().ToString("N"))).FullName;
            var files = new[] { "a", "b" }.Select(n => Path.Combine(dir, n)).ToList();
            // Each file holds 16 random bytes from a GUID, so its hash is new to the server and
            // both blobs must be reported as not existing.
            files.ForEach(f => File.WriteAllBytes(f, Guid.NewGuid().ToByteArray()));

            var blobs = await client.GetUploadUrls(files);
            Assert.Equal(2, blobs.Count(b => !b.Exists));
            foreach (var blob in blobs)
                Assert.Equal(FileTransferStatus.OK, (await client.TransferBlobFile(EvoHttpMethodType.Create, blob.Url, blob.Filename, new EvoFileProgressHandler())).Status);

            // The object refers to its two blobs only by hash: locations.data names the first file
            // and the first attribute's values.data names the second, and the download below finds
            // their links by these hashes.
            var body = new JObject { ["schema"] = "/objects/pointset/1.0.0/pointset.schema.json", ["locations"] = new JObject { ["data"] = blobs[0].Hash }, ["attributes"] = new JArray(new JObject { ["values"] = new JObject { ["data"] = blobs[1].Hash } }) };
            var objectFile = Path.Combine(dir, "points.json");
            File.WriteAllText(objectFile, body.ToString());
            var folder = $"/tests/{Path.GetFileName(dir)}/";
            // Create with a null object id publishes a new object at folder plus file name; the
            // cast is needed to reach ObjectInfo.
            var created = (IUploadObjectfileDetails)await client.TransferObjectFile(EvoHttpMethodType.Create, ws, folder, objectFile, null, new EvoFileProgressHandler());
            Assert.Equal(FileTransferStatus.OK, created.Status);

            // Recursive listing from the root; the tree nests one item per path segment, tests and
            // then the run folder, which must hold only the new object.
            var tree = (await client.PopulateObjectsFromPath(hub.url, org, ws, "", true)).ObjectTree;
            var item = tree.Single(t => t.Name == "tests").SubItems.Single(t => t.Name == Path.GetFileName(dir)).SubItems.Single();
            Assert.Equal((folder + "points.json", created.ObjectInfo.object_id), (item.Path, item.Details.object_id));

            // Downloading by folder and file name with a null id returns the object's JSON, which
            // carries the original body as target_object and one download link per blob.
            var download = (IDownloadFileDetails)await client.TransferObjectFile(EvoHttpMethodType.Get, ws, folder, "points.json", null, new EvoFileProgressHandler());
            Assert.True(EvoClient.TryDeserialize("test", System.Text.Encoding.UTF8.GetString(download.Content), out EvoClientObjectInfo info));
            Assert.True(JToken.DeepEquals(body, (JToken)info.target_object));
            foreach (var blob in blobs)
            {
                var link = info.links.data.Single(d => d.id == blob.Hash);
                var bytes = (IDownloadFileDetails)await client.TransferBlobFile(EvoHttpMethodType.Get, link.download_url, blob.Hash, new EvoFileProgressHandler());
                Assert.Equal(File.ReadAllBytes(blob.Filename), bytes.Content);
            }
        }

        [Fact]
        public async Task UnknownWorkspaceFailsWithTheServiceMessage()
        {
            var (client, org, hub, _) = await Connect();
            client.Setup("tests", "1.0", hub.code, org, hub.url);
            var result = await client.TransferObjectFile(EvoHttpMethodType.Get, "no-such-workspace", "/", "x.json", null, new EvoFileProgressHandler());
            // Status and message are checked together, and the message names the organisation
            // taken from discovery.
            Assert.Equal((FileTransferStatus.Failed, $"Workspace no-such-workspace not found in organisation {org}"), (result.Status, result.Error));
        }
    }
}
