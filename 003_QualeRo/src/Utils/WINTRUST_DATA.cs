using System;
using System.Runtime.InteropServices;

namespace QualeRo.Utils
{
    /// <summary>
    /// Sequential layout mirrors the native WINTRUST_DATA block that WinVerifyTrust reads. The file
    /// information is copied into an HGlobal buffer that pInfoStruct points to and that Dispose
    /// frees. Every field is a number or a pointer, so the marshaller allocates nothing inside the
    /// block itself. The check runs without UI, without revocation checks and with no state kept.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct WINTRUST_DATA : IDisposable
    {
        public UInt32 cbStruct;
        public IntPtr pPolicyCallbackData;
        public IntPtr pSIPClientData;
        public Interop.UiChoice dwUIChoice;
        public Interop.RevocationCheckFlags fdwRevocationChecks;
        public Interop.UnionChoice dwUnionChoice;
        public IntPtr pInfoStruct;
        public Interop.StateAction dwStateAction;
        public IntPtr hWVTStateData;
        public IntPtr pwszURLReference;
        public Interop.TrustProviderFlags dwProvFlags;
        public Interop.UIContext dwUIContext;

        public WINTRUST_DATA(WINTRUST_FILE_INFO fileInfo)
        {
            cbStruct = (uint)Marshal.SizeOf(typeof(WINTRUST_DATA));
            pPolicyCallbackData = IntPtr.Zero;
            pSIPClientData = IntPtr.Zero;
            dwUIChoice = Interop.UiChoice.NoUI;
            fdwRevocationChecks = Interop.RevocationCheckFlags.None;
            dwUnionChoice = Interop.UnionChoice.File;
            pInfoStruct = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WINTRUST_FILE_INFO)));
            Marshal.StructureToPtr(fileInfo, pInfoStruct, false);
            dwStateAction = Interop.StateAction.Ignore;
            hWVTStateData = IntPtr.Zero;
            pwszURLReference = IntPtr.Zero;
            dwProvFlags = Interop.TrustProviderFlags.Safer;
            dwUIContext = Interop.UIContext.Execute;
        }

        /// <summary>
        /// Frees the copied file information, including the path string the marshaller allocated
        /// for it.
        /// </summary>
        public void Dispose()
        {
            if (pInfoStruct != IntPtr.Zero)
            {
                Marshal.DestroyStructure(pInfoStruct, typeof(WINTRUST_FILE_INFO));
                Marshal.FreeHGlobal(pInfoStruct);
                pInfoStruct = IntPtr.Zero;
            }
        }
    }
}
