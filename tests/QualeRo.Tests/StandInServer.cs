using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using Microsoft.AspNetCore.Builder;

namespace QualeRo.Tests
{
    /// <summary>
    /// The stand-in services (stubs/Servers), started once in-process on free loopback ports, serving TLS
    /// with the certificate that TestEnvironment makes and trusts.
    /// QUALERO_SERVICE_ADDRESS points the program's service addresses at it.
    /// </summary>
    internal sealed class StandInServer
    {
        private static readonly Lazy<StandInServer> shared = new Lazy<StandInServer>(() => new StandInServer());

        internal static StandInServer Shared => shared.Value;

        internal string Address { get; }
        internal int HttpsPort { get; }
        internal string DataDir { get; }
        internal WebApplication App { get; }

        private StandInServer()
        {
            var httpPort = FreePort();
            HttpsPort = FreePort();
            DataDir = Path.Combine(TestEnvironment.Root, "standin");
            App = Servers.StandIn.Create(httpPort, HttpsPort, TestEnvironment.Certificate, DataDir);
            App.StartAsync().GetAwaiter().GetResult();
            Address = $"http://127.0.0.1:{httpPort}";
            Environment.SetEnvironmentVariable("QUALERO_SERVICE_ADDRESS", Address);
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
