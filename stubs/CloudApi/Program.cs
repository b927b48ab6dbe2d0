// Stand-in for the cloud API server (loopback), for running and testing the client here.
using System;
using System.Globalization;
using System.Threading;

namespace CloudApi
{
    /// <summary>CloudApi.exe [port]: serves the demo data on http://127.0.0.1:port/ (a free port
    /// when none is given) until Ctrl+C.</summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var port = 0;
            if (args.Length > 0 && !int.TryParse(args[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out port))
            {
                Console.Error.WriteLine("usage: CloudApi.exe [port]");
                return 2;
            }

            var store = new CloudStore();
            DemoData.Seed(store);
            using (var server = new CloudApiServer(store) { Log = Console.Out })
            {
                server.Start(port);
                var grid = server.BaseUri.AbsoluteUri.TrimEnd('/');
                Console.WriteLine("CloudApi listening on {0}", server.BaseUri);
                Console.WriteLine("Point the client at it: appSettings WebUserDiscovery.MsoServices = {0}", grid);
                Console.WriteLine("  (or the setting Global.AutoDiscovery.GridOverrideUrl = {0}; optional: Session.AppVersionInfo.Endpoint = {1}api/api-gateway/get-app-version-info)", grid, server.BaseUri);
                Console.WriteLine("Demo user: {0} / {1}; two-step user: {2} / {3}, verification code {4}",
                    DemoData.DemoUser, DemoData.DemoPassword, DemoData.TwoStepUser, DemoData.TwoStepPassword, DemoData.TwoStepCode);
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
