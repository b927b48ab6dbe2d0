using System.Globalization;
using Evrania.Services.Outlook.Framework;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Interop.Outlook.InMemory;
using Xunit;

namespace Evrania.Services.Outlook.Framework.Tests
{
    public class OutlookProfileTests
    {
        [Fact]
        public void FindsThePadeaAndAKnownFolder()
        {
            var application = new OutlookApplication();
            var session = (OutlookNameSpace)application.Session;
            var archive = session.AddStore("Archive", "/tmp/archive.pst");
            session.AddAccount("Archive", "archive@example.com", OlAccountType.olPop3, archive);
            session.AddAccount("Pat Doe", "pat@example.com", OlAccountType.olExchange);

            var profile = new OutlookProfile(application, "Outlook", CultureInfo.InvariantCulture);

            Assert.Equal("pat@example.com", profile.Padea.Address);
            Assert.True(profile.IsPadeaValid);
            Assert.True(profile.IsContinuitySupported);
            using (var sentItems = profile.GetKnownFolder(OlDefaultFolders.olFolderSentMail))
            {
                Assert.Equal("Sent Items", sentItems.Name);
                Assert.Equal(session.GetDefaultFolder(OlDefaultFolders.olFolderSentMail).EntryID, sentItems.EntryId);
            }
        }

        [Fact]
        public void AnOtherKindOfPrimaryAccountIsNotValidUntilAPadeaIsForced()
        {
            var application = new OutlookApplication();
            ((OutlookNameSpace)application.Session).AddAccount("Pat Doe", "pat@example.com", OlAccountType.olHttp);
            var profile = new OutlookProfile(application, "Outlook", CultureInfo.InvariantCulture);

            Assert.False(profile.IsPadeaValid);
            Assert.Equal("Http", profile.DefaultAccountTypeName);
            Assert.Equal("forced@example.com", profile.ForcePadea("forced@example.com").Address);
            Assert.Equal("forced@example.com", profile.Padea.Address);
        }
    }
}
