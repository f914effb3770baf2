namespace ZalviVia {
    using System;
    using System.IO;
    using System.Diagnostics;
    using System.Windows.Forms;

    internal static class Unlock {
        private static void Main(string[] args) {
            AppDomain currentDomain = AppDomain.CurrentDomain;
            currentDomain.UnhandledException += new UnhandledExceptionEventHandler(TopLevelErrorHandler);

            string pidStr = null;

            try {
                // The path has no drive letter, so it resolves against the current drive.
                if(File.Exists(@"\Program Files\Alvonix\lock.pid")) {
                    TextReader pidFile = new StreamReader(@"\Program Files\Alvonix\lock.pid");
                    pidStr = pidFile.ReadLine();
                    pidFile.Close();
                }
            } catch {
                return;
            }

            try {
                // If the ID file was missing, pidStr is still null and int.Parse throws, as it
                // does for non-numeric text; the empty catch turns these into a silent exit.
                // An ID with no running process is a stale lock: its ID file is deleted too.
                try {
                    Process lockProc = Process.GetProcessById(int.Parse(pidStr));
                    if(!lockProc.HasExited) {
                        lockProc.Kill();
                    }
                } catch(ArgumentException) when (pidStr != null) {
                }
                if(File.Exists(@"\Program Files\Alvonix\lock.pid")) {
                    File.Delete(@"\Program Files\Alvonix\lock.pid");
                }
            } catch {
            }
        }

        static void TopLevelErrorHandler(object sender, UnhandledExceptionEventArgs args) {
            MessageBox.Show("An unhandled exception occurred!\n");
        }
    }
}
