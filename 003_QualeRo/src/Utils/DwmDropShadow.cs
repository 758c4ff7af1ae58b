/*
 * Gives a borderless window the system drop shadow: once the window has its handle, the desktop
 * window manager extends a one-pixel frame into it. Without composition nothing changes.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace QualeRo.Utils
{
    internal static class DwmDropShadow
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct Margins
        {
            public int Left, Right, Top, Bottom;
        }

        [DllImport("dwmapi.dll", PreserveSig = true)]
        private static extern int DwmExtendFrameIntoClientArea(IntPtr hwnd, ref Margins margins);

        [DllImport("dwmapi.dll")]
        private static extern int DwmIsCompositionEnabled(out bool enabled);

        /// <summary>
        /// May be called before the window is shown; the shadow is applied when its handle exists.
        /// </summary>
        internal static void DropShadowToWindow(Window window)
        {
            window.SourceInitialized += (sender, e) =>
            {
                try
                {
                    if (DwmIsCompositionEnabled(out bool enabled) != 0 || !enabled)
                        return;

                    var margins = new Margins { Left = 1, Right = 1, Top = 1, Bottom = 1 };
                    DwmExtendFrameIntoClientArea(new WindowInteropHelper(window).Handle, ref margins);
                }
                catch (DllNotFoundException)
                {
                }
            };
        }
    }
}
