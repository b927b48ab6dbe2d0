/*
 * Builds an LfsSentItemDataItemViewModel over one fixed LfsSentItem that was created now and
 * expires a day later. The item has no accesses, download notification off, one sender and two
 * recipients.
 */
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Windows.Interfaces.Data.LargeFileSend;
using System;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    public class MockLfsSentItemDataItemViewModel : LfsSentItemDataItemViewModel
    {
        /// <summary>
        /// DateTime.Now is read twice, so ExpiryDate lands one day plus the small gap between the
        /// two reads after CreatedDate.
        /// </summary>
        public MockLfsSentItemDataItemViewModel()
             : base(new LfsSentItem
             {
                 Id = "blahblah",
                 AccessCount = 0,
                 CreatedDate = DateTime.Now,
                 DownloadNotification = false,
                 ExpiryDate = DateTime.Now.Add(TimeSpan.FromDays(1)),
                 Sender = "test@sender.example",
                 ToRecipients = new[] { @"""DL_Sample_List"" <dl_sample_list@mail.example>", @"""Alert Sample User"" <sample.user@mail.example>" }
             })
        {
        }
    }
}
