using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Linq;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Model;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    public class ClientCapabilitiesRaw
    {
        /// <summary>
        /// Gets or sets the Active Message View
        /// </summary>
        [DataMember(Name = "ActiveMessageView")]
        public ClientCapabilityRaw ActiveMessageView { get;set; }

        /// <summary>
        /// Gets or sets the Large File Share Send
        /// </summary>
        [DataMember(Name = "Application.LargeFileSend")]
        public ClientCapabilityRaw ApplicationLargeFileSend { get;set; }

        /// <summary>
        /// Gets or sets the Mailbox Export Tool availability settings
        /// </summary>
        [DataMember(Name = "Application.MailboxExport")]
        public ClientCapabilityRaw ApplicationMailboxExport { get;set; }

        /// <summary>
        /// Gets or sets the AD Groups
        /// </summary>
        [DataMember(Name = "ADGroups")]
        public ClientCapabilityRaw AdGroups { get;set; }

        /// <summary>
        /// Gets or sets the MSO AddIn v4
        /// </summary>
        [DataMember(Name = "Application.MSO4")]
        public ClientCapabilityRaw ApplicationMso4 { get;set; }

        /// <summary>
        /// Gets or sets the Application Settings
        /// </summary>
        [DataMember(Name = "ApplicationSettings")]
        public ClientCapabilityRaw ApplicationSettings { get;set; }

        /// <summary>
        /// Gets or sets the archive in file explorer
        /// </summary>
        [DataMember(Name = "Archive.File")]
        public ClientCapabilityRaw ArchiveFile { get;set; }

        /// <summary>
        /// Gets or sets the network archive in file explorer
        /// </summary>
        [DataMember(Name = "Archive.File.Network")]
        public ClientCapabilityRaw ArchiveFileNetwork { get;set; }

        /// <summary>
        /// Gets or sets the user's archive in file explorer
        /// </summary>
        [DataMember(Name = "Archive.File.User")]
        public ClientCapabilityRaw ArchiveFileUser { get;set; }

        /// <summary>
        /// Gets or sets the archive folders
        /// </summary>
        [DataMember(Name = "Archive.Folders")]
        public ClientCapabilityRaw ArchiveFolders { get;set; }

        /// <summary>
        /// Gets or sets the archive folders full view
        /// </summary>
        [DataMember(Name = "Archive.Folders.Fullview")]
        public ClientCapabilityRaw ArchiveFoldersFullview { get;set; }

        /// <summary>
        /// Gets or sets the archive folders live view
        /// </summary>
        [DataMember(Name = "Archive.Folders.Liveview")]
        public ClientCapabilityRaw ArchiveFoldersLiveview { get;set; }

        /// <summary>
        /// Gets or sets the Folder Retention Policies
        /// </summary>
        [DataMember(Name = "Archive.Retention.Folder")]
        public ClientCapabilityRaw ArchiveRetentionFolder { get;set; }

        /// <summary>
        /// Gets or sets the search tool
        /// </summary>
        [DataMember(Name = "Archive.Search")]
        public ClientCapabilityRaw ArchiveSearch { get;set; }

        /// <summary>
        /// Gets or sets the search tool basic view
        /// </summary>
        [DataMember(Name = "Archive.Search.Basic")]
        public ClientCapabilityRaw ArchiveSearchBasic { get;set; }

        /// <summary>
        /// Gets or sets the advanced search tool
        /// </summary>
        [DataMember(Name = "Archive.Search.Builder")]
        public ClientCapabilityRaw ArchiveSearchBuilder { get;set; }

        /// <summary>
        /// Gets or sets to show the Search In Context
        /// </summary>
        [DataMember(Name = "Archive.Search.Context")]
        public ClientCapabilityRaw ArchiveSearchContext { get;set; }

        /// <summary>
        /// Gets or sets the Search Export
        /// </summary>
        [DataMember(Name = "Archive.Search.Export")]
        public ClientCapabilityRaw ArchiveSearchExport { get;set; }

        /// <summary>
        /// Gets or sets the search tool favourite section
        /// </summary>
        [DataMember(Name = "Archive.Search.Favourite")]
        public ClientCapabilityRaw ArchiveSearchFavourite { get;set; }

        /// <summary>
        /// Gets or sets the search tool logs
        /// </summary>
        [DataMember(Name = "Archive.Search.Logs")]
        public ClientCapabilityRaw ArchiveSearchLogs { get;set; }

        /// <summary>
        /// Gets or sets the search tool management
        /// </summary>
        [DataMember(Name = "Archive.Search.Manage")]
        public ClientCapabilityRaw ArchiveSearchManage { get;set; }

        /// <summary>
        /// Gets or sets the search tool quick search view
        /// </summary>
        [DataMember(Name = "Archive.Search.Quick")]
        public ClientCapabilityRaw ArchiveSearchQuick { get;set; }

        /// <summary>
        /// Gets or sets the search tool recent searches list
        /// </summary>
        [DataMember(Name = "Archive.Search.Recent")]
        public ClientCapabilityRaw ArchiveSearchRecent { get;set; }

        /// <summary>
        /// Gets or sets the Search SmartTags
        /// </summary>
        [DataMember(Name = "Archive.Search.SmartTags")]
        public ClientCapabilityRaw ArchiveSearchSmartTags { get;set; }

        /// <summary>
        /// Gets or sets the Search Logs can be shown for the user
        /// </summary>
        [DataMember(Name = "Archive.Search.ViewLogs")]
        public ClientCapabilityRaw ArchiveSearchViewLogs { get;set; }

        /// <summary>
        /// Gets or sets the archive client is supported by the Evrania Service for archive client using Exchange 2007 SP3 or later, and Exchange 2010 SP2 or
        /// </summary>
        [DataMember(Name = "Archive.Services.Exchange")]
        public ClientCapabilityRaw ArchiveServicesExchange { get;set; }

        /// <summary>
        /// Gets or sets the archive stubbing
        /// </summary>
        [DataMember(Name = "Archive.Stubbing")]
        public ClientCapabilityRaw ArchiveStubbing { get;set; }

        /// <summary>
        /// Gets or sets the Change Password in Options tab
        /// </summary>
        [DataMember(Name = "Common.Options.ChangePassword")]
        public ClientCapabilityRaw CommonOptionsChangePassword { get;set; }

        /// <summary>
        /// Gets or sets the Credentials Profile List
        /// </summary>
        [DataMember(Name = "Common.Options.Credentials")]
        public ClientCapabilityRaw CommonOptionsCredentials { get;set; }

        /// <summary>
        /// Gets or sets the Connection Settings Permision Read - API
        /// </summary>
        [DataMember(Name = "Common.Options.Network.Read")]
        public ClientCapabilityRaw CommonOptionsNetworkRead { get;set; }

        /// <summary>
        /// Gets or sets the Connection Settings Permision Update - API
        /// </summary>
        [DataMember(Name = "Common.Options.Network.Update")]
        public ClientCapabilityRaw CommonOptionsNetworkUpdate { get;set; }

        /// <summary>
        /// Gets or sets the update of the client to the latest version
        /// </summary>
        [DataMember(Name = "Common.Update")]
        public ClientCapabilityRaw CommonUpdate { get;set; }

        /// <summary>
        /// Gets or sets the update of the client to the latest version, without update Evrania Outlook addin
        /// </summary>
        [DataMember(Name = "Common.Update.Manual")]
        public ClientCapabilityRaw CommonUpdateManual { get;set; }

        /// <summary>
        /// Gets or sets the production of email messages for continuity
        /// </summary>
        [DataMember(Name = "Continuity.Enable")]
        public ClientCapabilityRaw ContinuityEnable { get;set; }

        /// <summary>
        /// Gets or sets the production of email messages for continuity determined by the administrator.
        /// </summary>
        [DataMember(Name = "Continuity.Enable.Admin")]
        public ClientCapabilityRaw ContinuityEnableAdmin { get;set; }

        /// <summary>
        /// Gets or sets the production of email messages for continuity determined by administration of client settings.
        /// </summary>
        [DataMember(Name = "Continuity.Enable.Auto")]
        public ClientCapabilityRaw ContinuityEnableAuto { get;set; }

        /// <summary>
        /// Gets or sets the Global Signal to client about Processing Engine Availability/Outage
        /// </summary>
        [DataMember(Name = "Continuity.GlobalPause")]
        public ClientCapabilityRaw ContinuityGlobalPause { get;set; }

        /// <summary>
        /// Gets or sets the production of email messages for continuity using the mailbox folders
        /// </summary>
        [DataMember(Name = "Continuity.Mailbox")]
        public ClientCapabilityRaw ContinuityMailbox { get;set; }

        /// <summary>
        /// Gets or sets the send email messages from mailbox continuity sent items
        /// </summary>
        [DataMember(Name = "Continuity.Mailbox.ReceivedItems")]
        public ClientCapabilityRaw ContinuityMailboxReceivedItems { get;set; }

        /// <summary>
        /// Gets or sets the receive email messages from mailbox continuity sent items
        /// </summary>
        [DataMember(Name = "Continuity.Mailbox.SentItems")]
        public ClientCapabilityRaw ContinuityMailboxSentItems { get;set; }

        /// <summary>
        /// Gets or sets the monitoring of message sent to Evrania Continuity as a result of administrative action.
        /// </summary>
        [DataMember(Name = "Continuity.Monitor.Admin")]
        public ClientCapabilityRaw ContinuityMonitorAdmin { get;set; }

        /// <summary>
        /// Gets or sets the monitoring of message sent to Evrania Continuity as a result of client setting being turned on.
        /// </summary>
        [DataMember(Name = "Continuity.Monitor.Auto")]
        public ClientCapabilityRaw ContinuityMonitorAuto { get;set; }

        /// <summary>
        /// Gets or sets the monitoring of messages sent to Evrania Continuity as a result of the user taking action on Gateway(not consider for R2015)
        /// </summary>
        [DataMember(Name = "Continuity.Monitor.User")]
        public ClientCapabilityRaw ContinuityMonitorUser { get;set; }

        /// <summary>
        /// Gets or sets the Attachment Management
        /// </summary>
        [DataMember(Name = "Gateway.AttachmentTrust")]
        public ClientCapabilityRaw GatewayAttachmentTrust { get;set; }

        /// <summary>
        /// Gets or sets the Block Tab
        /// </summary>
        [DataMember(Name = "Gateway.Block")]
        public ClientCapabilityRaw GatewayBlock { get;set; }

        /// <summary>
        /// Gets or sets the Block Address
        /// </summary>
        [DataMember(Name = "Gateway.Block.Address")]
        public ClientCapabilityRaw GatewayBlockAddress { get;set; }

        /// <summary>
        /// Gets or sets the Domain Block
        /// </summary>
        [DataMember(Name = "Gateway.Block.Domain")]
        public ClientCapabilityRaw GatewayBlockDomain { get;set; }

        /// <summary>
        /// Gets or sets the "Managing Blocked and Permitted Senders" URL Block
        /// </summary>
        [DataMember(Name = "Gateway.Block.ManagedSenders")]
        public ClientCapabilityRaw GatewayBlockManagedSenders { get;set; }

        /// <summary>
        /// Gets or sets the Block Spam/Report as Spam button on message to sender
        /// </summary>
        [DataMember(Name = "Gateway.Block.ReportSpam")]
        public ClientCapabilityRaw GatewayBlockReportSpam { get;set; }

        /// <summary>
        /// Gets or sets the OneButtonExperience button is visible or not
        /// </summary>
        [DataMember(Name = "Gateway.SpamPhishing.OneButtonExperience")]
        public ClientCapabilityRaw GatewaySpamPhishingOneButtonExperience { get;set; }

        /// <summary>
        /// Gets or sets the Gateway On-Hold Items
        /// </summary>
        [DataMember(Name = "Gateway.OnHoldItems")]
        public ClientCapabilityRaw GatewayOnHoldItems { get;set; }

        /// <summary>
        /// Gets or sets the Gateway On-Hold Items Block
        /// </summary>
        [DataMember(Name = "Gateway.OnHoldItems.Block")]
        public ClientCapabilityRaw GatewayOnHoldItemsBlock { get;set; }

        /// <summary>
        /// Gets or sets the Gateway On-Hold Items Moderation
        /// </summary>
        [DataMember(Name = "Gateway.OnHoldItems.Moderated")]
        public ClientCapabilityRaw GatewayOnHoldItemsModerated { get;set; }

        /// <summary>
        /// Gets or sets the Gateway On-Hold Items Personal
        /// </summary>
        [DataMember(Name = "Gateway.OnHoldItems.Personal")]
        public ClientCapabilityRaw GatewayOnHoldItemsPersonal { get;set; }

        /// <summary>
        /// Gets or sets the Gateway On-Hold Release
        /// </summary>
        [DataMember(Name = "Gateway.OnHoldItems.Release")]
        public ClientCapabilityRaw GatewayOnHoldItemsRelease { get;set; }

        /// <summary>
        /// Gets or sets the Permit Address
        /// </summary>
        [DataMember(Name = "Gateway.Permit.Address")]
        public ClientCapabilityRaw GatewayPermitAddress { get;set; }

        /// <summary>
        /// Gets or sets the Permit Domain
        /// </summary>
        [DataMember(Name = "Gateway.Permit.Domain")]
        public ClientCapabilityRaw GatewayPermitDomain { get;set; }

        /// <summary>
        /// Gets or sets the Track Email
        /// </summary>
        [DataMember(Name = "Gateway.Track")]
        public ClientCapabilityRaw GatewayTrack { get;set; }

        /// <summary>
        /// Gets or sets the Track Email bounce massages
        /// </summary>
        [DataMember(Name = "Gateway.Transfer.BounceView")]
        public ClientCapabilityRaw GatewayTransferBounceView { get;set; }

        /// <summary>
        /// Gets or sets the Viewing rejects massages
        /// </summary>
        [DataMember(Name = "Gateway.Transfer.RejectionView")]
        public ClientCapabilityRaw GatewayTransferRejectionView { get;set; }

        /// <summary>
        /// Gets or sets the Attachments Convert
        /// </summary>
        [DataMember(Name = "Gateway.Transport.Attachments.Convert")]
        public ClientCapabilityRaw GatewayTransportAttachmentsConvert { get;set; }

        /// <summary>
        /// Gets or sets the Attachments Metadata
        /// </summary>
        [DataMember(Name = "Gateway.Transport.Attachments.Metadata")]
        public ClientCapabilityRaw GatewayTransportAttachmentsMetadata { get;set; }

        /// <summary>
        /// Gets or sets the Attachments Strip Link
        /// </summary>
        [DataMember(Name = "Gateway.Transport.Attachments.StripLink")]
        public ClientCapabilityRaw GatewayTransportAttachmentsStripLink { get;set; }

        /// <summary>
        /// Gets or sets the Allow to use CCM
        /// </summary>
        [DataMember(Name = "Gateway.Transport.CCM")]
        public ClientCapabilityRaw GatewayTransportCcm { get;set; }

        /// <summary>
        /// Gets or sets the Allow to use CCM with the latest API available
        /// </summary>
        [DataMember(Name = "Gateway.Transport.CCM.V2")]
        public ClientCapabilityRaw GatewayTransportCcmV2 { get;set; }

        /// <summary>
        /// Gets or sets the Transport Secure
        /// </summary>
        [DataMember(Name = "Gateway.Transport.Secure")]
        public ClientCapabilityRaw GatewayTransportSecure { get;set; }

        /// <summary>
        /// Gets or sets the Message Control Enforcement
        /// </summary>
        [DataMember(Name = "Gateway.Transport.Secure.Enforce")]
        public ClientCapabilityRaw GatewayTransportSecureEnforce { get;set; }

        /// <summary>
        /// Gets or sets the Message Control Opportunistic TLS
        /// </summary>
        [DataMember(Name = "Gateway.Transport.Secure.Opportunistic")]
        public ClientCapabilityRaw GatewayTransportSecureOpportunistic { get;set; }

        /// <summary>
        /// Gets or sets the Gateway Transport Stationery
        /// </summary>
        [DataMember(Name = "Gateway.Transport.Stationery")]
        public ClientCapabilityRaw GatewayTransportStationery { get;set; }

        /// <summary>
        /// The key has no "Gateway.Transport." prefix even though the property name does; keep the
        /// key exactly as the service sends it.
        /// </summary>
        [DataMember(Name = "Stationery.AllowNoStationery")]
        public ClientCapabilityRaw GatewayTransportAllowNoStationery { get;set; }

        /// <summary>
        /// The key has no dotted group. Like every member here it arrives as a name and enabled
        /// pair, and it is null when the service omits it.
        /// </summary>
        [DataMember(Name = "PackageInfo")]
        public ClientCapabilityRaw PackageInfo { get;set; }

        /// <summary>
        /// Gets or sets the Email Security Alert banner
        /// </summary>
        [DataMember(Name = "Security")]
        public ClientCapabilityRaw Security { get;set; }

        /// <summary>
        /// Gets or sets the Email Security
        /// </summary>
        [DataMember(Name = "Security.Ttp")]
        public ClientCapabilityRaw SecurityTtp { get;set; }

        /// <summary>
        /// Gets or sets the Preview feature
        /// </summary>
        [DataMember(Name = "Security.Ttp.ProtectedPreview")]
        public ClientCapabilityRaw SecurityTtpProtectedPreview { get;set; }

        /// <summary>
        /// Gets or sets the Suspicious message banner for old POC
        /// </summary>
        [DataMember(Name = "Security.Ttp.Ip.SuspiciousMessageBanner")]
        public ClientCapabilityRaw PocSecurityTtpIpSuspiciousMessageBanner { get;set; }

        /// <summary>
        /// Gets or sets the Attachments Protection: Enable caution dialog on replyand forward
        /// </summary>
        [DataMember(Name = "Security.Ttp.Ip.EnableWarnOnReplyForward")]
        public ClientCapabilityRaw SecurityTtpIpEnableWarnOnReplyForward { get;set; }

        /// <summary>
        /// Gets or sets the Attachments Protection: Allow users to use Reply or Forward
        /// </summary>
        [DataMember(Name = "Security.Ttp.Ip.EnableUserReplyForward")]
        public ClientCapabilityRaw SecurityTtpIpEnableUserReplyForward { get;set; }

        /// <summary>
        /// Gets or sets the POC Security Targeted Threat Protection - Impersonation Protection
        /// </summary>
        [DataMember(Name = "Poc.Security.Ttp.Ip.Recipient.Validation")]
        public ClientCapabilityRaw PocSecurityTtpIpRecipientValidation { get;set; }

        /// <summary>
        /// Gets or sets the POC Security Targeted Threat Protection - Impersonation Protection: Recipient Validation - Spoof Email DisplayName
        /// </summary>
        [DataMember(Name = "Poc.Security.Ttp.Ip.Recipient.Validation.EmailDisplayName")]
        public ClientCapabilityRaw PocSecurityTtpIpRecipientValidationEmailDisplayName { get;set; }

        /// <summary>
        /// Gets or sets the POC Security Targeted Threat Protection - Impersonation Protection: Recipient Validation - EmailPrefix
        /// </summary>
        [DataMember(Name = "Poc.Security.Ttp.Ip.Recipient.Validation.EmailPrefix")]
        public ClientCapabilityRaw PocSecurityTtpIpRecipientValidationEmailPrefix { get;set; }

        /// <summary>
        /// Gets or sets the POC Security Targeted Threat Protection - Impersonation Protection: Recipient Validation - AccountProfile
        /// </summary>
        [DataMember(Name = "Poc.Security.Ttp.Ip.Recipient.Validation.AccountProfile")]
        public ClientCapabilityRaw PocSecurityTtpIpRecipientValidationAccountProfile { get;set; }

        /// <summary>
        /// Gets or sets the POC Security Targeted Threat Protection - Impersonation Protection: Recipient Validation - New Reply Recipient
        /// </summary>
        [DataMember(Name = "Poc.Security.Ttp.Ip.Recipient.Validation.NewReplyRecipient")]
        public ClientCapabilityRaw PocSecurityTtpIpRecipientValidationNewReplyRecipient { get;set; }

        /// <summary>
        /// Gets or sets the POC Security Targeted Threat Protection - Impersonation Protection: Slider and Buttons Feedback
        /// </summary>
        [DataMember(Name = "Poc.Security.Ttp.Ip.Feedback")]
        public ClientCapabilityRaw PocSecurityTtpIpFeedback { get;set; }

        /// <summary>
        /// Gets or sets the POC Security Targeted Threat Protection - Impersonation Protection: Recipient Validation - Chameleon
        /// </summary>
        [DataMember(Name = "Poc.Security.Ttp.Ip.Chameleon")]
        public ClientCapabilityRaw PocSecurityTtpIpChameleon { get;set; }

        /// <summary>
        /// Gets or sets the POC Security Targeted Threat Protection - Impersonation Protection: WarnOnReply
        /// </summary>
        [DataMember(Name = "Poc.Security.Ttp.Ip.WarnOnReply")]
        public ClientCapabilityRaw PocSecurityTtpIpWarnOnReply { get;set; }

        /// <summary>
        /// Gets or sets the POC Security Targeted Threat Protection - Impersonation Protection: Move Suspicious Message
        /// </summary>
        [DataMember(Name = "Poc.Security.Ttp.Ip.MoveSuspiciousMessage")]
        public ClientCapabilityRaw PocSecurityTtpIpMoveSuspiciousMessage { get;set; }

        /// <summary>
        /// Gets or sets the POC Security Targeted Threat Protection - URL Protection: Scan Non-TTP URL
        /// </summary>
        [DataMember(Name = "Poc.Security.Ttp.Url.ScanNonTtpUrl")]
        public ClientCapabilityRaw PocSecurityTtpUrlScanNonTtpUrl { get;set; }

        /// <summary>
        /// Gets or sets the POC Security Targeted Threat Protection - URL Protection: Scan Rewritten URL
        /// </summary>
        [DataMember(Name = "Poc.Security.Ttp.Url.ScanRewrittenUrl")]
        public ClientCapabilityRaw PocSecurityTtpUrlScanRewrittenUrl { get;set; }

        /// <summary>
        /// Gets or sets the POC Security Targeted Threat Protection - URL Protection: Scan Before Send
        /// </summary>
        [DataMember(Name = "Poc.Security.Ttp.Url.ScanBeforeSend")]
        public ClientCapabilityRaw PocSecurityTtpUrlScanBeforeSend { get;set; }

        /// <summary>
        /// Gets or sets the POC Security Targeted Threat Protection - URL Protection: Preview Short URL
        /// </summary>
        [DataMember(Name = "Poc.Security.Ttp.Url.PreviewShortUrl")]
        public ClientCapabilityRaw PocSecurityTtpUrlPreviewShortUrl { get;set; }

        /// <summary>
        /// Gets or sets the POC Security Targeted Threat Protection: URL Protection: Auto Enrol
        /// </summary>
        [DataMember(Name = "Poc.Security.Ttp.Url.AutoEnrolment")]
        public ClientCapabilityRaw PocSecurityTtpUrlAutoEnrolment { get;set; }

        /// <summary>
        /// Gets or sets the POC Security Targeted Threat Protection: URL Protection: Warn On Click
        /// </summary>
        [DataMember(Name = "Poc.Security.Ttp.Url.WarnOnClick")]
        public ClientCapabilityRaw PocSecurityTtpUrlWarnOnClick { get;set; }

        /// <summary>
        /// Gets or sets the POC Security Targeted Threat Protection - Attachment Protection: Rescan Attachment
        /// </summary>
        [DataMember(Name = "Poc.Security.Ttp.Ap.RescanAttachment")]
        public ClientCapabilityRaw PocSecurityTtpApRescanAttachment { get;set; }

        /// <summary>
        /// Gets or sets the POC Security Targeted Threat Protection - Attachment Protection: Release In EndUser App
        /// </summary>
        [DataMember(Name = "Poc.Security.Ttp.Ap.ReleaseInEndUserApp")]
        public ClientCapabilityRaw PocSecurityTtpApReleaseInEndUserApp { get;set; }

        /// <summary>
        /// Gets or sets the POC Security Targeted Threat Protection - Attachment Protection: Replace InLine Attachment
        /// </summary>
        [DataMember(Name = "Poc.Security.Ttp.Ap.ReplaceInlineAttachment")]
        public ClientCapabilityRaw PocSecurityTtpApReplaceInlineAttachment { get;set; }

        /// <summary>
        /// Gets or sets the POC Security Targeted Threat Protection - User Awareness: Sender Highlight
        /// </summary>
        [DataMember(Name = "Poc.Security.Ttp.Ua.HighlightSender")]
        public ClientCapabilityRaw PocSecurityTtpUaHighlightSender { get;set; }

        /// <summary>
        /// Gets or sets the POC Security Targeted Threat Protection - User Awareness: Highlight Failed Message
        /// </summary>
        [DataMember(Name = "Poc.Security.Ttp.Ua.HighlightFailedMessage")]
        public ClientCapabilityRaw PocSecurityTtpUaHighlightFailedMessage { get;set; }

        /// <summary>
        /// Gets or sets the POC Security Targeted Threat Protection - Message Recall
        /// </summary>
        [DataMember(Name = "Poc.Security.Ttp.MessageRecall")]
        public ClientCapabilityRaw PocSecurityTtpMessageRecall { get;set; }

        /// <summary>
        /// Gets or sets the POC Security Targeted Threat Protection - Force traffic to the API
        /// </summary>
        [DataMember(Name = "Poc.Security.Ttp.ForceTrafficThroughApi")]
        public ClientCapabilityRaw PocSecurityTtpForceTrafficThroughApi { get;set; }

        /// <summary>
        /// Gets or sets the POC Security Targeted Threat Protection - ADLP Message Banner
        /// </summary>
        [DataMember(Name = "Poc.Security.Adlp.MessageBanner")]
        public ClientCapabilityRaw PocSecurityAdlpMessageBanner { get;set; }
    }
}
