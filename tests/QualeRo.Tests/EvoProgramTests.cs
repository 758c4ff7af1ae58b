/*
 * Drives the program's EvoTransaction code and the Utils/Evo helpers against the shared
 * StandInServer, with the client factory pointed at a fixed session. Transaction replaces the
 * static EvoClientFactory.EvoFactory before it builds a transaction, so every test here relies on
 * that shared static being set again. Run takes the place of the progress bar: it calls an item's
 * transfer delegate and files the result in the transaction's FileTransferDetails, which the
 * publish test hands to CompleteProjectPublishTransfers. Upload and download progress are kept by
 * EvoTransferStatusInfo per folder. A test therefore tracks a folder before transferring and
 * queries that same folder afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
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
            // The factory receives the user agent and builds each client with a fixed session
            // token; assigning it here replaces whatever was set before.
            EvoClientFactory.EvoFactory = ua => new EvoClient(new SessionToken("id", "access", "refresh", 3600), ua);
            var transaction = new EvoTransactionImplementation();
            var info = await transaction.GetDiscovery();
            var access = info.discovery.service_access.Single();
            // Single throws unless discovery grants exactly one organisation; the hub is the one
            // named by that grant's hub code.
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
            var result = (await transaction.QueryWorkspaces(hub.url, org)).results.Single();
            var workspace = result.ToEvoWorkspace(org);
            // An owner role is expected to carry write permission, and the converted workspace
            // keeps the organisation id it was given.
            Assert.Equal(("owner", org, true), (workspace.Current_user_role, workspace.Organization_uuid, result.HasWritePermissions()));
        }

        /// <summary>
        /// Runs an item as EvoProgressBar.DoWork does; the bar is a WPF control and cannot load here.
        /// </summary>
        private static async Task<ITransferDetails> Run(EvoTransaction transaction, EvoTransferItem item)
        {
            // TransferFunction is a delegate stored untyped, so it is cast according to
            // TransferType. Blob items need only method, URL and file name; object items also pass
            // workspace, folder and object id.
            var details = item.TransferType == EvoTransferItemType.BlobFile
                ? await ((EvoFileTransfer.TransferBlobFile)item.TransferFunction)(item.HttpMethod, item.TransferUrl, item.FileName, new EvoFileProgressHandler())
                : await ((EvoFileTransfer.TransferObjectFile)item.TransferFunction)(item.HttpMethod, item.WorkspaceUUID, item.Folder, item.FileName, item.ObjectID, new EvoFileProgressHandler());
            // Keyed by FileName, so a later item with the same name overwrites the earlier entry.
            transaction.FileTransferDetails[item.FileName] = details;
            Assert.Equal(FileTransferStatus.OK, details.Status);
            return details;
        }

        /// <summary>
        /// Publish as GeoscienceUploadEvent lays it out and the bar completes it, then import by id as
        /// GeoscienceDownloadEvent does. SaveJsonObjectFile opens a progress bar, so it cannot run
        /// here: its status steps are taken by hand, and SaveBlobFile writes the blobs.
        /// </summary>
        [Fact]
        public async Task PublishedObjectsComeBackByIdIntoTheDownloadFolderWithTheSameBytes()
        {
            var (transaction, org, hub) = await Transaction();
            var ws = (await transaction.QueryWorkspaces(hub.url, org)).results.Single().id;
            transaction.Setup("tests", "1.0", hub.code, org, hub.url, null);

            // Two objects laid out as a download writes them: the object JSON and "<id>.data" beside it.
            var dir = Directory.CreateDirectory(Path.Combine(TestEnvironment.Root, Guid.NewGuid().ToString("N"))).FullName;
            var datasets = new List<GeoscienceObjectDataset>();
            foreach (var name in new[] { "a.json", "b.json" })
            {
                var bytes = Guid.NewGuid().ToByteArray();
                // The id is the SHA-256 of the 16 random bytes as 64 lower-case hex characters; it
                // names the "<id>.data" file and is the data reference in the object JSON beside
                // it.
                var id = Convert.ToHexString(System.Security.Cryptography.SHA256.HashData(bytes)).ToLowerInvariant();
                File.WriteAllBytes(Path.Combine(dir, $"{id}.data"), bytes);
                File.WriteAllText(Path.Combine(dir, name), new JObject { ["schema"] = "/objects/pointset/1.0.0/pointset.schema.json", ["locations"] = new JObject { ["data"] = id } }.ToString());
                datasets.Add(new GeoscienceObjectDataset { Filename = Path.Combine(dir, name), ObjectType = "pointset", ObjectUUID = string.Empty });
            }
            var metadata = new GeoscienceObjectUploadMetadata { OrganizationUUID = org, ApplicationKey = "tests", ApplicationVersion = "1.0", Files = datasets };
            // Only blobs the server lacks are kept, with their upload URL keyed by local file
            // path, which is the shape GetTransferItemsFromBlobFiles takes. Both blobs are random,
            // so both must be new.
            var blobs = (await transaction.GetBlobsToUpload(metadata)).Where(b => !b.Exists).ToDictionary(b => b.Filename, b => b.Url);
            Assert.Equal(2, blobs.Count);
            var remote = datasets.Select(d => new EvoTransferFileRemoteDetail { Name = d.Filename, WorkspaceUUID = ws, RemotePath = $"/tests/{Path.GetFileName(dir)}/", MethodType = EvoHttpMethodType.Create, ObjectID = string.Empty });
            // The folder is marked InProgress before any transfer, so the completion call below
            // has a tracked entry to move to Success.
            EvoTransferStatusInfo.TrackUploadStatus(dir, new GeoscienceObjectTransferStatus { Status = GeoscienceObjectTransferCompletionStatus.InProgress, Error = string.Empty });
            // The concatenation runs all blob items before any object item, the same order as the
            // EvoClientTests publish; true selects upload items.
            foreach (var item in EvoProgressUtils.GetTransferItemsFromBlobFiles(true, blobs, transaction.TransferBlobFile).Concat(EvoProgressUtils.GetTransferItemsFromObjectFiles(true, remote, transaction.TransferObjectFile)))
                await Run(transaction, item);
            await EvoProgressUtils.CompleteProjectPublishTransfers(new EvoTransferDetails { TransferOperation = EvoOperationType.Upload, Directory = dir, ClientProductName = "Unknown", ClientProductVersion = "" },
                transaction, GeoscienceObjectTransferCompletionStatus.Success, transaction.FileTransferDetails);
            // Success with one metadata entry per published object file: two files, two entries.
            var uploaded = EvoTransferStatusInfo.QueryUploadStatus(dir);
            Assert.Equal((GeoscienceObjectTransferCompletionStatus.Success, 2), (uploaded.Status, uploaded.ObjectMetadata.Count));

            // Again by id, from the listing the import dialog reads, into a download folder.
            var listing = (await transaction.PopulateGeoscienceObjectsFromPath(hub.url, org, ws, string.Empty, false)).ObjectList;
            // The flat listing from the workspace root is searched for each object by the id the
            // upload status recorded; its name and path become the Get details.
            var files = uploaded.ObjectMetadata.Values.Select(m => listing.Single(o => o.object_id == m.Object_id))
                .Select(o => new EvoTransferFileRemoteDetail { Name = o.name, ObjectID = o.object_id, WorkspaceUUID = ws, RemotePath = o.path, MethodType = EvoHttpMethodType.Get }).ToList();
            // Two new GUIDs give a download folder that no earlier run has used.
            var target = EvoClientUtils.GetDownloadFolder(Guid.NewGuid().ToString(), Guid.NewGuid().ToString());
            // Download tracking starts with the expected file count, two here, before any item
            // runs.
            EvoTransferStatusInfo.TrackDownloadStatus(target, new EvoTransferStatusInfo.EvoDownloadFilesStatus(files.Count, 0));
            // SaveBlobFile is not public, so it is found by reflection and later invoked with the
            // target folder, the blob's file name and its bytes.
            var saveBlobFile = typeof(EvoClientUtils).GetMethod("SaveBlobFile", BindingFlags.NonPublic | BindingFlags.Static);
            foreach (var item in EvoProgressUtils.GetTransferItemsFromObjectFiles(false, files, transaction.TransferObjectFile))
            {
                var content = ((IDownloadFileDetails)await Run(transaction, item)).Content;
                Assert.True(EvoClient.TryDeserialize("test", Encoding.UTF8.GetString(content), out EvoClientObjectInfo info));
                // The downloaded object is compared with the JSON written for it in the upload
                // folder, found under the same file name.
                Assert.True(JToken.DeepEquals(JToken.Parse(File.ReadAllText(Path.Combine(dir, item.FileName))), JToken.FromObject(info.target_object)));
                // Only blob ids that DownloadTryAddBlob accepts for this folder and object are
                // fetched; their download URLs are keyed by id for the blob items.
                var urls = info.links.data.Where(d => EvoTransferStatusInfo.DownloadTryAddBlob(target, d.id, item.FileName)).ToDictionary(d => d.id, d => d.download_url);
                // The object is recorded as completed, with its path in the target folder and its
                // converted metadata, before its blobs are saved.
                EvoTransferStatusInfo.DownloadObjectFileCompleted(target, (Path.Combine(target, item.FileName), Conversion.FromEvoClientObjectInfo(info)));
                foreach (var blob in EvoProgressUtils.GetTransferItemsFromBlobFiles(false, urls, transaction.TransferBlobFile))
                    saveBlobFile.Invoke(null, new object[] { target, blob.FileName, ((IDownloadFileDetails)await Run(transaction, blob)).Content });
            }
            // Once both objects and their blobs are handled, the folder's download status reaches
            // Success.
            Assert.Equal(GeoscienceObjectTransferCompletionStatus.Success, EvoTransferStatusInfo.QueryDownloadStatus(target).Status);
            // Each blob must now sit in the download folder under its original "<id>.data" file
            // name, with the same bytes.
            foreach (var blob in blobs.Keys)
                Assert.Equal(File.ReadAllBytes(blob), File.ReadAllBytes(Path.Combine(target, Path.GetFileName(blob))));

            // The same folders transferred again report the new transfers, not the finished ones.
            EvoTransferStatusInfo.TrackUploadStatus(dir, new GeoscienceObjectTransferStatus { Status = GeoscienceObjectTransferCompletionStatus.InProgress, Error = string.Empty });
            // Tracking the finished folders again replaces their status, so both queries report
            // InProgress rather than the earlier Success.
            EvoTransferStatusInfo.TrackDownloadStatus(target, new EvoTransferStatusInfo.EvoDownloadFilesStatus(files.Count, 0));
            Assert.Equal((GeoscienceObjectTransferCompletionStatus.InProgress, GeoscienceObjectTransferCompletionStatus.InProgress),
                (EvoTransferStatusInfo.QueryUploadStatus(dir).Status, EvoTransferStatusInfo.QueryDownloadStatus(target).Status));
        }

        [Fact]
        public async Task AFailedUploadIsRecordedAsError()
        {
            var (transaction, _, _) = await Transaction();
            var dir = Directory.CreateDirectory(Path.Combine(TestEnvironment.Root, Guid.NewGuid().ToString("N"))).FullName;
            EvoTransferStatusInfo.TrackUploadStatus(dir, new GeoscienceObjectTransferStatus { Status = GeoscienceObjectTransferCompletionStatus.InProgress, Error = string.Empty });
            // Completing with Error and an empty details dictionary still turns the tracked
            // InProgress entry into Error.
            await EvoProgressUtils.CompleteProjectPublishTransfers(new EvoTransferDetails { TransferOperation = EvoOperationType.Upload, Directory = dir, ClientProductName = "Unknown", ClientProductVersion = "" },
                transaction, GeoscienceObjectTransferCompletionStatus.Error, new Dictionary<string, ITransferDetails>());
            Assert.Equal(GeoscienceObjectTransferCompletionStatus.Error, EvoTransferStatusInfo.QueryUploadStatus(dir).Status);
        }

        [Fact]
        public async Task AnOrganisationWithoutAHubHasNoHostAndIsNotAuthenticated()
        {
            var (transaction, _, hub) = await Transaction();
            // A random organisation id that discovery does not list yields no host and a refused
            // authentication.
            var org = Guid.NewGuid().ToString();
            Assert.Null(await transaction.GetHostForOrganizationID(org));
            Assert.False(await transaction.Authenticate(hub.code, org));
        }
    }
}
