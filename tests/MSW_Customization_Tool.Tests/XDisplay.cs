using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace MSW_Customization_Tool.Tests
{
    /// <summary>
    /// Mono's WinForms needs an X display even for controls that are never shown. Without a
    /// DISPLAY this starts an Xvfb, and a watcher that stops it once this test process has exited.
    /// </summary>
    public sealed class XDisplay
    {
        [DllImport("libc")]
        private static extern int setenv(string name, string value, int overwrite);

        public XDisplay()
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
            {
                // Starts from a number of this process's own, so test runs side by side take different displays.
                int first = 100 + Process.GetCurrentProcess().Id % 800;
                for (int display = first; display < first + 100; display++)
                {
                    if (File.Exists("/tmp/.X" + display + "-lock"))
                    {
                        continue;
                    }
                    var script = "exec </dev/null >/dev/null 2>&1; Xvfb :" + display + " -nolisten tcp & x=$!; " +
                                 "while kill -0 " + Process.GetCurrentProcess().Id + " && kill -0 $x; do sleep 0.5; done; kill $x";
                    Process.Start(new ProcessStartInfo("sh", "-c '" + script + "'") { UseShellExecute = false });
                    for (int i = 0; i < 100 && !File.Exists("/tmp/.X11-unix/X" + display); i++)
                    {
                        Thread.Sleep(50);
                    }
                    if (File.Exists("/tmp/.X11-unix/X" + display))
                    {
                        Thread.Sleep(200);
                        // Mono's X11 driver reads the C library's environment.
                        setenv("DISPLAY", ":" + display, 1);
                        break;
                    }
                }
            }
            new Control().Dispose();
        }
    }
}
