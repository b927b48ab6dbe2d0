using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using MySqlConnector;
using Xunit;

namespace Evrania.Services.Windows.Core.Tests
{
    /// <summary>A MariaDB server on a free loopback port and a socket, with its data in a temporary folder
    /// (root without a password), stopped and removed on Dispose.</summary>
    internal sealed class MariaDb : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "evrania-mariadb-" + Guid.NewGuid().ToString("N"));
        private readonly Process _server;

        public MariaDb()
        {
            var data = Path.Combine(_folder, "data");
            Directory.CreateDirectory(_folder);
            Socket = Path.Combine(_folder, "mysqld.sock");
            using (var install = Start(Program("mariadb-install-db", "mysql_install_db"),
                $"--no-defaults --datadir={data} --auth-root-authentication-method=normal --skip-test-db --user=root", true))
            {
                var output = install.StandardOutput.ReadToEnd();
                Assert.True(install.WaitForExit(120000) && install.ExitCode == 0, "mariadb-install-db failed: " + output);
            }

            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            _server = Start(Program("mariadbd", "mysqld"), $"--no-defaults --datadir={data} --port={Port} --bind-address=127.0.0.1 --socket={Socket} " +
                $"--pid-file={Path.Combine(_folder, "mysqld.pid")} --log-error={Path.Combine(_folder, "mysqld.err")} --user=root", false);

            var until = DateTime.UtcNow.AddSeconds(60);
            while (true)
            {
                try
                {
                    using (var connection = new MySqlConnection($"Server={Socket};User ID=root"))
                    {
                        connection.Open();
                        return;
                    }
                }
                catch (MySqlException) when (DateTime.UtcNow < until && !_server.HasExited)
                {
                    Thread.Sleep(250);
                }
            }
        }

        public string Socket { get; }

        public int Port { get; }

        private static string Program(params string[] names)
        {
            var folders = (Environment.GetEnvironmentVariable("PATH") ?? "").Split(':').Concat(new[] { "/usr/sbin", "/usr/bin" });
            var path = names.SelectMany(n => folders.Select(f => Path.Combine(f, n))).FirstOrDefault(File.Exists);
            return path ?? throw new FileNotFoundException("MariaDB isn't installed (apt-get install mariadb-server): " + string.Join(", ", names) + " not found");
        }

        private static Process Start(string program, string arguments, bool readOutput)
        {
            return Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = readOutput });
        }

        public void Dispose()
        {
            if (!_server.HasExited)
            {
                _server.Kill();
                _server.WaitForExit(30000);
            }
            _server.Dispose();
            try
            {
                Directory.Delete(_folder, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
