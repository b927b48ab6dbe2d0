/*
 * Fills the cloud-attachment picker view model with fixed sample data instead of loaded data. The
 * constructor builds mail attachments, pairs six of them with sample messages in the base class's
 * Attachments collection, and marks the first one as selected. It then sets the list, filter,
 * status and download values to a fixed starting state.
 */
namespace Evrania.Services.Outlook.SmartCompose.Views
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Assets;
    using Extension.ArchiveSearch.Muse;
    using Microsoft.Practices.Prism.Mvvm;
    using Models;
    using UI.Infrastructure.Models;
    using Windows.Interfaces.Data;

    /// <summary>
    /// Adds nothing to the base view model except a constructor, so every property set below is
    /// inherited.
    /// </summary>
    public class AttachFileFromCloudViewModelMoq : AttachFileFromCloudViewModel
    {
        /// <summary>
        /// Runs entirely in memory. It makes no service or network call; each value comes from
        /// literals, DateTime.Now or the resource strings.
        /// </summary>
        public AttachFileFromCloudViewModelMoq()
        {
            var attachment1 = new MailAttachment("MTOKEN1:1234123", "Filename 1 Hello.png", "Context Type 1", "Content Id1", "235512034", 3843);
            var attachment2 = new MailAttachment("MTOKEN2:4234123", "Filename 2 Hello.doc", "Context Type 2", "Content Id2", "224912034", 5843);
            var attachment3 = new MailAttachment("MTOKEN3:6624123", "Filename 3 Hello.xls", "Context Type 3", "Content Id3", "234977034", 1143);
            var attachment4 = new MailAttachment("MTOKEN4:4624123", "Filename 4 Hello.ppt", "Context Type 4", "Content Id4", "234977034", 1863);
            var attachment5 = new MailAttachment("MTOKEN5:6624123", "Filename 5 Hello.txt", "Context Type 5", "Content Id5", "234977034", 3543);
            var attachment6 = new MailAttachment("MTOKEN6:8624123", "Filename 6 Hello.zip", "Context Type 6", "Content Id5", "234977034", 15043);
            var attachment7 = new MailAttachment("MTOKEN7:9624123", "Filename 7 Hello.pfd", "Context Type 7", "Content Id6", "234977034", 2043);
            var attachment8 = new MailAttachment("MTOKEN8:1624123", "Filename 8 Hello.zip", "Context Type 8", "Content Id7", "234977034", 3043);
            var attachment9 = new MailAttachment("MTOKEN9:2624123", "Filename 9 Hello.eml", "Context Type 9", "Content Id8", "234977034", 5043);
            var attachment10 = new MailAttachment("MTOKEN10:6324123", "Filename 10 Hello.doc", "Context Type 10", "Content Id9", "234977034", 10043);
            var attachment11 = new MailAttachment("MTOKEN11:4624123", "Filename 11 Hello.txt", "Context Type 11", "Content Id10", "234977034", 5043);
            var attachment12 = new MailAttachment("MTOKEN12:5624123", "Filename 12 Hello.log", "Context Type 12", "Content Id11", "234977034", 155043);

            // Replaces the Attachments collection with a new one holding six items. Each message's
            // ReceivedDate is the current time plus 1 to 6 days, so the dates change with when the
            // object is built. Only the first item starts with IsSelected set to true.
            this.Attachments = new ObservableCollection<AttachmentItemModel>
            {
                new AttachmentItemModel(attachment1, new MailMessage() {Subject = "Test Subject 1", From = new Windows.Interfaces.Data.MailAddress("Display Name 1", "test1@mail.example"), ReceivedDate = DateTime.Now.AddDays(1)}) { IsSelected = true },
                new AttachmentItemModel(attachment2, new MailMessage() { Subject = "Test Subject 2", From = new Windows.Interfaces.Data.MailAddress("Display Name 2", "test2@mail.example"), ReceivedDate = DateTime.Now.AddDays(2) }),
                new AttachmentItemModel(attachment3, new MailMessage() { Subject = "Test Subject 3", From = new Windows.Interfaces.Data.MailAddress("Display Name 3", "test3@mail.example"), ReceivedDate = DateTime.Now.AddDays(3) }),
                new AttachmentItemModel(attachment4, new MailMessage() { Subject = "Test Subject 4", From = new Windows.Interfaces.Data.MailAddress("Display Name 4", "test4@mail.example"), ReceivedDate = DateTime.Now.AddDays(4) }),
                new AttachmentItemModel(attachment5, new MailMessage() { Subject = "Test Subject 5", From = new Windows.Interfaces.Data.MailAddress("Display Name 5", "test5@mail.example"), ReceivedDate = DateTime.Now.AddDays(5) }),
                new AttachmentItemModel(attachment6, new MailMessage() { Subject = "Test Subject 6", From = new Windows.Interfaces.Data.MailAddress("Display Name 6", "test6@mail.example"), ReceivedDate = DateTime.Now.AddDays(6) })
            };

            // Must come after Attachments is filled, because First() throws on an empty sequence.
            // Both the single selection and the multi-selection point to the same first item,
            // which matches its IsSelected flag. SelectedAttachments is added to rather than
            // assigned, so it relies on the base class having already created that collection.
            this.SelectedAttachment = this.Attachments.First();
            this.SelectedAttachments.Add(this.Attachments.First());
            // Sets the list state to DataBinding and the period filter to ThisFiscalQuarter. It
            // clears the status text, marks nothing as downloading, and sets the preview text to
            // the no-file-selected resource.
            this.ListItemsState = DataContainerStateNames.DataBinding;
            this.SelectedQueryTimePeriodType = QueryTimePeriodType.ThisFiscalQuarter;
            this.StatusTextMessage = string.Empty;
            this.IsDownloading = false;
            this.DownloadProgressTextMessage = "Downloading Document...";
            this.DocumentPreviewStatusTextMessage = Resources.AttachFromCloudFileNoFileSelected;
        }
    }
}
