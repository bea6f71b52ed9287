using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;

namespace DOOMpad
{
    class Program
    {
        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        private static extern IntPtr FindWindow(string className, string windowName);

        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        private static extern IntPtr FindWindowEx(IntPtr parent, IntPtr childAfter, string className, string windowName);

        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        private static extern int SendMessage(IntPtr hWnd, uint msg, int wParam, StringBuilder lParam);

        static void Main(string[] args)
        {
            // The manager turned each space of the game's path into '*'.
            var gamePath = args[0].Replace('*', ' ');
            // Once Notepad holds the path of an existing WAD file, the game starts on it.
            while (true)
            {
                Thread.Sleep(500);
                var notepad = FindWindow("Notepad", null);
                if (notepad == IntPtr.Zero)
                {
                    continue;
                }
                var text = new StringBuilder(1024);
                SendMessage(FindWindowEx(notepad, IntPtr.Zero, "Edit", null), 0x000D, text.Capacity, text);
                var wadPath = text.ToString().Trim();
                if (File.Exists(wadPath))
                {
                    Process.Start(gamePath, "-iwad \"" + wadPath + "\"");
                    break;
                }
            }
            // Stays while that Notepad is open; once it is closed, the manager closes the game and
            // starts a fresh helper.
            while (FindWindow("Notepad", null) != IntPtr.Zero)
            {
                Thread.Sleep(500);
            }
        }
    }
}
