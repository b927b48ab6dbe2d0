/*
 * Supplies a fixed secure-message status view model for ISecureMessageStatusViewModel: the
 * constructor creates two recipients, puts them in SecureMessageStatusListItems, makes the first
 * the current item and switches on most display flags. The remaining members are plain
 * auto-properties, so later assignments raise no change notification from this class.
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Mvvm;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models.Designtime
{
    /// <summary>
    /// NonShared gives each MEF import its own instance, with its own DateTime.Now timestamps.
    /// </summary>
    [Export(typeof(MoqSecureMessageStatusViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    // ReSharper disable InconsistentNaming
    public class MoqSecureMessageStatusViewModel : ISecureMessageStatusViewModel
    {

        [ImportingConstructor]
        public MoqSecureMessageStatusViewModel()
        {
            // ExpiryDate takes local DateTime.Now at construction, so each instance shows a
            // different expiry and the two recipients can differ by a few ticks.
            var recipient1 = new SecureMessageRecipientModel
            {
                EmailAddress = "sample.user@mail.example",
                EmailDisplayName = "Sample User",
                ExpiryDate = DateTime.Now
            };

            var recipient2 = new SecureMessageRecipientModel
            {
                EmailAddress = "integration.test@mail.example",
                EmailDisplayName = "Mso Integration Test",
                ExpiryDate = DateTime.Now
            };

            SecureMessageStatusListItems = new ObservableCollection<SecureMessageRecipientModel>
            {
                recipient1,
                recipient2
            };

            // Index 0 is recipient1, so the current item is the same reference as the first list
            // entry, and changing one changes the other.
            CurrentSecureMessageStatusItem = SecureMessageStatusListItems[0];
            SecureMessagePolicyTitleText = "Secure Message Policy Title Description Text";

            // Seven flags are set true. IsHeaderTextVisible, IsExpandButtonEnabled and
            // IsSecureMessageActionInProgress are not set and remain false, and HeaderText remains
            // null.
            IsSecureMessagePolicyTitleTextVisible = true;
            IsSecureMessageDetailExpanded = true;
            IsSecureMessageDetailVisible = true;
            IsRecallVisible = true;
            IsExtendExpiryDateVisible = true;
            IsTtpRecallBannerVisible = true;
            IsSecureMessage = true;
        }

        public SecureMessageRecipientModel CurrentSecureMessageStatusItem { get; set; }
        public ICommand ExtendExpiryDateCommand { get; private set; }
        public ICommand GetSecureMessageDetailsCommand { get; private set; }
        public string HeaderText { get; set; }
        public bool IsExpandButtonEnabled { get; set; }
        public bool IsExtendExpiryDateVisible { get; set; }
        public bool IsHeaderTextVisible { get; set; }
        public bool IsRecallVisible { get; set; }
        public bool IsTtpRecallBannerVisible { get; set; }
        public bool IsSecureMessage { get; set; }
        public bool IsSecureMessageActionInProgress { get; set; }
        public bool IsSecureMessageDetailExpanded { get; set; }
        public bool IsSecureMessageDetailVisible { get; set; }
        public bool IsSecureMessagePolicyTitleTextVisible { get; set; }
        /// <summary>
        /// Not set by the constructor, so it stays IntPtr.Zero.
        /// </summary>
        public IntPtr ParentWindowHandle { get; set; }
        public ICommand RecallCommand { get; private set; }
        public SecureMessageDetail SecureMessageDetail { get; set; }
        public string SecureMessagePolicyTitleText { get; set; }
        public MailXSmash SecureMessageSmash { get; set; }
        public long SecureMessageStatusItemsCount { get; private set; }
        public ObservableCollection<SecureMessageRecipientModel> SecureMessageStatusListItems { get; set; }
    }
}
