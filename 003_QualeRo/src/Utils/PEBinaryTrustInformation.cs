/*
 * Collects version, hash and signing facts about one executable when constructed, to judge which
 * version is installed and whether the binary is trusted. The constructor sets every property to
 * empty or false. QueryTrustInfo then reads file metadata and, only for a file that exists, runs
 * the version, SHA-256 and Authenticode queries in turn. Each query catches its own exceptions and
 * appends a "name: message" line to Errors, so one failure leaves the other properties filled. The
 * accessors combine the Authenticode result, the certificate flag and a subject substring to
 * decide trust in a publisher.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Microsoft.Win32.SafeHandles;
using System.Diagnostics;

namespace QualeRo.Utils
{       
    /// <summary>PEBinaryTrustInformation</summary>
    /// <remarks>
    /// For each installed product, gather up all data we need to make assertions about what version is installed
    /// and how trustworthy the executable is.
    /// </remarks>
    internal class PEBinaryTrustInformation
    {
        public string FileName { get; set; }
        public string DirectoryName { get; set; }
        public string FileModificationTime { get; set; }

        public string CompanyName { get; set; }
        public string FileVersion { get; set; }
        public string ProductName { get; set; }
        public string ProductVersion { get; set; }

        public bool AuthenticodeVerifyTrustResult { get; set; }
        public bool X509HasCertificate { get; set; }
        public string X509EffectiveDateString { get; set; }
        public string X509ExpirationDateString { get; set; }
        public string X509Issuer { get; set; }
        public string X509Subject { get; set; }
        public string SHA256Hash { get; set; }

        public string Errors { get; set; }

        #region Convenience Accessors

        // Property accessor to see if the binary was signed by either trusted publisher.
        public bool IsIxritraOrGarsaviaSignedAndTrusted
        {
            get
            {
                // True when either of the two publisher checks below passes.
                return IsIxritraSignedAndTrusted || IsGarsaviaSignedAndTrusted;
            }
        }

        // Property accessor to see if the binary was signed by the first publisher.
        public bool IsIxritraSignedAndTrusted
        {
            get
            {
                // All three must hold. X509Subject stays "" when no certificate was read, so
                // Contains is false and the check fails.
                return AuthenticodeVerifyTrustResult && X509HasCertificate && X509Subject.Contains("CN=Ixritra Inc.");
            }
        }

        public bool IsGarsaviaSignedAndTrusted
        {
            get
            {
                return AuthenticodeVerifyTrustResult && X509HasCertificate && X509Subject.Contains("CN=Garsavia Ltd");
            }
        }

        // Property accessor to see if the binary was signed by ESRI.
        public bool IsESRISignedAndTrusted
        {
            get
            {
                // Same three-part rule as the checks above, matched against a different common
                // name.
                return AuthenticodeVerifyTrustResult && X509HasCertificate && X509Subject.Contains("CN=Environmental Systems Research Institute Inc.");
            }
        }

        #endregion
        public PEBinaryTrustInformation(string fileName)
        {
            // Null is rejected here; an empty string instead ends in the "InvalidPath" branch.
            if (fileName == null)
                throw new System.ArgumentNullException("fileName");

            SetDefaults();

            QueryTrustInfo(fileName);
        }

        private void QueryTrustInfo(string fileName)
        {
            // The raw input is stored first, so it remains when FileInfo rejects the path.
            FileName = fileName;

            try
            {
                FileInfo fi = new FileInfo(fileName);
                FileName = fi.Name;
                DirectoryName = fi.DirectoryName;
                // The "u" pattern writes the UTC time in sortable form ending in Z.
                FileModificationTime = fi.LastWriteTimeUtc.ToString("u");

                if (fi.Exists)
                {
                    QueryVersionInfo(fileName);
                    ComputeSHA256Hash(fileName);
                    QueryAuthenticodeTrust(fileName);
                }
                else
                {
                    // Assigned rather than appended; Errors is still empty at this point.
                    Errors = "DoesNotExist";
                }
            }
            catch (ArgumentException)
            {
                // FileInfo throws ArgumentException for an empty path or invalid characters; none
                // of the later queries run.
                Errors = "InvalidPath";
            }
            catch (Exception ex)
            {
                AddError(ex, "QueryTrustInfo");
            }
        }

        /// <summary>
        /// Runs before any query, so every string starts non-null. AddError relies on this for
        /// Errors.Length, and the accessors for X509Subject.Contains.
        /// </summary>
        private void SetDefaults()
        {
            FileName = "";
            DirectoryName = "";
            FileModificationTime = "";
            CompanyName = "";
            FileVersion = "";
            ProductName = "";
            ProductVersion = "";
            FileVersion = "";
            X509HasCertificate = false;
            AuthenticodeVerifyTrustResult = false;
            X509HasCertificate = false;
            X509EffectiveDateString = "";
            X509ExpirationDateString = "";
            X509Issuer = "";
            X509Subject = "";
            SHA256Hash = "";
            Errors = "";
        }

        private void QueryVersionInfo(string fileName)
        {
            try
            {
                FileVersionInfo verinfo = FileVersionInfo.GetVersionInfo(fileName);
                CompanyName = ConvertNullToEmptyString(verinfo.CompanyName);
                FileVersion = ConvertNullToEmptyString(verinfo.FileVersion);
                ProductName = ConvertNullToEmptyString(verinfo.ProductName);
                ProductVersion = ConvertNullToEmptyString(verinfo.ProductVersion);
            }
            catch (Exception ex)
            {
                AddError(ex, "QueryVersionInfo");
            }
        }

        private void AddError(Exception e, string queryName)
        {
            // Errors are separated by a newline, giving for example "QueryVersionInfo: msg" then
            // "ComputeSHA256Hash: msg" on the next line.
            if (Errors.Length > 0)
            {
                Errors += Environment.NewLine;
            }

            Errors += String.Format("{0}: {1}", queryName, e.Message);
        }

        private void ComputeSHA256Hash(string fileName)
        {
            try
            {
                // Us the same method as Windows when displaying the SHA-256 in the File Properties dialog
                using (FileStream filestream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    var sha = new SHA256Managed();
                    byte[] checksum = sha.ComputeHash(filestream);

                    StringBuilder sb = new StringBuilder();
                    foreach (byte b in checksum)
                    {
                        // Two lower-case hex digits per byte, so byte 0x0A becomes "0a" and the
                        // 32-byte hash becomes 64 characters.
                        sb.AppendFormat("{0:x2}", b);
                    }
                    SHA256Hash = sb.ToString();
                    filestream.Close();
                }
            }
            catch (Exception ex)
            {
                AddError(ex, "ComputeSHA256Hash");
            }
        }

        private void QueryAuthenticodeTrust(string fileName)
        {
            try
            {
                Interop.WinVerifyTrustResult returnValue = AuthenticodeInterop.WinVerifyTrust(fileName);
                // Only Success counts as trusted; every other result leaves the flag false.
                AuthenticodeVerifyTrustResult = (returnValue == Interop.WinVerifyTrustResult.Success);

                // Query the certificate store
                if (returnValue != Interop.WinVerifyTrustResult.FileNotSigned)
                {
                    QueryX509CertInfo(fileName);
                }
            }
            catch (Exception ex)
            {
                AddError(ex, "QueryAuthenticodeTrust");
            }
        }

        private void QueryX509CertInfo(string fileName)
        {
            try
            {
                X509Certificate certificate = X509Certificate.CreateFromSignedFile(fileName);
                // Wraps the handle in X509Certificate2 to reach Issuer and Subject.
                X509Certificate2 x509Certificate = new X509Certificate2(certificate.Handle);

                X509Issuer = x509Certificate.Issuer;
                X509Subject = x509Certificate.Subject;
                X509EffectiveDateString = x509Certificate.GetEffectiveDateString();
                X509ExpirationDateString = x509Certificate.GetExpirationDateString();

                // Set last, so it is true only when all four certificate fields were read.
                X509HasCertificate = true;
            }
            catch (Exception ex)
            {
                AddError(ex, "QueryX509CertInfo");
            }
        }

        private static String ConvertNullToEmptyString(string value)
        {
            if (value == null)
                return string.Empty;
            return value;
        }
    }
}
