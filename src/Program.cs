/*
 * Starts NowPlaying.exe from the launcher's own folder with elevation, but only when no process
 * named NowPlaying is already running. Main gets that folder, checks the running processes through
 * GetProcessByName and records each step in the Windows Application event log through LogEvent.
 * Any exception is swallowed, including one from logging or from a declined elevation prompt, so
 * the launcher always exits silently.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Reflection;

namespace NowPlayingLauncher
{
    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            try
            {
                var dir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                var app = Path.Combine(dir, "NowPlaying.exe");

                // ProcessName has no ".exe" extension, so the bare name is passed; a match means
                // nothing is launched.
                var p = GetProcessByName("NowPlaying");
                if (p == null)
                {
                    LogEvent("NowPlaying is not running.");
                    var psInfo = new ProcessStartInfo(app, "");
                    psInfo.UseShellExecute = true;
                    // The "runas" verb asks for elevation and takes effect only with
                    // UseShellExecute set to true, which in turn requires every redirect flag to
                    // stay false.
                    psInfo.Verb = "runas";
                    psInfo.RedirectStandardInput = false;
                    psInfo.RedirectStandardOutput = false;
                    psInfo.RedirectStandardError = false;
                    psInfo.WorkingDirectory = dir;
                    psInfo.CreateNoWindow = true;
                    LogEvent("Execute NowPlaying.");
                    var result = Process.Start(psInfo);
                    if (result != null) LogEvent("Successfully Execute NowPlaying.");
                }
            }
            catch (Exception)
            {
            }
        }

        public static Process GetProcessByName(String processName)
        {
            var processes = Process.GetProcesses();
            foreach (var item in processes)
            {
                // The comparison is exact and case-sensitive, and the first matching process is
                // returned.
                if (item.ProcessName.Equals(processName))
                {
                    return item;
                }
            }
            return null;
        }

        public static void LogEvent(string message)
        {
            using (var eventLog = new EventLog("Application"))
            {
                eventLog.Source = "MasterCTRLService";
                eventLog.WriteEntry(message, EventLogEntryType.Information);
            }
        }
    }
}
