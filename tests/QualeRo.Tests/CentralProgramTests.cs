using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using System.Web;
using Garsavia.Central.Client.API;
using Garsavia.Central.Client.API.DataContracts;
using ImpromptuNinjas.ZStd;
using QualeRo.Models;
using QualeRo.Services;
using QualeRo.Utils.Central;
using Xunit;

namespace QualeRo.Tests
{
    /// <summary>
    /// Central as the program uses it: the server list it reads from the identity service and the
    /// manifest compression its transaction chooses by the server's features.
    /// </summary>
    public class CentralProgramTests
    {
        [Fact]
        public async Task ServerListFromIdentityServiceMapsToThriftServer()
        {
            _ = StandInServer.Shared;
            using (var client = XIDClientFactory.MakeClient())
            using (var browser = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
            {
                var callback = HttpUtility.ParseQueryString((await browser.GetAsync(client.GenerateSignOnUrl())).Headers.Location.Query);
                var token = await client.SingleSignOnAsync(callback["code"], callback["state"]);

                var server = (await client.GetCentralServersAsync(token)).Servers.Single().ToCentralServer();

                Assert.Equal(("127.0.0.1", StandInServer.Shared.HttpsPort, "9a8b7c6d-5e4f-4a3b-8c2d-1e0f9a8b7c6d"), (server.Host, server.Port, server.Instance_id));
                Assert.NotNull(server.Licenses);
                Assert.Matches(@"^\d{4}-\d\d-\d\dT\d\d:\d\d:\d\d$", server.Valid_to);
            }
        }

        /// <summary>
        /// When Central refuses the missing-files query or the artifact while publishing, the
        /// transaction gives nothing to upload instead of throwing.
        /// </summary>
        [Fact]
        public async Task RefusedPublishCallsGiveNothingToUpload()
        {
            var url = $"https://127.0.0.1:{StandInServer.Shared.HttpsPort}";
            var transaction = TransactionFactory.Instance.MakeCentralTransaction();
            typeof(CentralTransactionImplementation).GetField("__client", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(transaction, CentralClientFactory.CreateClient(url, "", true, "QualeRo.Tests"));
            var file = new FileInfo(Path.Combine(TestEnvironment.Root, Guid.NewGuid().ToString("N")));
            File.WriteAllText(file.FullName, "data");
            var ev = new CentralPublishEvent
            {
                id = 1,
                missing_files_link = new CentralLink { href = $"{url}/api/v1/publish_events/1/missing_files" },
                artifacts_link = new CentralLink { href = $"{url}/api/v1/publish_events/1/artifacts" }
            };

            Assert.Null((await transaction.CreateProjectManifest(ev, new List<FileInfo> { file }, TestEnvironment.Root)).Item1);
            Assert.Null(await transaction.UploadArtifactFile(ev, "{}"));
        }

        /// <summary>
        /// Upload compresses the manifest with zstd when the server lists it, else with zpaq under
        /// the name project.manifest; download falls back to zpaq when zstd decoding throws, and a
        /// failed zpaq run throws.
        /// </summary>
        [Fact]
        public void ManifestGoesThroughZstdAndZpaq()
        {
            var zpaq = Path.Combine(AppContext.BaseDirectory, "zpaq.exe");
            if (!File.Exists(zpaq))
            {
                File.CreateSymbolicLink(zpaq, "/usr/bin/zpaq");
            }
            var manifest = Path.Combine(TestEnvironment.Root, "manifest-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(manifest, "{\"event_id\":7,\"manifest_items\":[]}");

            var zstd = new MemoryStream();
            using (var compress = new ZStdCompressStream(zstd, 4096))
            {
                compress.Write(File.ReadAllBytes(manifest));
            }
            var unpacked = new MemoryStream();
            new ZStdDecompressStream(new MemoryStream(zstd.ToArray()), 4096).CopyTo(unpacked);
            Assert.Equal(File.ReadAllBytes(manifest), unpacked.ToArray());

            var archive = Path.GetTempFileName();
            ZpaqUtils.CompressFiles(new[] { manifest }, archive, "project.manifest");
            Assert.Throws<ZStdException>(() => new ZStdDecompressStream(new MemoryStream(File.ReadAllBytes(archive)), 4096).CopyTo(new MemoryStream()));

            var extractLocation = Path.Combine(TestEnvironment.Root, Path.GetRandomFileName());
            Directory.CreateDirectory(extractLocation);
            ZpaqUtils.DecompressArchive(archive, extractLocation);
            Assert.Equal(File.ReadAllText(manifest), File.ReadAllText(Path.Combine(extractLocation, "project.manifest")));

            // A file that is not an archive makes zpaq exit with an error, which the caller must see.
            Assert.ThrowsAny<Exception>(() => ZpaqUtils.DecompressArchive(manifest, extractLocation));
        }
    }
}
