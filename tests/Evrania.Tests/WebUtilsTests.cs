using System.Net;
using System.Net.Security;
using Evrania.Common;
using Xunit;

namespace Evrania.Tests
{
    public class WebUtilsTests
    {
        [Fact]
        public void IgnoreSslCertificateErrorsAcceptsACertificateWithErrors()
        {
            WebUtils.IgnoreSslCertificateErrors = true;
            try
            {
                Assert.True(ServicePointManager.ServerCertificateValidationCallback(null, null, null, SslPolicyErrors.RemoteCertificateChainErrors));
            }
            finally
            {
                WebUtils.IgnoreSslCertificateErrors = false;
            }
            Assert.Null(ServicePointManager.ServerCertificateValidationCallback);
        }
    }
}
