using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Evrania.Services.Outlook.Extension.ArchiveSearch;
using Evrania.Services.Outlook.Extension.Capabilities;
using Evrania.Services.Windows.Interfaces;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.ArchiveFolders;
using Evrania.Services.Windows.Interfaces.Data.ArchiveQuery;
using Evrania.Services.Windows.Interfaces.Data.Authentication;
using Evrania.Services.Windows.Interfaces.Data.LargeFileSend;
using Policy = Evrania.Services.Windows.Interfaces.Data.Policy;

namespace Evrania.Services.Outlook.Extension.Server.Interfaces
{
    /// <summary>
    /// The faces of <see cref="ServiceAgent"/>: each groups the members one kind of caller needs, so a caller can be
    /// handed the one face it uses (the submitters take <see cref="IServiceAgentManagedSendersManager"/>, the
    /// attachment code <see cref="IServiceAgentMessageRetriever"/>).
    /// </summary>
    public interface IServiceAgentCapabilityRequester
    {
        ExtensionCapabilities GetCapabilities(ExtensionCapabilities fallback = null);
        bool SupportsAuthMethod(AuthMethodType type);
    }

    public interface IServiceAgentAuthenticator
    {
        AuthState AuthState { get; }
        bool LoginInProgress { get; }
        AuthState Login();
        void Login(AuthMethodType method, string password, string verificationCode);
        TestLoginResult TestLogin(AuthMethodType method, string password, string verificationCode, string samlKey);
        void SaveLoginCredentials(AuthMethodType method);
        void LoginWithSso(string samlKey);
        SingleSignOnData GetSingleSignOnData();
        void ChangePassword(string oldpass, string newpass);
        PasswordRules GetPasswordRules();
        AuthMethod[] GetCredentialStoreState();
    }

    public interface IServiceAgentNetworkConfigurator
    {
        WebProxySettings GetNetworkSettings();
        void SetNetworkSettings(WebProxySettings settings);
    }

    public interface IServiceAgentUpdater
    {
        LatestVersion GetLatestVersion();
        string GetDownloadedInstallerUpdatePath();
    }

    public interface IServiceAgentManagedSendersManager
    {
        System.Globalization.CultureInfo OfficeCultureInfo { get; }
        IEnumerable<string> GetInternalDomains();
        IEnumerable<ManagedSource> AddManagedSenders(string emailAddress, IEnumerable<ManagedSource> items);
        void DeleteManagedSenders(string emailAddress, IEnumerable<ManagedSource> items);
        Task ReportAsSpamAsync(IEnumerable<MailXSmash> messages, ReportSpamType reportSpamType, string recipientAddress, CancellationToken ct);
        Task ReportAsSpamAsync(IEnumerable<string> messageTokens, ReportSpamType reportSpamType, string recipientAddress, CancellationToken ct);
    }

    public interface IServiceAgentStatus
    {
        bool IsServiceInitialised { get; }
        bool IsServiceFunctional { get; }
        bool IsUserAuthenticated { get; }
        bool IsCloudConnectionAvailable { get; }
    }

    public interface IServiceAgentCulture
    {
        System.Globalization.CultureInfo OfficeCultureInfo { get; }
    }

    public interface IServiceAgentOnHoldItemsManager
    {
        HoldQueueItemResult GetPersonalOnHoldItems(int pageSize, string nextPageToken, string address = null);
        HoldQueueItemResult GetModeratedOnHoldItems(int pageSize, string nextPageToken, string address = null);
        void ReleaseOnHoldItems(IEnumerable<HoldQueueItem> items);
        void RejectOnHoldItems(IEnumerable<HoldQueueItem> items);
        void RejectOnHoldItems(IEnumerable<HoldQueueItem> items, string reasonCode, string narrative, bool notify);
    }

    public interface IServiceAgentMessageRetriever
    {
        System.IO.Stream GetMailMessageAttachment(string attachmentid, bool isEncrypted = false);
    }

    public interface IServiceAgentMailApplicationProvider
    {
        IMailApplication MailApplication { get; set; }
    }

    public interface IServiceAgentMessageHandler
    {
        string SendMail(string subject, IEnumerable<MailAddress> to, IEnumerable<MailAddress> cc, IEnumerable<MailAddress> bcc,
            string body, BodyType bodyType, IEnumerable<MailAttachment> attachments);
        string UploadAttachment(System.IO.Stream uploadStream, MailAttachment metadata);
    }

