using System;
using System.Collections.ObjectModel;
using System.Linq;
using Evrania.Services.Outlook.Extension.ArchiveSearch.Muse;
using Evrania.Services.Outlook.SmartCompose.Models;
using Evrania.Services.Outlook.SmartCompose.Persistence;
using Evrania.Services.Outlook.SmartCompose.Settings;
using Evrania.Services.Outlook.SmartCompose.Views;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Evrania.Services.Windows.Interfaces.Data;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Interop.Outlook.InMemory;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using Xunit;

namespace Evrania.Services.Outlook.SmartCompose.Tests
{
    public class SmartComposeTests
    {
        [Fact]
        public void TheKeywordTypedInTheBodyBuildsTheArchiveQuery()
        {
            var application = new OutlookApplication();
            var draft = new OutlookMailItem(application) { Subject = "Numbers" };
            var inspector = application.Display(draft);
            draft.Body = "Hi Sam, here is the budget spreadsheet";

            // As the composer reads it on its timer: the live body, normalised, then the scanner's keyword.
            var reader = new MailFieldReader(inspector);
            var body = SearchTextNormalizer.GetText(reader.LiveBodyText);
            Assert.Equal(ActiveMailReaderField.Body, reader.ActiveMailReaderField);
            var scanner = new BodyKeywordScanner();
            Assert.True(scanner.CanSearchBody(body));
            var keyword = scanner.GetKeyword(body).Value;

            Assert.Equal("budget", keyword.Value);
            Assert.Equal(BodyKeywordType.Spreadsheet, keyword.Type);
            Assert.Equal("budget spreadsheet", keyword.ExactText);

            var query = new XmlMuseQueryGenerator("me@example.com", null, new[] { keyword }.ToList(), null).XmlMuseQuery;
            Assert.Contains("<mailbox include-aliases=\"true\">me@example.com</mailbox>", query);
            Assert.Contains("<text>budget</text>", query);
            Assert.Contains("<docs select=\"spreadsheets\"></docs>", query);

            // A keyword searched once is not offered again: the last word (not naming a kind) is searched as text next.
            scanner.AddUsedKeyword(keyword, false);
            var next = scanner.GetKeyword(body).Value;
            Assert.Equal(BodyKeywordType.Text, next.Type);
            Assert.Equal("budget", next.Value);
            Assert.Contains("<text> (body: budget)</text>", new XmlMuseQueryGenerator("me@example.com", null, new[] { next }.ToList(), null).XmlMuseQuery);
        }

        [Fact]
        public void SettingsSaveAndLoadBackEncrypted()
        {
            try
            {
                SmartComposeSettings.MaximumEmailHints = 7;
                SmartComposeSettings.IncludeTo = true;
                SmartComposeSettings.KeywordSearchSensitivityLevel = SearchSensitivityLevel.High;
                SmartComposeSettings.SearchQueryPeriod = SmartComposeSearchQueryPeriod.LastYear;
                SmartComposeSettings.Save();

                SmartComposeSettings.MaximumEmailHints = 1;
                SmartComposeSettings.IncludeTo = false;
                SmartComposeSettings.KeywordSearchSensitivityLevel = SearchSensitivityLevel.Low;
                SmartComposeSettings.SearchQueryPeriod = SmartComposeSearchQueryPeriod.Today;
                SmartComposeSettings.Load();

                Assert.Equal(7, SmartComposeSettings.MaximumEmailHints);
                Assert.True(SmartComposeSettings.IncludeTo);
                Assert.Equal(SearchSensitivityLevel.High, SmartComposeSettings.KeywordSearchSensitivityLevel);
                Assert.Equal(SmartComposeSearchQueryPeriod.LastYear, SmartComposeSettings.SearchQueryPeriod);

                // Stored encrypted: the raw file holds no setting name.
                var stored = new EncryptedIsoCache(IsoCacheProfiles.Settings).ReadValues(IsoCacheKeys.Settings).Single();
                Assert.DoesNotContain("MaximumEmailHints", stored);
            }
            finally
            {
                new EncryptedIsoCache(IsoCacheProfiles.Settings).Clear(IsoCacheKeys.Settings);
                SmartComposeSettings.Load();
            }

            Assert.Equal(5, SmartComposeSettings.MaximumEmailHints);
        }

