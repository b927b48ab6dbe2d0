using System.IO;
using System.Text;
using Xunit;

namespace Evrania.Services.Windows.Common.Tests
{
    public class DataProtectionTests
    {
        [Fact]
        public void ProtectsAndUnprotectsASecret()
        {
            const string secret = "proxy pässword";
            string protectedText = DataProtection.Protect(secret);
            Assert.NotEqual(secret, protectedText);
            Assert.DoesNotContain("pässword", Encoding.UTF8.GetString(System.Convert.FromBase64String(protectedText)));
            Assert.Equal(secret, DataProtection.Unprotect(protectedText));

            var path = Path.GetTempFileName();
            try
            {
                DataProtection.ProtectFileStream(new MemoryStream(Encoding.UTF8.GetBytes(secret)), path);
                var output = new MemoryStream();
                DataProtection.UnprotectFileStream(output, path);
                Assert.Equal(secret, Encoding.UTF8.GetString(output.ToArray()));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
