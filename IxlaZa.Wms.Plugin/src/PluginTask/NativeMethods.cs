/*
 * Holds the user32 ShowWindow import and the two show-state values that the dashboard tasks pass
 * to it.
 */
using System;
using System.Runtime.InteropServices;

namespace IxlaZa.Wms.Plugin.PluginTask
{
    class NativeMethods
    {
        public const int SW_SHOWNORMAL = 1;
        public const int SW_SHOWMINIMIZED = 2;
        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
    }
}
