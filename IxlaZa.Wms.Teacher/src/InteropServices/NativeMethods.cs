using System;
using System.Runtime.InteropServices;

namespace IxlaZa.InteropServices
{
    /// <summary>
    /// Win32 constants and imports the console uses to find the teacher program's window.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// First message number free for a program's own window messages.
        /// </summary>
        public const uint WM_USER = 0x0400;

        [DllImport("user32.dll")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
    }
}