    public interface IServiceAgentArchiveSearcher
    {
        QueryResult Search(string query, string name, NextPageMetadata nextPageMetadata, bool recent = true);
        QueryResult SearchSecureMessages(string query, string name, NextPageMetadata nextPageMetadata);
    }

    public interface IServiceAgentArchiveSearchManager
    {
        IEnumerable<RetainedQuery> GetRetainedQueries(RetainType retain);
        RetainedQuery SaveRetainedQuery(string name, string xquery, RetainType retain = RetainType.Save);
        void RemoveRetainedQuery(string id);
        RetainedQuery RetainedQueryExists(string name, RetainType retain);
        void ClearRecentQueries();
    }

    public interface IServiceAgentOnlineItemsManager
    {
        OnlineItemsResult GetOnlineInbox(NextPageMetadata nextPageMetadata, string address = null);
        OnlineItemsResult GetOnlineSentItems(NextPageMetadata nextPageMetadata, string address = null);
        OnlineItemsResult GetSecureMessageSentItems(NextPageMetadata nextPageMetadata);
    }

    /// <summary>
    /// Sends feedback; also implemented by the add-in's mail feedback provider.
    /// </summary>
    public interface IFeedbackProvider
    {
        bool CanSendLogs { get; }
        void SubmitFeedback(string intent, string comment, bool includeLogs);
        void SubmitFeedback(string caseReference, string comment, bool includeLogs, MailAttachment[] attachments);
        string UploadAttachment(System.IO.Stream uploadStream, MailAttachment metadata);
    }

    public interface IServiceAgentPolicyRequestor
    {
        Policy[] GetStationaryPolicies();
        Policy[] GetDocumentPolicies();
        SecureMessagePolicy[] GetSecureMessagePolicies();
    }

    public interface IServiceAgentArchiveSearchExporter
    {
        IEnumerable<MailMessage> GetBatchMailMessages(IEnumerable<string> messageIdList, int previewSize = 100);
        MailMessage GetMailMessage(string messageid);
    }

    public interface IServiceAgentArchiveSearchFacilitiesConsumer
    {
        IEnumerable<SmartFolder> GetSmartFolders(string emailAddress);
        IEnumerable<MailAddress> GetRecentContacts();
        Task<IEnumerable<MailAddress>> GetContactsAsync(ContactQuery contactQuery, CancellationToken cancellationToken);
    }

    public interface IServiceAgentLargeFileSendManager
    {
        IEnumerable<LfsSentItem> GetLfsSentItems();
        IEnumerable<LfsMessageUploadStatus> GetLfsActiveUploads();
        IEnumerable<LfsMessageUploadStatus> GetLfsQueuedUploads();
        IEnumerable<LfsMessageUploadStatus> GetLfsFailedItems();
        bool CancelLfsActiveItem(long Id);
        void ExpireLfsSentItem(string itemId);
        void ExtendLfsSentItem(string itemId, DateTime expiryDate);
        void ResendLfsCancelledItem(long Id);
        void DeleteLfsCancelledItem(long Id);
        LargeFileShareSettings GetLfsConfig();
        bool LfsEnableQueuedItems(bool enable);
        bool IsLfsMessageQueueEnable();
    }

    public interface IServiceAgentArchiveFoldersManager
    {
        ArchiveFoldersFolderResult GetCompleteFolderTree(string emailAddress, bool full);
        ArchiveFoldersFolderResult GetFolderForStore(string emailAddress, bool full, string folderId);
        ArchiveFoldersMessageResult GetItemsForFolder(string accountAddress, bool full, string folderId, long offset, long count, ArchiveFoldersMessageSortField sortField);
        void SaveFavouriteFolder(string emailAddress, string folderPath, string name);
        void DeleteFavouriteFolder(string emailAddress, string folderPath);
        void DeleteAllFavourites(string emailAddress);
        ArchiveFoldersFavouriteResult GetArchiveFoldersFavourites(string emailAddress);
    }

    public interface IServiceAgentSettings
    {
        string GetSetting(string key, string fallback = null);
        string GetSetting(OptionScope scope, string key, string fallback = null);
        void SetSetting(string key, string value);
        void SetSetting(OptionScope scope, string key, string value);
    }

    public interface IServiceAgentBounceAndReject
    {
        RejectionItemsResult GetRejectedMessages(string emailAddress, int pageSize, string nextPageToken);
        BouncedItemsResult GetBouncedMessages(string emailAddress, int pageSize, string nextPageToken);
    }
}
