using System;

using Evrania.Services.Windows.Core.Modules.Sync;

namespace Evrania.Services.Windows.Sync
{
    /// <summary>
    /// It's a simple application aimed at performing manual synchronizations in cases when
    /// the main Windows Service isn't operational.
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            Console.WriteLine("Evrania Synchronization Utility v1.0");
            
            // The using block disposes the host even when Start throws, before the completion
            // message prints.
            using (var host = new SyncServiceHost())
            {
                try
                {
                    host.Start();
                }
                catch (Exception ex)
                {
                    // Failures are printed rather than rethrown so the pause below still runs.
                    Console.WriteLine("fatal error on startup, exception: {0}", ex);
                }
            }

            Console.WriteLine("Synchronization completed. Press <enter> key to shutdown ...");
            // Console.Read returns after the first character once input is submitted, so the
            // window stays open until the user presses enter and the report can be read.
            Console.Read();
        }
    }
}
