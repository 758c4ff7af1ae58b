/*
 * Declares P/Invoke entry points for the registry, WinINet and WinVerifyTrust, plus the handles,
 * access flags and enums passed to or returned from them. AuthenticodeInterop relies on
 * WinVerifyTrust, AllocMethod and WinVerifyTrustResult.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace QualeRo.Utils
{
    internal static class Interop
    {
        #region Constructor

        /// <summary>
        /// Predefined root key handles, typed as UIntPtr to match the hKey parameter of
        /// RegOpenKeyEx.
        /// </summary>
        public static UIntPtr HKEY_CURRENT_USER = new UIntPtr(0x80000001u);
        public static UIntPtr HKEY_LOCAL_MACHINE = new UIntPtr(0x80000002u);

        /// <summary>
        /// Access-mask bits are combined with OR; the WOW64 flags select the 64-bit or the 32-bit
        /// registry view.
        /// </summary>
        public static Int32 KEY_QUERY_VALUE = 1;
        public static Int32 KEY_SET_VALUE = 2;
        public static Int32 KEY_CREATE_SUB_KEY = 4;
        public static Int32 KEY_ENUMERATE_SUB_KEYS = 8;
        public static Int32 KEY_WOW64_64KEY = 0x0100;
        public static Int32 KEY_WOW64_32KEY = 0x0200;

        public const int INTERNET_OPTION_END_BROWSER_SESSION = 42;
        #endregion

        #region Methods

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int RegOpenKeyEx(UIntPtr hKey, string subKey, uint options, int sam, out UIntPtr phkResult);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern int RegCloseKey(UIntPtr hKey);

        /// <summary>
        /// lpcbData is in/out: it holds the buffer size in bytes on entry and the size written on
        /// return. Like the other registry calls, it returns a Win32 error code, with zero meaning
        /// success.
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int RegQueryValueEx(UIntPtr hKey, String lpValueName, Int32 lpReserved, out UInt32 lpType, StringBuilder lpData, ref Int32 lpcbData);

        [DllImport("wininet.dll", SetLastError = true)]
        public static extern bool InternetSetOption(IntPtr hInternet, int dwOption, IntPtr lpBuffer, int lpdwBufferLength);
        #endregion

        /// <summary>
        /// Returns zero when the subject is trusted; other values appear in WinVerifyTrustResult.
        /// </summary>
        [DllImport("Wintrust.dll", CharSet = CharSet.Unicode)]
        internal static extern UInt32 WinVerifyTrust(IntPtr hWnd, IntPtr pgActionID, IntPtr pWinTrustData);

        internal enum UIContext : int
        {
            Execute = 0,
            Install = 1
        }

        /// <summary>
        /// Tells UnmanagedPointer whether to free with FreeHGlobal or FreeCoTaskMem.
        /// </summary>
        internal enum AllocMethod
        {
            HGlobal,
            CoTaskMem
        };

        /// <summary>
        /// UnionChoice and UiChoice count up from 1 and the other enums from 0, mirroring the
        /// numbering of the native WINTRUST_DATA fields.
        /// </summary>
        internal enum UnionChoice
        {
            File = 1,
            Catalog,
            Blob,
            Signer,
            Cert
        };

        internal enum UiChoice
        {
            All = 1,
            NoUI,
            NoBad,
            NoGood
        };

        internal enum RevocationCheckFlags
        {
            None = 0,
            WholeChain
        };

        internal enum StateAction
        {
            Ignore = 0,
            Verify,
            Close,
            AutoCache,
            AutoCacheFlush
        };

        internal enum TrustProviderFlags
        {
            UseIE4Trust = 0x00000001,
            NoIE4Chain = 0x00000002,
            NoPolicyUsage = 0x00000004,
            RevocationCheckNone = 0x00000010,
            RevocationCheckEndCert = 0x00000020,
            RevocationCheckChain = 0x00000040,
            RecovationCheckChainExcludeRoot = 0x00000080,
            Safer = 0x00000100,
            HashOnly = 0x00000200,
            UseDefaultOSVerCheck = 0x00000400,
            LifetimeSigning = 0x00000800
        };

        /// <summary>
        /// Any returned code not listed here casts to an unnamed enum value.
        /// </summary>
        internal enum WinVerifyTrustResult : uint
        {
            Success = 0,
            ProviderUnknown = 0x800B0001,
            ActionUnknown = 0x800B0002,
            SubjectFormUnknown = 0x800B0003,
            SubjectNotTrusted = 0x800B0004,
            FileNotSigned = 0x800B0100,
            SubjectExplicitlyDistrusted = 0x800B0111,
            SignatureOrFileCorrupt = 0x80096010,
            SubjectCertExpired = 0x800B0101,
            SubjectCertificateRevoked = 0x800B010C,
            UntrustedRoot = 0x800B0109
        }
    }
}
