using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Evrania.Services.Windows.Interfaces.Data;
using Telerik.WinControls.UI;
using Xunit;

namespace MSW_Customization_Tool.Tests
{
    public class ValidationTests
    {
        [Theory]
        [InlineData("[ProgramFilesFolder]|Evrania", true)]
        [InlineData("%ProgramFiles%|Evrania|Outlook|", true)]
        [InlineData("D:|Evrania", true)]
        [InlineData("[ProgramFilesFolder]|..|Evrania", false)]
        [InlineData("[ProgramFilesFolder]||Evrania", false)]
        [InlineData(" ", false)]
        public void InstallPathRules(string path, bool valid)
        {
            using (var box = new RadTextBox { Text = path.Replace('|', Path.DirectorySeparatorChar) })
            {
                Assert.Equal(valid, ValidationController.ValidatePathInput(box));
            }
        }

        [Fact]
        public void NumbersMustBeWholeAndInRangeAndOnlyAnOptionalFieldMayBeEmpty()
        {
            using (var box = new RadTextBox())
            using (var errors = new ErrorProvider())
            {
                box.Text = "1024";
                Assert.True(ValidationController.ValidateNumericInput(box, 1, 1024, errors));
                Assert.Equal("", errors.GetError(box));

                foreach (var text in new[] { "1025", "0", "12x", "99999999999" })
                {
                    box.Text = text;
                    Assert.False(ValidationController.ValidateNumericInput(box, 1, 1024, errors));
                    Assert.Equal("must be a number between 1 and 1024", errors.GetError(box));
                }

                box.Text = "";
                Assert.False(ValidationController.ValidateNumericInput(box, 1, 65535, errors));
                Assert.Equal("Value cannot be empty", errors.GetError(box));
                Assert.True(ValidationController.ValidateNumericInput(box, 1, 65535, errors, true));
            }
        }

        [Theory]
        [InlineData(@"CONTOSO\svc-evrania", true)]
        [InlineData("svc|evrania", false)]
        public void AServiceUserMayBeADownLevelNameButNoInvalidCharacterPasses(string user, bool valid)
        {
            const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
            using (var form = new MainForm())
            {
                var box = (RadTextBox)typeof(MainForm).GetField("ui_service_account_user_value", Private).GetValue(form);
                var failed = new List<Control>();
                typeof(MainForm).GetField("_controlsFailedValidation", Private).SetValue(form, failed);
                box.Text = user;
                typeof(MainForm).GetMethod("ui_service_account_user_value_Validating", Private).Invoke(form, new object[] { box, new CancelEventArgs() });
                Assert.Equal(valid, failed.Count == 0);
            }
        }

        [Fact]
        public void AProxyThatAsksForCredentialsIsReportedAndOneThatCannotConnectIsNotValid()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var proxy = "localhost:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            var server = new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        var client = listener.AcceptTcpClient();
                        ThreadPool.QueueUserWorkItem(delegate { AnswerAsProxy(client); });
                    }
                }
                catch (SocketException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
            }) { IsBackground = true };
            server.Start();
            try
            {
                var error = Assert.Throws<WebException>(() => ValidationController.IsValidProxy(ProxyType.Manual, proxy, null, null));
                Assert.Equal(HttpStatusCode.ProxyAuthenticationRequired, ((HttpWebResponse)error.Response).StatusCode);

                // The check gives up (cancels) after 30 s rather than hang the run.
                var deadline = DateTime.UtcNow.AddSeconds(30);
                Assert.False(ValidationController.IsValidProxy(ProxyType.Manual, proxy, "proxyuser", "s3cret", () => DateTime.UtcNow > deadline));
            }
            finally
            {
                listener.Stop();
            }
        }

        /// <summary>
        /// Asks for credentials until they come; then it cannot reach the site.
        /// </summary>
        private static void AnswerAsProxy(TcpClient client)
        {
            using (client)
            {
                try
                {
                    client.ReceiveTimeout = 5000;
                    var stream = client.GetStream();
                    var head = new StringBuilder();
                    var buffer = new byte[4096];
                    while (!head.ToString().Contains("\r\n\r\n"))
                    {
                        int read = stream.Read(buffer, 0, buffer.Length);
                        if (read == 0) return;
                        head.Append(Encoding.ASCII.GetString(buffer, 0, read));
                    }
                    var answer = head.ToString().IndexOf("Proxy-Authorization:", StringComparison.OrdinalIgnoreCase) < 0
                        ? "HTTP/1.1 407 Proxy Authentication Required\r\nProxy-Authenticate: Basic realm=\"test\"\r\n"
                        : "HTTP/1.1 502 Bad Gateway\r\n";
                    var bytes = Encoding.ASCII.GetBytes(answer + "Content-Length: 0\r\nConnection: close\r\n\r\n");
                    stream.Write(bytes, 0, bytes.Length);
                }
                catch (IOException)
                {
                }
            }
        }
    }
}