        [Fact]
        public void AttachFromCloudKeepsTheAttachmentsOfTheKindAndPeriodSearched()
        {
            var recent = new MailMessage { Subject = "Budget", ReceivedDate = DateTime.Now.AddDays(-3) };
            var old = new MailMessage { Subject = "Old budget", ReceivedDate = DateTime.Now.AddMonths(-6) };
            var found = AttachmentItemModel.FromEnumerable(new[] { Attachment("budget.xlsx"), Attachment("notes.docx"), Attachment("chart.png") }, recent)
                .Concat(AttachmentItemModel.FromEnumerable(new[] { Attachment("budget-2023.xlsx") }, old))
                .ToList();

            var lastMonth = new DocumentSearchParameters(null, null, MuseAttachmentType.Spreadsheet, null, SmartComposeSearchQueryPeriod.LastMonth);
            Assert.Equal(new[] { "budget.xlsx" }, MailAttachmentFilter.ApplyFilter(found, lastMonth).Select(model => model.AttachmentName));

            var anyFileLastYear = new DocumentSearchParameters(null, null, MuseAttachmentType.AnyFile, null, SmartComposeSearchQueryPeriod.LastYear);
            Assert.Equal(4, MailAttachmentFilter.ApplyFilter(found, anyFileLastYear).Count());

            var between = new DocumentSearchParameters(null, null, MuseAttachmentType.Spreadsheet, null, SmartComposeSearchQueryPeriod.Between,
                DateTime.Now.AddMonths(-7), DateTime.Now.AddMonths(-5));
            Assert.Equal(new[] { "budget-2023.xlsx" }, MailAttachmentFilter.ApplyFilter(found, between).Select(model => model.AttachmentName));
        }

        [Fact]
        public void PopulatingRecipientsCopiesTheSuggestedMailsToAndCcIntoTheDraft()
        {
            var application = new OutlookApplication();
            var draft = new OutlookMailItem(application) { Subject = "Numbers" };
            var wrapper = new InspectorWrapper(application.Display(draft), "inspector-1", null);

            wrapper.PopulateRecipientFields(new MailMessage
            {
                From = new MailAddress("Pat", "pat@example.com"),
                To = new[] { new MailAddress("Sam", "sam@example.com"), new MailAddress("Kim", "kim@example.com") },
                Cc = new[] { new MailAddress("Lee", "lee@example.com") }
            });

            Assert.Equal("sam@example.com; kim@example.com", draft.To);
            Assert.Equal("lee@example.com", draft.CC);
        }

        [Fact]
        public void AttachFromCloudPreviewsDocumentsButNotExecutablesOrScripts()
        {
            var agent = new NoServiceAgent();
            var dialog = new AttachFileFromCloudViewModel(new RegionManager(), new EventAggregator(), agent, new ProfileService(agent), null, null, null);
            Func<string, bool> canPreview = name =>
            {
                // The selection is set whole: adding to it asks WPF's CommandManager, which Mono lacks.
                dialog.SelectedAttachments = new ObservableCollection<AttachmentItemModel>(AttachmentItemModel.FromEnumerable(new[] { Attachment(name) }, new MailMessage()));
                return dialog.FilePreviewCommand.CanExecute(null);
            };

            Assert.True(canPreview("report.pdf"));
            Assert.False(canPreview("setup.exe"));
            Assert.False(canPreview("install.ps1"));
        }

        private sealed class NoServiceAgent : IServiceAgent
        {
            public Evrania.Services.Outlook.Extension.Server.ServiceAgent Instance => null;

            public bool IsInstanceInitialised => false;
        }

        private static MailAttachment Attachment(string name)
        {
            return new MailAttachment("tok-" + name, name, "application/octet-stream", null, null, 1024);
        }
    }
}
