using System;
using Evrania.Services.Outlook.AddIn;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Interop.Outlook.InMemory;

namespace AddinHost
{
    /// <summary>
    /// Loads the add-in into the in-memory mail client as the mail client would: creates the add-in module,
    /// connects it to the application and profile (AddinInitialize), activates the main window (the first
    /// ExplorerActivate, which starts the add-in's UI and its service agent) and reports the start-up complete
    /// (AddinStartupComplete). Each step's outcome is printed; a step that fails stops the host.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            var profileName = args.Length > 0 ? args[0] : "Outlook";

            var application = new OutlookApplication();
            ((OutlookNameSpace)application.Session).AddAccount("Demo User", "demo@evrania.example", OlAccountType.olExchange);
            var explorer = application.OpenExplorer();

            return Step("create AddinModule", () => Module = new AddinModule())
                && Step($"AddinInitialize (Connect, profile \"{profileName}\")", () => Module.Connect(application, profileName))
                && Step("first ExplorerActivate", () => explorer.RaiseActivate())
                && Step("AddinStartupComplete", () => Module.StartupComplete())
                ? 0 : 1;
        }

        private static AddinModule Module { get; set; }

        private static bool Step(string name, System.Action step)
        {
            Console.WriteLine("host: " + name + " ...");
            try
            {
                step();
                Console.WriteLine("host: " + name + ": done");
                return true;
            }
            catch (System.Exception ex)
            {
                Console.WriteLine("host: " + name + ": stopped by " + Describe(ex));
                return false;
            }
        }

        private static string Describe(System.Exception ex)
        {
            var text = ex.GetType().Name + ": " + ex.Message;
            for (var inner = ex.InnerException; inner != null; inner = inner.InnerException)
            {
                text += Environment.NewLine + "      inner " + inner.GetType().Name + ": " + inner.Message;
            }
            var innermost = ex;
            while (innermost.InnerException != null)
            {
                innermost = innermost.InnerException;
            }
            var frames = (innermost.StackTrace ?? string.Empty).Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            for (var i = 0; i < frames.Length && i < 8; i++)
            {
                text += Environment.NewLine + "    " + frames[i].Trim();
            }
            return text;
        }
    }
}
