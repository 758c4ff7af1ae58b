using System.Security.Cryptography;

namespace QualeRo.Services
{
    /// <summary>
    /// Reads the machine's sign-in file (signin.garsaviaid or FlexLM.garsaviaid_flexlm). Its key
    /// and format are not part of this program, and a sign-in file is a sign-in without the
    /// identity service, so no file is accepted: Decrypt refuses every file, and the caller stays
    /// not signed in by file.
    /// </summary>
    internal static class FileSessionIdEncryption
    {
        /// <exception cref="CryptographicException">Always: the file cannot be verified</exception>
        internal static byte[] Decrypt(byte[] data)
        {
            throw new CryptographicException("The sign-in file cannot be verified.");
        }
    }
}
