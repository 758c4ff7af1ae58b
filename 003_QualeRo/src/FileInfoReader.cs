/*
 * Checks a file by passing an action GUID and a content-info structure built from the file to
 * NativeInterop.VerifyTrust, and returns the native result as a ResultCode. Both structures are
 * copied into unmanaged buffers for the call, and their marshaled fields are released before the
 * buffers go out of scope.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

internal sealed class FileInfoReader
{
    internal static NativeInterop.ResultCode ReadVersionInfo(string path)
    {
        if (path == null)
            throw new ArgumentNullException(StringTable.Get(-270943613));
        // A missing file is rejected here, before any unmanaged memory is allocated.
        if (!File.Exists(path))
            throw new FileNotFoundException(StringTable.Get(-270941002), path);

        Guid actionId = new Guid(StringTable.Get(-270941047));
        using (FileReader reader = new FileReader(path, Guid.Empty))
        using (ContentInfo info = new ContentInfo(reader))
        {
            uint result;
            using (NativeBuffer guidBuffer = new NativeBuffer(Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Guid))), NativeInterop.AllocFlags.None))
            using (NativeBuffer infoBuffer = new NativeBuffer(Marshal.AllocHGlobal(Marshal.SizeOf(typeof(ContentInfo))), NativeInterop.AllocFlags.None))
            {
                IntPtr guidPtr = (IntPtr)guidBuffer;
                IntPtr infoPtr = (IntPtr)infoBuffer;
                Marshal.StructureToPtr(actionId, guidPtr, true);
                Marshal.StructureToPtr(info, infoPtr, false);
                // A zero window handle is passed, so the native call gets no owner window.
                result = NativeInterop.VerifyTrust(IntPtr.Zero, guidPtr, infoPtr);
                // Releases any unmanaged data that StructureToPtr created for the marshaled
                // fields, while the using blocks still hold the buffers.
                Marshal.DestroyStructure(infoPtr, typeof(ContentInfo));
                Marshal.DestroyStructure(guidPtr, typeof(Guid));
            }
            return (NativeInterop.ResultCode)result;
        }
    }
}
