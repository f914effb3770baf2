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
                // does for non-numeric text or an ID with no running process; the empty catch
                // turns all of these into a silent exit.
                Process lockProc = Process.GetProcessById(int.Parse(pidStr));
                if(!lockProc.HasExited) {
                    lockProc.Kill();
                    // The ID file is deleted only when the process was still running; an
                    // already-exited lock leaves it in place.
                    if(File.Exists(@"\Program Files\Alvonix\lock.pid")) {
                        File.Delete(@"\Program Files\Alvonix\lock.pid");
                    }
                }
            } catch {
            }
        }

        static void TopLevelErrorHandler(object sender, UnhandledExceptionEventArgs args) {
            MessageBox.Show("An unhandled exception occurred!\n");
        }
    }
}
