// Stand-in for the remote services that the program's clients call (the identity service, Central
// and Evo): a small web program on 127.0.0.1 that keeps what it is sent and answers from that.
using System;
using System.IO;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Logging;

namespace Servers
{
    public static class StandIn
    {
        /// <summary>
        /// Builds the stand-in on the given addresses (http://127.0.0.1:port, and https:// ones that
        /// serve the given certificate); what it is sent is kept in dataDir.
        /// </summary>
        public static WebApplication Create(string[] urls, string dataDir, System.Security.Cryptography.X509Certificates.X509Certificate2 certificate = null)
        {
            var builder = WebApplication.CreateBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls(urls);
            if (certificate != null)
                builder.WebHost.ConfigureKestrel(k => k.ConfigureHttpsDefaults(h => h.ServerCertificate = certificate));
            var app = builder.Build();
            Directory.CreateDirectory(dataDir);
            return app;
        }

        public static void Main(string[] args)
        {
            // Servers <url>[;<url>...] [dataDir]
            var dataDir = args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "qualero-standin");
            Create(args.Length > 0 ? args[0].Split(';') : new[] { "http://127.0.0.1:5080" }, dataDir).Run();
        }
    }
}
