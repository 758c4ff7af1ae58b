using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.CompilerServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QualeRo.Tests
{
    /// <summary>
    /// Points every per-user folder the code writes to at a fresh temporary folder before any test runs.
    /// </summary>
    internal static class TestEnvironment
    {
        internal static string Root { get; private set; }

        /// <summary>The stand-in's TLS certificate, for 127.0.0.1 and localhost.</summary>
        internal static X509Certificate2 Certificate { get; private set; }

        [ModuleInitializer]
        internal static void Initialize()
        {
            Root = Path.Combine(Path.GetTempPath(), "qualero-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Root);
            foreach (var (name, folder) in new[] { ("XDG_DATA_HOME", "local"), ("XDG_CONFIG_HOME", "config"), ("QUALERO_DIRECTORY", "settings") })
            {
                // .NET answers an empty path for a folder that does not exist, and the program's
                // stores use QUALERO_DIRECTORY only when it exists.
                Environment.SetEnvironmentVariable(name, Directory.CreateDirectory(Path.Combine(Root, folder)).FullName);
            }

            // A test authority, trusted for the current user, signs the stand-in's certificate.
            using var authorityKey = RSA.Create(2048);
            var authorityRequest = new CertificateRequest("CN=QualeRo test authority", authorityKey, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            authorityRequest.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
            authorityRequest.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.KeyCertSign, true));
            authorityRequest.CertificateExtensions.Add(new X509SubjectKeyIdentifierExtension(authorityRequest.PublicKey, false));
            using var authority = authorityRequest.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(30));
            using var key = RSA.Create(2048);
            var request = new CertificateRequest("CN=localhost", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            var names = new SubjectAlternativeNameBuilder();
            names.AddDnsName("localhost");
            names.AddIpAddress(IPAddress.Loopback);
            request.CertificateExtensions.Add(names.Build());
            // Names this authority by key and serial, so that authorities left in the store by earlier runs are not taken for it.
            request.CertificateExtensions.Add(X509AuthorityKeyIdentifierExtension.CreateFromCertificate(authority, true, true));
            using var made = request.Create(authority, DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(29), new byte[] { 1, 2, 3, 4 });
            Certificate = X509CertificateLoader.LoadPkcs12(made.CopyWithPrivateKey(key).Export(X509ContentType.Pfx), null);
            var trusted = X509CertificateLoader.LoadCertificate(authority.RawData);
            ChangeTrust(store => store.Add(trusted));
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => ChangeTrust(store => store.Remove(trusted));
        }

        private static void ChangeTrust(Action<X509Store> change)
        {
            using var roots = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
            roots.Open(OpenFlags.ReadWrite);
            change(roots);
        }
    }
}
