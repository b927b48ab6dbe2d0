using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Office.Interop.Outlook;

namespace Evrania.Services.Outlook.Framework.Tests
{
    /// <summary>
    /// Reads a gateway policy header as the gateway does: the prolog, encrypted with the gateway's key, gives the AES
    /// key and IV that the other headers are encrypted with. Shared with the 022 tests.
    /// </summary>
    public static class GatewayHeaders
    {
        private const string HeaderSchema = "http://schemas.microsoft.com/mapi/string/{00020386-0000-0000-C000-000000000046}/";

        public static string Decrypt(RSACryptoServiceProvider gateway, MailItem mail, string name)
        {
            var accessor = mail.PropertyAccessor;
            var prolog = Encoding.ASCII.GetString(gateway.Decrypt(Convert.FromBase64String((string)accessor.GetProperty(HeaderSchema + "X-MC-Policy-Prolog")), false));
            var parts = prolog.Split(' ').Select(p => Convert.FromBase64String(p.Substring(p.IndexOf('=') + 1))).ToArray();
            using (var aes = new AesCryptoServiceProvider { Key = parts[0], IV = parts[1] })
            using (var reader = new StreamReader(new CryptoStream(new MemoryStream(Convert.FromBase64String((string)accessor.GetProperty(HeaderSchema + name))), aes.CreateDecryptor(), CryptoStreamMode.Read)))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
