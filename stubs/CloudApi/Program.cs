// Stand-in for the cloud API server (loopback), for running and testing the client here.
using System;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace CloudApi
{
    /// <summary>CloudApi.exe [port [updates-folder]]: serves the demo data on http://127.0.0.1:port/ (a free
    /// port when none is given or 0) until Ctrl+C; the update feed offers the installers of the auto-update
    /// entries in updates-folder.</summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var port = 0;
            if (args.Length > 0 && !int.TryParse(args[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out port))
            {
                Console.Error.WriteLine("usage: CloudApi.exe [port [updates-folder]]");
                return 2;
            }

            var store = new CloudStore();
            DemoData.Seed(store);
            if (args.Length > 1)
            {
                UpdateHandlers.Load(store, args[1]);
            }

            using (var server = new CloudApiServer(store) { Log = Console.Out })
            {
                server.Start(port);
                var grid = server.BaseUri.AbsoluteUri.TrimEnd('/');
                Console.WriteLine("CloudApi listening on {0}", server.BaseUri);
                Console.WriteLine("Point the client at it: appSettings WebUserDiscovery.MsoServices = {0}", grid);
                Console.WriteLine("  (or the setting Global.AutoDiscovery.GridOverrideUrl = {0}; optional: Session.AppVersionInfo.Endpoint = {1}api/api-gateway/get-app-version-info)", grid, server.BaseUri);
                Console.WriteLine("Update feed: settings vellenia4.overrideupdateurl = true, Global.AutoUpdate.URL = {0}update/descriptor/latest/ (installers: {1})",
                    server.BaseUri, store.Updates.Count == 0 ? "none" : string.Join(", ", store.Updates.Select(u => u.FileName + " " + u.Version)));
                Console.WriteLine("Help articles ({0}): appSettings HelpService.Endpoint = {1}", store.HelpArticles.Count, grid);
                Console.WriteLine("Demo user: {0} / {1}; two-step user: {2} / {3}, verification code {4}; single sign-on user {5}, password {6} at the identity provider {7}sso/idp",
                    DemoData.DemoUser, DemoData.DemoPassword, DemoData.TwoStepUser, DemoData.TwoStepPassword, DemoData.TwoStepCode, DemoData.SsoUser, DemoData.SsoPassword, server.BaseUri);
                Console.WriteLine("Ctrl+C stops it.");

                var stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) =>
                {
                    e.Cancel = true;
                    stop.Set();
                };
                stop.WaitOne();
            }

            return 0;
        }
    }
}
