/*
 * Runs as a single-instance launcher that starts a helper executable from an Internal folder
 * beside it, passing it the game executable's path, and restarts the helper each time it exits. A
 * named mutex decides which manager proceeds, and game or helper processes found by name are ended
 * before any helper starts. If the game executable is missing, it creates the expected folder,
 * tells the user and opens a download page instead. The restart loop has no exit, so the mutex
 * stays held for as long as this process runs.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.IO;

namespace DOOMpad
{
    class Program
    {
        [System.Runtime.InteropServices.DllImport("user32.dll", SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int MessageBox(IntPtr hWnd, string text, string caption, uint type);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool AllowSetForegroundWindow(int dwProcessId);

        static void Main(string[] args)
        {
            // A second manager leaves the running one, its helper and its game alone.
            var mutex = new Mutex(true, "DOOMpad Manager mutex", out bool createdNew);
            if (!createdNew)
            {
                return;
            }

            // Process names are compared exactly, without the .exe extension, so leftovers from an
            // earlier session are cleared before a new helper starts.
            foreach (Process p in Process.GetProcesses())
            {
                if (p.ProcessName == "chocolate-doom" || p.ProcessName == "testNotepad")
                {
                    try
                    {
                        p.Kill();
                    }
                    // Already gone, or not ours to end.
                    catch (InvalidOperationException)
                    {
                    }
                    catch (System.ComponentModel.Win32Exception)
                    {
                    }
                }
            }

            Process DOOMpadDaemonProcess = null;

            // The mutex was created already owned, so disposing it at the end of this block is
            // what frees it for a later manager.
            using (mutex)
            {
                var exeDir = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                var DOOMpadDaemonPath = System.IO.Path.Combine(exeDir, "Internal", "testNotepad.exe");
                var DOOMpadChocolatePath = System.IO.Path.Combine(exeDir, "Put ChocolateDoom Here");
                // The game folder is created on first run, giving the user a place to extract the
                // game into.
                if (!System.IO.Directory.Exists(DOOMpadChocolatePath))
                {
                    System.IO.Directory.CreateDirectory(DOOMpadChocolatePath);
                }
                var chocolatePath = System.IO.Path.Combine(DOOMpadChocolatePath, "chocolate-doom.exe");
                if (!System.IO.File.Exists(chocolatePath))
                {
                    //chocolate doom doesn't exist, open the chocolate doom website then exit this tool
                    MessageBox(IntPtr.Zero, "ChocolateDOOM missing!\n\nPress OK to download it, extract everything to the \"Put ChocolateDoom Here\" folder, then try launching DOOMpad again!", "DOOMpad", 0);
                    System.Diagnostics.Process.Start("https://www.chocolate-doom.org/wiki/index.php/Downloads");
                    // Quits without starting the helper, and the using block still disposes the
                    // mutex.
                    return;
                }

                // Spaces in the game path become '*', so the argument reaches the helper with no
                // spaces, e.g. "Put ChocolateDoom Here" becomes "Put*ChocolateDoom*Here".
                DOOMpadDaemonProcess = System.Diagnostics.Process.Start(DOOMpadDaemonPath, chocolatePath.Replace(' ', '*'));
                // Lets the helper bring its own windows to the front, which Windows otherwise
                // limits to the foreground process.
                AllowSetForegroundWindow(DOOMpadDaemonProcess.Id);

                MessageBox(IntPtr.Zero, "DOOMpad (while it's running) is now part of Notepad!\n\n Open Notepad, then paste in the full path to your WAD file.\n\nHave fun!", "", 0);

                //wait for any exit
                while (true)
                {
                    // Blocks until the helper ends, then pauses half a second before sweeping, so
                    // a game it left behind is killed before the next helper starts.
                    DOOMpadDaemonProcess.WaitForExit();
                    DOOMpadDaemonProcess.Dispose();
                    System.Threading.Thread.Sleep(500);
                    foreach (Process p in Process.GetProcesses())
                    {
                        if (p.ProcessName == "chocolate-doom" || p.ProcessName == "testNotepad")
                        {
                            try
                            {
                                p.Kill();
                            }
                            // Already gone, or not ours to end.
                            catch (InvalidOperationException)
                            {
                            }
                            catch (System.ComponentModel.Win32Exception)
                            {
                            }
                        }
                        // Each enumerated process handle is released after the check, whether or
                        // not it matched.
                        p.Dispose();
                    }
                    // Relaunches with the same argument and goes back to waiting.
                    DOOMpadDaemonProcess = System.Diagnostics.Process.Start(DOOMpadDaemonPath, chocolatePath.Replace(' ', '*'));
                    AllowSetForegroundWindow(DOOMpadDaemonProcess.Id);
                }
            } // releases the mutex
        }
    }
}
