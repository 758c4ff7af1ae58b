/*
 * Gives a borderless window the desktop compositor's drop shadow: non-client rendering is switched
 * on and the frame is extended one pixel into the client area. Windows without the compositor (or
 * any other failure) just go without a shadow.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using log4net;

namespace QualeRo.Utils
{
    internal static class DwmDropShadow
    {
        private static ILog log = LogManager.GetLogger(typeof(DwmDropShadow));

        private const int DWMWA_NCRENDERING_POLICY = 2;
        private const int DWMNCRP_ENABLED = 2;

        [StructLayout(LayoutKind.Sequential)]
        private struct Margins
        {
            public int Left;
            public int Right;
            public int Top;
            public int Bottom;
        }

        [DllImport("dwmapi.dll", PreserveSig = true)]
        private static extern int DwmSetWindowAttribute(IntPtr hwnd, int attr, ref int attrValue, int attrSize);

        [DllImport("dwmapi.dll")]
        private static extern int DwmExtendFrameIntoClientArea(IntPtr hWnd, ref Margins pMarInset);

        /// <summary>
        /// Windows call this from their constructor, before they have a handle, so the shadow is
        /// applied once the handle exists.
        /// </summary>
        internal static void DropShadowToWindow(Window window)
        {
            var handle = new WindowInteropHelper(window).Handle;
            if (handle == IntPtr.Zero)
            {
                window.SourceInitialized += OnSourceInitialized;
            }
            else
            {
                DropShadow(handle);
            }
        }

        private static void OnSourceInitialized(object sender, EventArgs e)
        {
            var window = (Window)sender;
            window.SourceInitialized -= OnSourceInitialized;
            DropShadow(new WindowInteropHelper(window).Handle);
        }

        private static bool DropShadow(IntPtr handle)
        {
            try
            {
                int value = DWMNCRP_ENABLED;
                if (DwmSetWindowAttribute(handle, DWMWA_NCRENDERING_POLICY, ref value, sizeof(int)) != 0)
                {
                    return false;
                }
                var margins = new Margins { Left = 1, Right = 1, Top = 1, Bottom = 1 };
                return DwmExtendFrameIntoClientArea(handle, ref margins) == 0;
            }
            catch (Exception e)
            {
                log.Warn($"No drop shadow: {e.Message}");
                return false;
            }
        }
    }
}
