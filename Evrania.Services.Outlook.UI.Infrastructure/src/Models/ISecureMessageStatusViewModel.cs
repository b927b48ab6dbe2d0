/*
 * Declares the secure message status view model. It holds the message smash and detail, a list of
 * recipient status items with a count and current item, header and policy title text, and flags
 * for visibility, expansion and actions in progress. It also carries a parent window handle and
 * commands to fetch details, extend expiry and recall.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    #region Public Interfaces

    public interface ISecureMessageStatusViewModel
    {
        SecureMessageRecipientModel CurrentSecureMessageStatusItem { get; set; }

        ICommand ExtendExpiryDateCommand { get; }

        ICommand GetSecureMessageDetailsCommand { get; }

        string HeaderText { get; set; }

        bool IsExpandButtonEnabled { get; set; }

        bool IsExtendExpiryDateVisible { get; set; }

        bool IsHeaderTextVisible { get; set; }

        bool IsRecallVisible { get; set; }

        bool IsTtpRecallBannerVisible { get; set; }
        bool IsSecureMessage { get; set; }

        bool IsSecureMessageActionInProgress { get; set; }

        bool IsSecureMessageDetailExpanded { get; set; }

        bool IsSecureMessageDetailVisible { get; set; }

        bool IsSecureMessagePolicyTitleTextVisible { get; set; }

        /// <summary>
        /// A native window handle stored as IntPtr, which takes 4 bytes in a 32-bit process and 8
        /// in a 64-bit one.
        /// </summary>
        IntPtr ParentWindowHandle { get; set; }

        ICommand RecallCommand { get; }

        SecureMessageDetail SecureMessageDetail { get; set; }

        string SecureMessagePolicyTitleText { get; set; }

        MailXSmash SecureMessageSmash { get; set; }

        long SecureMessageStatusItemsCount { get; }

        ObservableCollection<SecureMessageRecipientModel> SecureMessageStatusListItems { get; set; }
    }

    #endregion
}
