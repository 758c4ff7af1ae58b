/*
 * Checks a file's Authenticode signature by calling WinVerifyTrust with the generic verify action.
 * The action GUID and a WINTRUST_DATA block built around WINTRUST_FILE_INFO are marshalled into
 * HGlobal buffers owned by UnmanagedPointer wrappers, which free them with the matching allocator
 * on Dispose or in the finaliser. The raw uint result is cast to Interop.WinVerifyTrustResult, so
 * codes not named in that enum come back as unnamed values.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace QualeRo.Utils
{
    internal sealed class AuthenticodeInterop
    {
        #region Constructors

        private AuthenticodeInterop() { }

        #endregion

        #region WinVerifyTrust

        /// <summary>
        /// Throws ArgumentNullException or FileNotFoundException before any native call. A result
        /// of Success means the signature verified.
        /// </summary>
        internal static Interop.WinVerifyTrustResult WinVerifyTrust(string fileName)
        {
            if (fileName == null)
                throw new ArgumentNullException("fileName");

            if (!File.Exists(fileName))
                throw new FileNotFoundException(String.Format(_n("{0} does not exist"), fileName), fileName);

            // WINTRUST_ACTION_GENERIC_VERIFY_V2          = {0xaac56b, 0xcd44, 0x11d0, { 0x8c, 0xc2, 0x0, 0xc0, 0x4f, 0xc2, 0x95, 0xee }}
            Guid action = new Guid("{00AAC56B-CD44-11d0-8CC2-00C04FC295EE}");

            using (WINTRUST_FILE_INFO fileInfo = new WINTRUST_FILE_INFO(fileName, Guid.Empty))
            using (WINTRUST_DATA data = new WINTRUST_DATA(fileInfo))
            {
                uint result;

                // Each buffer is sized to its managed struct. The using blocks free the buffers
                // only after DestroyStructure has released what the marshaller allocated inside
                // them.
                using (UnmanagedPointer structure = new UnmanagedPointer(Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Guid))), Interop.AllocMethod.HGlobal))
                using (UnmanagedPointer dataPointer = new UnmanagedPointer(Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WINTRUST_DATA))), Interop.AllocMethod.HGlobal))
                {
                    IntPtr structurePtr = structure;
                    IntPtr dataPtr = dataPointer;

                    Marshal.StructureToPtr(action, structurePtr, true);
                    Marshal.StructureToPtr(data, dataPtr, true);

                    // IntPtr.Zero is passed as the window handle.
                    result = Interop.WinVerifyTrust(IntPtr.Zero, structurePtr, dataPtr);

                    // Frees the unmanaged copies of reference fields, such as marshalled strings,
                    // that StructureToPtr created. This must happen before the outer buffers are
                    // freed.
                    Marshal.DestroyStructure(dataPtr, typeof(WINTRUST_DATA));
                    Marshal.DestroyStructure(structurePtr, typeof(Guid));
                }

                return (Interop.WinVerifyTrustResult)result;
            }
        }

        #endregion

        private static string _n(string text) => text; // null function to provide auto extraction of texts

    }

    #region UnmanagedPointer

    /// <summary>
    /// Owns one unmanaged block and records how it was allocated, so that disposal calls the
    /// matching free function. The pointer is zeroed after freeing, which makes a second Dispose or
    /// the finaliser a no-op. After disposal, the implicit conversion yields IntPtr.Zero.
    /// </summary>
    internal sealed class UnmanagedPointer : IDisposable
    {
        #region Member Variables

        private IntPtr m_ptr;
        private Interop.AllocMethod m_meth;

        #endregion

        #region Constructors

        internal UnmanagedPointer(IntPtr ptr, Interop.AllocMethod method)
        {
            m_meth = method;
            m_ptr = ptr;
        }

        ~UnmanagedPointer()
        {
            Dispose(false);
        }
        #endregion

        #region IDisposable Members

        private void Dispose(bool disposing)
        {
            if (m_ptr != IntPtr.Zero)
            {
                if (m_meth == Interop.AllocMethod.HGlobal)
                {
                    Marshal.FreeHGlobal(m_ptr);
                }
                else if (m_meth == Interop.AllocMethod.CoTaskMem)
                {
                    Marshal.FreeCoTaskMem(m_ptr);
                }

                m_ptr = IntPtr.Zero;
            }
            if (disposing)
                GC.SuppressFinalize(this);
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

        #region implicit operator
        public static implicit operator IntPtr(UnmanagedPointer ptr)
        {
            return ptr.m_ptr;
        }
        #endregion
    }
    #endregion

    #region WINTRUST_FILE_INFO

    /// <summary>
    /// Sequential Unicode layout mirrors the native file-info struct, and cbStruct carries its
    /// marshalled size. WinVerifyTrust passes Guid.Empty, so pgKnownSubject stays zero, and hFile
    /// stays zero so the file is identified by its path.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct WINTRUST_FILE_INFO : IDisposable
    {
        public UInt32 cbStruct;

        [MarshalAs(UnmanagedType.LPTStr)]
        public string pcwszFilePath;

        public IntPtr hFile;

        public IntPtr pgKnownSubject;

        public WINTRUST_FILE_INFO(string fileName, Guid subject)
        {
            cbStruct = (uint)Marshal.SizeOf(typeof(WINTRUST_FILE_INFO));
            pcwszFilePath = fileName;

            if (subject != Guid.Empty)
            {
                pgKnownSubject = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Guid)));
                Marshal.StructureToPtr(subject, pgKnownSubject, true);
            }
            else
            {
                pgKnownSubject = IntPtr.Zero;
            }
            hFile = IntPtr.Zero;
        }
        public void Dispose()
        {
            Dispose(true);
        }
        /// <summary>
        /// Frees the subject GUID only when one was allocated; the field is not reset afterwards.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (pgKnownSubject != IntPtr.Zero)
            {
                Marshal.DestroyStructure(pgKnownSubject, typeof(Guid));
                Marshal.FreeHGlobal(pgKnownSubject);
            }
        }
    }
    #endregion
}
