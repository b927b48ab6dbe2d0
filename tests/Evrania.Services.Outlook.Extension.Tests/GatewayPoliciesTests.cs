using System.Linq;
using System.Security.Cryptography;
using Evrania.Services.Outlook.Extension.Encryption;
using Evrania.Services.Outlook.Extension.Gateway;
using Xunit;

namespace Evrania.Services.Outlook.Extension.Tests
{
    public class GatewayPoliciesTests
    {
        /// <summary>
        /// The compose ribbon hands over the pressed controls' ids: its "_default" entries choose nothing, a
        /// "_policy&lt;id&gt;" entry chooses that policy, a pressed strip-and-link button chooses strip and link.
        /// </summary>
        [Fact]
        public void RibbonTagsChooseOnlyWhatTheUserPicked()
        {
            using (var gateway = new RSACryptoServiceProvider(1024))
            {
                RsaEncryptionManager.PublicKeyXml = gateway.ToXmlString(false);
                var defaults = new GatewayPolicies("ACC1", null, "ui_mailitem_ribbon_compose_gateway_stationary_default",
                    "ui_mailitem_ribbon_compose_gateway_documents_default", null, new RsaEncryptionManager());
                var chosen = new GatewayPolicies("ACC1", null, "ui_mailitem_ribbon_compose_gateway_stationary_default",
                    "ui_mailitem_ribbon_compose_gateway_documents_policy11", "ui_mailitem_ribbon_compose_gateway_striplink", new RsaEncryptionManager());

                Assert.False(defaults.HasAnyPolicy);
                Assert.Null(chosen.StationeryTag);
                Assert.Equal("11", chosen.DocumentsTag);
                Assert.Equal("striplink", chosen.StripLinkTag);
                Assert.Equal(2, chosen.GetHeaders().XDirectiveNameValues.Count());
            }
        }
    }
}
