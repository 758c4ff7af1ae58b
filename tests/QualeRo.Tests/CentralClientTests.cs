using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Garsavia.Central.Client.API;
using Garsavia.Central.Client.API.DataContracts;
using Xunit;

namespace QualeRo.Tests
{
    using CentralProject = Garsavia.Central.Client.API.DataContracts.CentralProject;

    public class CentralClientTests
    {
        /// <summary>
        /// Central is reached only through the shared server's HTTPS port, so that server has to be
        /// listening with TLS for any of these tests to connect.
        /// </summary>
        private static string Url => $"https://127.0.0.1:{StandInServer.Shared.HttpsPort}";

        private static ICentralClient Client(string token = "central-token") => CentralClientFactory.CreateClient(Url, token, true, "QualeRo.Tests");

        private static async Task<CentralProject> RegisterProject(ICentralClient client)
        {
            var projects = await client.GetProjects(await client.GetApi());
            // Registering needs the project list taken from the API root, and the fresh GUIDs in
            // the name and uuid make a distinct project on each call.
            return await client.RegisterProject(projects, new CentralRegisterProject { name = "Pit " + Guid.NewGuid(), uuid = Guid.NewGuid(), coordinate_reference_system = "EPSG:4326" });
        }

        [Fact]
        public async Task ReadsFeaturesWithoutTokenAndApiRootWithIt()
        {
            using (var client = Client())
            {
                // A separate client with an empty token reads the features, which shows that this
                // call needs no token, while the stages below go through the authorised client.
                var features = await CentralClientFactory.CreateClient(Url, "", "", "").GetFeatures();
                Assert.Contains("zstd", features.features);
                Assert.NotNull(features.user_portal.href);

                var stages = await client.GetProjectStages(await client.GetApi());
                Assert.NotEmpty(stages.items);
            }
        }

        [Fact]
        public async Task TermsAreAcceptedOnce()
        {
            // The token is new on each run, so the first read sees the terms as not yet accepted
            // even though the server is shared with other tests.
            using (var client = Client("terms-" + Guid.NewGuid()))
            {
                Assert.False((await client.GetMyTermsAndConditions()).accepted);
                Assert.True(await client.AcceptMyTermsAndConditions());
                Assert.True((await client.GetMyTermsAndConditions()).accepted);
            }
        }

        [Fact]
        public async Task RegisteredProjectIsListed()
        {
            using (var client = Client())
            {
                var project = await RegisterProject(client);
                var projects = await client.GetProjects(await client.GetApi());
                Assert.Contains(projects.items, p => p.uuid == project.uuid && p.name == project.name);
            }
        }

        [Fact]
        public async Task PublishedEventGivesBackItsManifestAndDataFile()
        {
            using (var client = Client())
            {
                var project = await RegisterProject(client);
                var ev = await client.PublishProject(project, new CentralPublishRequest { branch_name = "Main", stage_id = 1, description = "first" });
                var contents = Guid.NewGuid().ToByteArray();
                // The fingerprint is the Base64 text of the contents themselves, and the size is
                // 16, the length of a GUID's bytes.
                var fingerprints = new CentralProjectFilesFingerprintsWithSizes { fingerprints = new List<string> { Convert.ToBase64String(contents) }, sizes = new List<long> { contents.Length } };

                // Before any upload, every fingerprint comes back as missing, and the missing ids
                // returned here are the targets of the data-file upload below.
                var before = await client.GetMissingProjectDataFiles(ev, fingerprints);
                Assert.Equal(fingerprints.fingerprints, before.missing_fingerprints);
                Assert.Empty(before.existing_ids);

                var dataFile = new FileInfo(Path.GetTempFileName());
                File.WriteAllBytes(dataFile.FullName, contents);
                var manifest = new FileInfo(Path.GetTempFileName());
                File.WriteAllBytes(manifest.FullName, new byte[] { 40, 181, 47, 253, 0, 1, 2 });
                // Item1 of each transfer result is its status. The data file goes to the first id
                // reported missing, and the manifest goes to the event's project_file link.
                Assert.Equal(FileTransferStatus.Complete, (await client.UploadProjectDataFile(before.missing_ids[0], dataFile, new CentralFileProgressHandler())).Item1);
                Assert.Equal(FileTransferStatus.Complete, (await client.UploadProjectFile(ev.project_file.href, manifest, new CentralFileProgressHandler())).Item1);
                // The program finishes the event from its id and self link alone.
                Assert.True(await client.FinishPublishEvent(new CentralPublishEvent { id = ev.id, self_link = ev.self_link }));

                var after = await client.GetMissingProjectDataFiles(ev, fingerprints);
                Assert.Empty(after.missing_ids);
                // After the upload, the same ids move from the missing list to the existing list,
                // in the same order.
                Assert.Equal(before.missing_ids, after.existing_ids);

                var listed = (await client.GetPublishEvents(project)).items.Single();
                Assert.Equal(1, listed.status);
                var fetched = await client.GetPublishEvent(listed);
                Assert.Equal((ev.id, "Main", "first"), (fetched.id, fetched.branch_name, fetched.description));
                Assert.Equal(File.ReadAllBytes(manifest.FullName), await client.GetProjectManifest(fetched));
                // Item3 of the download result holds the bytes that came back, compared here with
                // the GUID contents written earlier.
                Assert.Equal(contents, (await client.DownloadProjectDataFile(after.existing_ids[0], dataFile, new CentralFileProgressHandler())).Item3);
            }
        }

        [Fact]
        public async Task CallWithoutTokenGivesServerMessage()
        {
            // With an empty token, GetApi gives null instead of throwing, and the 401 status and
            // the server's message stay readable through GetLastError.
            using (var client = Client(""))
            {
                Assert.Null(await client.GetApi());
                var error = client.GetLastError();
                Assert.Equal(HttpStatusCode.Unauthorized, error.HttpStatusCode);
                Assert.Contains("bearer token", error.GetErrorMessage());
            }
        }
    }
}
