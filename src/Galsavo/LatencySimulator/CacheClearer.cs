namespace Galsavo.LatencySimulator
{
    using System.Diagnostics;

    /// <summary>
    /// Deletes the browser's temporary internet files, as Internet Options does.
    /// </summary>
    internal static class CacheClearer
    {
        /// <summary>
        /// Blocks until RunDll32 has finished; an exception reaches the caller when it can't run.
        /// </summary>
        public static void Clear()
        {
            using (Process process = Process.Start("RunDll32.exe", "InetCpl.cpl,ClearMyTracksByProcess 8"))
            {
                process.WaitForExit();
            }
        }
    }
}
