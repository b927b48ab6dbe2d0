/*
 * Describes the bindable state and commands of the mail preview view. This covers the header
 * fields, the HTML body and its browser settings, the suspicious-policy fields, and the recipient
 * and attachment lists. Each list is paired with a Selected collection of the same element type.
 * Initialize takes the TtpMailPreviewData the model is built from.
 */
using Evrania.Services.Outlook.Extension.Common;
using Evrania.Services.Outlook.Ttp.Cache;
using Evrania.Services.Outlook.Ttp.Model;
using Evrania.Services.Outlook.UI.Infrastructure.Behaviors;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Windows.Interfaces.Data;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Navigation;

namespace Evrania.Services.Outlook.Ttp.Views
{
    public interface ITtpMailPreviewViewModel
    {
        #region properties

        HtmlContext HtmlContext { get; set; }
        string HtmlString { get; set; }
        string Subject { get; set; }
        string From { get; set; }
        string ReceivedDate { get; set; }
        string SuspiciousPolicyName { get; set; }
        bool IsSuspicious { get; set; }
        bool IsWebBrowserVisible { get; set; }
        bool AllowHtmlLinkNavigation { get; set; }

        DataContainerStateNames DetailsState { get; set; }
        int SelectedItemCount { get; set; }
        /// <summary>
        /// Native handle of the owning window, held as an IntPtr.
        /// </summary>
        System.IntPtr ParentWindowHandle { get; set; }

        /// <summary>
        /// Command for the browser's Navigating event; its NavigatingCancelEventArgs carries a
        /// Cancel flag, so the handler can stop a navigation.
        /// </summary>
        ActionCommand<NavigatingCancelEventArgs> BeforeNavigatingActionCommand { get; set; }

        /// <summary>
        /// Every list, including Attachments, has a matching Selected collection.
        /// </summary>
        ObservableCollection<MailAddress> ToRecipients { get; set; }
        ObservableCollection<MailAddress> ToSelectedRecipients { get; set; }
        ObservableCollection<MailAddress> CcRecipients { get; set; }
        ObservableCollection<MailAddress> CcSelectedRecipients { get; set; }
        ObservableCollection<MailAddress> BccRecipients { get; set; }
        ObservableCollection<MailAddress> BccSelectedRecipients { get; set; }
        ObservableCollection<MailAttachment> Attachments { get; set; }
        ObservableCollection<MailAttachment> SelectedAttachments { get; set; }
        /// <summary>
        /// The commands are get-only, so the view binds to the instances the implementation
        /// creates.
        /// </summary>
        ICommand SaveAttachmentsCommand { get; }
        ICommand SendMailCommand { get; }
        ICommand OpenAttachmentsCommand { get; }
        ICommand HtmlLinkClickCommand { get; }
        ICommand ImpersonationProtectDetailsCommand { get; }
        ICommand ComposeCommand { get; }
        ICommand CopyCommand { get; }
        #endregion

        void Initialize(TtpMailPreviewData ttpMailPreviewData);
    }
}
