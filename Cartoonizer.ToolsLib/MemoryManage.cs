using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Cartoonizer.ToolsLib
{
    public static class MemoryManage
    {
        [DllImport("kernel32.dll")]
        private static extern bool SetProcessWorkingSetSize(IntPtr process, IntPtr minimumWorkingSetSize, IntPtr maximumWorkingSetSize);

        /// <summary>
        /// Collects garbage and, on Windows, trims the process's working set; elsewhere (Mono)
        /// only the collection runs.
        /// </summary>
        public static void minimizeMemory()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();

            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                using (Process process = Process.GetCurrentProcess())
                    SetProcessWorkingSetSize(process.Handle, (IntPtr)(-1), (IntPtr)(-1));
            }
        }
    }
}
