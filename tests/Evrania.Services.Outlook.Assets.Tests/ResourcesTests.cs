using Xunit;

namespace Evrania.Services.Outlook.Assets.Tests
{
    public class ResourcesTests
    {
        [Fact]
        public void ReadsAStringFromTheEmbeddedResources()
        {
            Assert.Equal("Authentication failed (401).\n\nDenied", string.Format(Resources.AuthenticationFailed, 401, "Denied"));
        }
    }
}
