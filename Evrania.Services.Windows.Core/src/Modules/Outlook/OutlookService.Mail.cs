namespace Evrania.Services.Windows.Core.Modules.Outlook
{
    using System.Collections.Generic;
    using System.Linq;

    using Evrania.Services.Windows.Core.Application;
    using Evrania.Services.Windows.Interfaces.Data;
    using Evrania.Services.Windows.Model;

    using MailAddress = Evrania.Services.Windows.Interfaces.Data.MailAddress;
    using MailAttachment = Evrania.Services.Windows.Interfaces.Data.MailAttachment;
    using Policy = Evrania.Services.Windows.Interfaces.Data.Policy;

    /// <summary>
    /// Managed and trusted senders, hold queue, policies and secure messages, spam reports,
    /// messages and sending, online folders, branding, rejected and bounced mail, feedback.
    /// </summary>
    internal partial class OutlookService
    {
        /// <summary>
        /// Set once the add-in has merged its addresses on this connection.
        /// </summary>
        private bool _mailAddressesMerged;

        #region Managed and trusted senders

        public ManagedSource[] GetAllWhiteList(string emailAddress, BlockType[] blockTypesFilter)
        {
            return _junkEmail.GetAllWhiteList(emailAddress, blockTypesFilter).ToArray();
        }

        public ManagedSource[] AddWhiteListEntries(string emailAddress, ManagedSource[] entries)
        {
            var added = _junkEmail.AddWhiteListEntries(emailAddress, entries);
            return added == null ? null : added.ToArray();
        }

        public void DeleteWhitelistEntries(string accountAddress, ManagedSource[] entries)
        {
            _junkEmail.DeleteWhiteListEntries(accountAddress, entries.Select(e => e.Id).ToList());
        }

        public ManagedSource[] GetTrustedSenders(string emailAddress, int startrow, int limit)
        {
            var senders = _msoService.GetTrustedSenders(emailAddress, startrow, limit);
            return senders == null ? null : senders.ToArray();
        }

        public TrustedSenderResult AddTrustedSender(string emailAddress, string trustedEmail)
        {
            return _msoService.AddTrustedSender(emailAddress, trustedEmail);
        }

        public TrustedSenderResult RemoveTrustedSender(string emailAddress, string trustedEmail)
        {
            return _msoService.RemoveTrustedSender(emailAddress, trustedEmail);
        }

        #endregion

        #region Hold queue

        public HoldQueueItemResult GetPersonalOnHoldItems(string address, int pageSize, string nextPageToken)
        {
            return _holdQueue.GetPersonalOnHoldItems(address, pageSize, nextPageToken);
        }

        public HoldQueueItemResult GetModeratedOnHoldItems(string address, int pageSize, string nextPageToken)
        {
            return _holdQueue.GetModeratedOnHoldItems(address, pageSize, nextPageToken);
        }

        public void ReleaseHoldQueueItems(HoldQueueItem[] itemIds)
        {
            _holdQueue.ReleaseHoldQueueItems(itemIds.Select(i => i.Token).ToList());
        }

        /// <summary>
        /// Rejects without notifying the senders; RejectHoldQueueItemsWithReason lets the user
        /// choose.
        /// </summary>
        public void RejectHoldQueueItems(HoldQueueItem[] items)
        {
            _holdQueue.RejectHoldQueueItems(items.Select(i => i.Token).ToList(), false);
        }

        public void RejectHoldQueueItemsWithReason(HoldQueueItem[] items, string reason, string narrative, bool notify)
        {
            _holdQueue.RejectHoldQueueItemsWithReason(items.Select(i => i.Token).ToList(), reason, narrative, notify);
        }

        #endregion

        #region Policies and secure messages

        public Policy[] GetStationeryPolicies()
        {
            return _gatewayPolicy.GetStationeryPolicies().ToArray();
        }

        public Policy[] GetDocumentPolicies()
        {
            return _gatewayPolicy.GetDocumentPolicies().ToArray();
        }

        public SecureMessagePolicy[] GetSecureMessagePolicies()
        {
            return _gatewayPolicy.GetSecureMessagePolicies().ToArray();
        }

        public SecureMessageDetail GetSecureMessageDetail(MailXSmash mailXSmash)
        {
            return _gatewayPolicy.GetSecureMessageDetail(mailXSmash);
        }

        public SecureMessageDetail GetSecureMessageDetailFromId(string messageId)
        {
            return _gatewayPolicy.GetSecureMessageDetailFromId(messageId);
        }

        public SecureMessageDetail ExtendSecureMessageExpiryDate(string messageId, string days)
        {
            return _gatewayPolicy.ExtendSecureMessageExpiryDate(SessionId.ClientProcessId, messageId, days);
        }

        public SecureMessageDetail SetSecureMessageExpiryDate(string messageId, string dateInIso8601)
        {
            return _gatewayPolicy.SetSecureMessageExpiryDate(SessionId.ClientProcessId, messageId, dateInIso8601);
        }

        public SecureMessageDetail RecallSecureMessage(string messageId)
        {
            return _gatewayPolicy.RecallSecureMessage(SessionId.ClientProcessId, messageId);
        }

        public OnlineItemsResult GetSecureMessageSentItems(NextPageMetadata nextPageMetadata)
        {
            return _mail.GetSecureMessageSentItems(nextPageMetadata);
        }

        #endregion

        #region Spam reports

        public void ReportAsSpam(MailXSmash[] spams, ReportSpamType reportSpamType, string recipientAddress)
        {
            _msoService.ReportAsSpam(spams, reportSpamType, recipientAddress);
        }

        public void ReportAsSpamWithTokens(string[] messageTokens, ReportSpamType reportSpamType, string recipientAddress)
        {
            _msoService.ReportAsSpamWithTokens(messageTokens, reportSpamType, recipientAddress);
        }

        #endregion

        #region Messages

        public MailMessage GetMailMessage(string messageId)
        {
            return _mail.GetMessageDetailByMToken(SessionId, null, messageId);
        }

        public MailMessage GetMailMessageBySmash(MailXSmash mailXSmash, string culture)
        {
            return _mail.GetMailMessageBySmash(mailXSmash, culture);
        }

        public MailMessage DownloadRfcAttachment(string attachmentId)
        {
            return _mail.DownloadRfcAttachment(null, attachmentId);
        }

        public DeliveryMetadata GetDeliveryMetadata(string messageId, string recipient)
        {
            return _msoService.GetDeliveryMetadata(messageId, recipient);
        }

        public IEnumerable<MailMessage> GetBatchMessageDetail(IEnumerable<string> messageIdList, int previewSize)
        {
            var messages = _mail.GetBatchMessageDetail(SessionId, messageIdList, previewSize);
            return messages == null ? null : messages.ToList();
        }

        public string GetMailMessageBody(string messageId, BodyType bodyType)
        {
            return _mail.GetMessageBody(SessionId, null, messageId, bodyType);
        }

        public string SendMail(string subject, MailAddress @from, IEnumerable<MailAddress> to, IEnumerable<MailAddress> cc, IEnumerable<MailAddress> bcc, StringMap extraHeaders, string body, BodyType bodyType, IEnumerable<MailAttachment> attachments, MessageImportance importance, string conversationThreadId, string requestDeliveryReportTo, string requestReadReceiptTo)
        {
            return _mail.SendMessage(@from, subject, to, cc, bcc, extraHeaders == null ? null : extraHeaders.ToNameValueCollection(), body, bodyType, attachments,
                importance, conversationThreadId, requestDeliveryReportTo, requestReadReceiptTo);
        }

        public OnlineItemsResult GetOnlineInbox(string address, NextPageMetadata nextPageMetadata, string culture)
        {
            return _mail.ViewOnlineFolder(address, OnlineFolderKind.Inbox, nextPageMetadata, culture);
        }

        public OnlineItemsResult GetOnlineSentItems(string address, NextPageMetadata nextPageMetadata, string culture)
        {
            return _mail.ViewOnlineFolder(address, OnlineFolderKind.SentItems, nextPageMetadata, culture);
        }

        public SmartFolder[] GetSmartFolders(string emailAddress)
        {
            var folders = _msoService.GetSmartFolders(emailAddress);
            return folders == null ? null : folders.ToArray();
        }

        #endregion

        #region Legacy DN addresses

        public string TryResolveLedn(string ledn)
        {
            return _mail.TryResolveLedn(SessionId, ledn);
        }

        /// <summary>
        /// Caches the Exchange (legacy DN) address of each entry against its SMTP address.
        /// </summary>
        public void BulkMergeMailAddresses(MailAddress[] addresses)
        {
            var sessionId = SessionId;

            foreach (var address in addresses ?? new MailAddress[0])
            {
                if (address != null && !string.IsNullOrEmpty(address.ExchangeAddress) && !string.IsNullOrEmpty(address.Address))
                {
                    _persistence.CacheLegacyDn(sessionId, address.ExchangeAddress, address.Address);
                }
            }

            _mailAddressesMerged = true;
        }

        /// <summary>
        /// True until the add-in has merged its addresses on this connection, so each add-in
        /// start refreshes the cache once.
        /// </summary>
        public bool NeedsMailAddressesRefresh()
        {
            return !_mailAddressesMerged;
        }

        #endregion

        #region Branding, rejected and bounced mail

        public BrandingItem[] GetBranding(string brandingSet)
        {
            var items = _msoService.GetBrandingItems(brandingSet);
            return items == null ? null : items.ToArray();
        }

        public byte[] GetBrandingImage(string brandingSet, BrandingItem brandingItem)
        {
            return _msoService.GetBrandingImage(brandingSet, brandingItem);
        }

        public RejectionItemsResult GetRejectedMessages(string emailAddress, int pageSize, string nextPageToken)
        {
            return _msoService.GetRejectedMessages(emailAddress, pageSize, nextPageToken);
        }

        public BouncedItemsResult GetBouncedMessages(string emailAddress, int pageSize, string nextPageToken)
        {
            return _msoService.GetBouncedMessages(emailAddress, pageSize, nextPageToken);
        }

        #endregion

        #region Feedback

        /// <summary>
        /// Mails the user's feedback, with the latest logs when asked, to the feedback recipients.
        /// </summary>
        public void SendFeedback(MailAddress from, string caseReference, string comment, bool includeLatestLogs, MailAttachment[] extraAttachments)
        {
            new FeedbackSubmitter(_mail, Config).Submit(from, caseReference, comment, includeLatestLogs, extraAttachments);
        }

        public bool SendGenericFeedback(UserFeedback feedback)
        {
            return _msoService.SendFeedback(feedback);
        }

        #endregion
    }
}
