// Stand-in for the remote services that the program's clients call (the identity service, Central,
// Evo and the map tile server): a small web program on 127.0.0.1 that keeps what it is sent, in memory
// and in the folder it is given, and answers from that.
using System.IO;
using System.Security.Cryptography.X509Certificates;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Logging;

namespace Servers
{
    public static class StandIn
    {
        /// <summary>
        /// Builds the stand-in: plain HTTP on httpPort, and TLS with the given certificate on httpsPort
        /// (Central is reached as https://host:port); what it is sent is kept in dataDir.
        /// </summary>
        public static WebApplication Create(int httpPort, int httpsPort, X509Certificate2 certificate, string dataDir)
        {
            var builder = WebApplication.CreateBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.ConfigureKestrel(k =>
            {
                k.Listen(System.Net.IPAddress.Loopback, httpPort);
                if (certificate != null)
                    k.Listen(System.Net.IPAddress.Loopback, httpsPort, l => l.UseHttps(certificate));
            });
            var app = builder.Build();
            Directory.CreateDirectory(dataDir);
            var options = new StandInOptions { HttpPort = httpPort, HttpsPort = httpsPort, DataDir = dataDir };
            IdentityService.Map(app, options);
            EvoService.Map(app, options);
            CentralService.Map(app, options);
            TileService.Map(app, options);
            return app;
        }

        /// <summary>Servers httpPort [httpsPort certificate.pfx [dataDir]]</summary>
        public static void Main(string[] args)
        {
            var httpPort = args.Length > 0 ? int.Parse(args[0]) : 5080;
            var httpsPort = args.Length > 1 ? int.Parse(args[1]) : 0;
            var certificate = args.Length > 2 ? X509CertificateLoader.LoadPkcs12FromFile(args[2], null) : null;
            var dataDir = args.Length > 3 ? args[3] : Path.Combine(Path.GetTempPath(), "qualero-standin");
            Create(httpPort, httpsPort, certificate, dataDir).Run();
        }
    }

    internal static class Bearer
    {
        /// <summary>The bearer token the request carries, or null when it carries none.</summary>
        internal static string Token(Microsoft.AspNetCore.Http.HttpRequest request)
        {
            var header = request.Headers.Authorization.ToString();
            return header.StartsWith("Bearer ", System.StringComparison.Ordinal) && header.Length > 7 ? header.Substring(7) : null;
        }
    }

    public class StandInOptions
    {
        public int HttpPort { get; set; }
        public int HttpsPort { get; set; }
        public string DataDir { get; set; }
    }
}
