/*
 * Declares the WCF service contract a client uses to call a Windows service for sign-in, options
 * and proxy settings, sender lists, held and rejected mail, secure messages, mail reading and
 * sending, archive folders, search, large-file sends, help, branding, password reset, URL checks
 * and analytics. Nothing runs here: each member only fixes an operation's wire name, parameters,
 * reply and the typed faults it may return, and the behaviour lives in the class that implements
 * it. The contract is duplex, with IOutlookCallback as the callback side. Most operations declare
 * MswFault, and many also declare AuthenticationFault and McFault, so callers catch
 * FaultException<T> for those types. The two TrackEvent overloads get the distinct wire names
 * TrackEvent and TrackEvents, because WCF needs every operation name in a contract to be unique.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.ArchiveFolders;
using Evrania.Services.Windows.Interfaces.Data.ArchiveQuery;
using Evrania.Services.Windows.Interfaces.Data.Authentication;
using Evrania.Services.Windows.Interfaces.Data.LargeFileSend;
using Evrania.Services.Windows.Interfaces.Data.Ttp;
using Evrania.Services.Windows.Interfaces.Faults;
using MailAddress = Evrania.Services.Windows.Interfaces.Data.MailAddress;
using MailAttachment = Evrania.Services.Windows.Interfaces.Data.MailAttachment;
using Policy = Evrania.Services.Windows.Interfaces.Data.Policy;

namespace Evrania.Services.Windows.Interfaces
{
	#region OutlookService
	/// <summary>
	/// CallbackContract makes the contract duplex. The service can call IOutlookCallback methods on
	/// the connected client, so the client needs a binding that supports callbacks and must build
	/// its proxy with an instance context that implements the callback interface.
	/// </summary>
	[ServiceContract(CallbackContract = typeof(IOutlookCallback))]
	public interface IOutlookService
	{
		/// <summary>
		/// No FaultContract is declared here. An exception thrown by the service therefore reaches
		/// the caller as a plain FaultException rather than a typed fault, and on a sessionful
		/// channel it can leave the channel faulted.
		/// </summary>
		[OperationContract]
		void SetProductInfo(string productName, string productVersionName, string outlookCultureName);

		/// <summary>
		/// Only MswFault is declared. If this operation fails during authentication, that failure
		/// cannot come back as a typed AuthenticationFault, unlike the operations that list all
		/// three fault types.
		/// </summary>
		[FaultContract(typeof(MswFault))]
		[OperationContract]
		void SendFeedback(MailAddress from, string caseReference, string comment, bool includeLatestLogs, MailAttachment[] extraAttachments);

		[FaultContract(typeof(MswFault))]
		[OperationContract]
		string TryResolveLedn(string ledn);

		/// <summary>
		/// The order of the FaultContract attributes has no effect. Each one adds a fault type to
		/// the operation description, and removing one changes what generated client proxies can
		/// catch as a typed fault.
		/// </summary>
		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		UserEnvironment AuthenticateMcService();

		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(McFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[OperationContract]
		void SetMcServiceBasicCredential(AuthMethodType method, string password, string verificationCode);

		/// <summary>
		/// All three credential inputs and the method travel together in one request. Which of them
		/// the service reads is decided by the implementation, not by the contract.
		/// </summary>
		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(McFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[OperationContract]
		TestLoginResult TestLogin(AuthMethodType method, string password, string verificationCode, string samlKey);

		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(McFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[OperationContract]
		void SaveLoginCredentials(AuthMethodType method);

		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(McFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[OperationContract]
		void SetMcServiceSsoKey(string samlKey);

		/// <summary>
		/// ChangeMcPassword declares only McFault. An MswFault or AuthenticationFault raised here
		/// is not part of the contract and arrives untyped.
		/// </summary>
		[FaultContract(typeof(McFault))]
		[OperationContract]
		void ChangeMcPassword(string currentPassword, string newPassword);

		/// <summary>
		/// Like ChangeMcPassword and GetLatestVersion, this operation declares McFault alone.
		/// </summary>
		[FaultContract(typeof(McFault))]
		[OperationContract]
		SingleSignOnData GetSingleSignOnData();

		[FaultContract(typeof(MswFault))]
		[OperationContract]
		void ResetMcAuthenticationCache();

		[FaultContract(typeof(MswFault))]
		[OperationContract]
		AuthMethod[] GetCredentialStoreState();

		[FaultContract(typeof(MswFault))]
		[OperationContract]
		AuthState GetMcAuthenticationState();

		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		SmartFolder[] GetSmartFolders(string emailAddress);

		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		McServiceStatus GetMcServiceStatus();
		/// <summary>
		/// Ping declares no faults, returns nothing and is not one-way. The caller blocks until the
		/// empty reply arrives or the binding's send timeout expires, so a successful return shows
		/// the channel round trip works.
		/// </summary>
		[OperationContract]
		void Ping();

		/// <summary>
		/// The method returns void, so the outcome is carried only by normal return or by one of
		/// the three declared faults.
		/// </summary>
		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		void CheckServiceConnectivity(bool checkAuthentication);

		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		PasswordRules GetPasswordRules();

		/// <summary>
		/// GetWebProxy declares no fault, while its setter declares MswFault and WebProxyFault.
		/// </summary>
		[OperationContract]
		WebProxySettings GetWebProxy();

		/// <summary>
		/// SetWebProxy is the only operation in the contract that declares WebProxyFault.
		/// </summary>
		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(WebProxyFault))]
		[OperationContract]
		void SetWebProxy(WebProxySettings proxy);

		/// <summary>
		/// Options are string values keyed by scope and name. The defaultValue travels to the
		/// service, so any fallback to it is applied on the service side.
		/// </summary>
		[OperationContract]
		string GetOption(OptionScope scope, string name, string defaultValue);

		/// <summary>
		/// No fault is declared, so a failure to store an option reaches the caller as an untyped
		/// fault.
		/// </summary>
		[OperationContract]
		void SetOption(OptionScope scope, string name, string value);

		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		ClientCapability[] GetCapabilities();

		[FaultContract(typeof(McFault))]
		[OperationContract]
		LatestVersion GetLatestVersion();

		/// <summary>
		/// The whole installer comes back as a single byte array in one reply message. With
		/// buffered transfer, the client binding's MaxReceivedMessageSize and array-length reader
		/// quota must allow its full size, or the call fails on the client.
		/// </summary>
		[FaultContract(typeof(MswFault))]
		[OperationContract]
		byte[] GetMsiInstallerBinary();

		/// <summary>
		/// This operation pages by start row and limit. The hold-queue, rejected and bounced
		/// operations below page by page size plus a string token instead.
		/// </summary>
		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		Data.ManagedSource[] GetTrustedSenders(string emailAddress, int startrow, int limit);

		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		TrustedSenderResult AddTrustedSender(string emailAddress, string trustedEmail);

		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		TrustedSenderResult RemoveTrustedSender(string emailAddress, string trustedEmail);

		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		Data.ManagedSource[] GetAllWhiteList(string emailAddress, BlockType[] blockTypesFilter);

		/// <summary>
		/// The Name property fixes the wire operation name. Renaming the C# method leaves existing
		/// clients working, but changing this Name breaks them.
		/// </summary>
		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract(Name = "AddWhiteListEntriesManagedSource")]
		Data.ManagedSource[] AddWhiteListEntries(string emailAddress, Data.ManagedSource[] entries);

		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		void DeleteWhitelistEntries(string accountAddress, Data.ManagedSource[] entries);

		/// <summary>
		/// The page size and token are passed to the service as given. How the token is produced
		/// and checked is up to the implementation.
		/// </summary>
		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		HoldQueueItemResult GetPersonalOnHoldItems(string address, int pageSize, string nextPageToken);

		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		HoldQueueItemResult GetModeratedOnHoldItems(string address, int pageSize, string nextPageToken);

		/// <summary>
		/// The parameter is named itemIds but carries whole HoldQueueItem objects. In WCF,
		/// parameter names become element names in the message body, so renaming a parameter
		/// changes the wire format.
		/// </summary>
		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		void ReleaseHoldQueueItems(HoldQueueItem[] itemIds);

		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		void RejectHoldQueueItems(HoldQueueItem[] items);

		/// <summary>
		/// This operation sends the same item array as RejectHoldQueueItems plus a reason, a
		/// narrative and a notify flag, all in one request.
		/// </summary>
		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		void RejectHoldQueueItemsWithReason(HoldQueueItem[] items, string reason, string narrative, bool notify);

		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		Policy[] GetStationeryPolicies();

		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		Policy[] GetDocumentPolicies();

		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		SecureMessagePolicy[] GetSecureMessagePolicies();

		/// <summary>
		/// This operation and GetSecureMessageDetailFromId return the same SecureMessageDetail.
		/// This one looks the message up from a MailXSmash; the other uses a plain message id
		/// string.
		/// </summary>
		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		SecureMessageDetail GetSecureMessageDetail(MailXSmash mailXSmash);

		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		SecureMessageDetail GetSecureMessageDetailFromId(string messageId);

		/// <summary>
		/// Both expiry operations take their value as a string, so the contract itself checks
		/// neither the day count nor the date format. Parsing and validation happen in the
		/// implementation.
		/// </summary>
		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		SecureMessageDetail ExtendSecureMessageExpiryDate(string messageId, string days);

		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		SecureMessageDetail SetSecureMessageExpiryDate(string messageId, string dateInIso8601);

		/// <summary>
		/// Each of these secure-message operations returns a SecureMessageDetail for the message id
		/// it was given.
		/// </summary>
		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		SecureMessageDetail RecallSecureMessage(string messageId);

		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		void ReportAsSpam(MailXSmash[] spams, ReportSpamType reportSpamType, string recipientAddress);

		/// <summary>
		/// This operation reports spam by string tokens. ReportAsSpam identifies messages by
		/// MailXSmash values; both take the same report type and recipient address.
		/// </summary>
		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		void ReportAsSpamWithTokens(string[] messageTokens, ReportSpamType reportSpamType, string recipientAddress);

		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		MailMessage GetMailMessage(string messageId);

		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		MailMessage GetMailMessageBySmash(MailXSmash mailXSmash, string culture);

		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		MailMessage DownloadRfcAttachment(string attachmentId);

		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		DeliveryMetadata GetDeliveryMetadata(string messageId, string recipient);

		/// <summary>
		/// IEnumerable parameters and replies are serialized as arrays. A lazily built sequence
		/// returned by the service is enumerated only while the reply is serialized, after the
		/// method has returned, so an exception at that point is not turned into a declared fault.
		/// </summary>
		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		IEnumerable<MailMessage> GetBatchMessageDetail(IEnumerable<string> messageIdList, int previewSize);

		/// <summary>
		/// The body is returned as one string in the requested BodyType.
		/// </summary>
		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		string GetMailMessageBody(string messageId, BodyType bodyType);

		/// <summary>
		/// Thirteen parameters form one request, and only MswFault is declared. The @ on from has
		/// no effect on the wire, where the parameter is still named from.
		/// </summary>
		[FaultContract(typeof(MswFault))]
		[OperationContract]
		string SendMail(string subject, MailAddress @from, IEnumerable<MailAddress> to, IEnumerable<MailAddress> cc, IEnumerable<MailAddress> bcc, StringMap extraHeaders, string body, BodyType bodyType, IEnumerable<MailAttachment> attachments, MessageImportance importance, string conversationThreadId, string requestDeliveryReportTo, string requestReadReceiptTo);

		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		UserEnvironment GetUserEnvironment();

		[FaultContract(typeof(MswFault))]
		[OperationContract]
		string Test(bool throwException);

		[FaultContract(typeof(MswFault))]
		[OperationContract]
		ContinuitySettings GetContinuitySettings();

		[FaultContract(typeof(MswFault))]
		[OperationContract]
		void BulkMergeMailAddresses(MailAddress[] addresses);

		[FaultContract(typeof(MswFault))]
		[OperationContract]
		bool NeedsMailAddressesRefresh();

		[FaultContract(typeof(MswFault))]
		[OperationContract]
		bool ToggleContinuityActive(bool active);

		[FaultContract(typeof(MswFault))]
		[OperationContract]
		void ToggleExchangeOnline(bool isOnline);

		[FaultContract(typeof(MswFault))]
		[OperationContract]
		SmashInfo GetSmashInfo(string smash);

		[FaultContract(typeof(MswFault))]
		[OperationContract]
		void NotifySmashCollectionComplete(string[] smashesCollected);

		/// <summary>
		/// IsOneWay means the call returns once the message is sent. No reply is sent, the
		/// operation must return void, and it cannot declare faults, so a service-side failure is
		/// never reported back to the caller.
		/// </summary>
		[OperationContract(IsOneWay = true)]
		void WorkOfflineChanged(bool online);

		/// <summary>
		/// The inbox, sent-items and secure sent-items operations page with a NextPageMetadata
		/// object rather than a string token. Only MswFault is declared for them.
		/// </summary>
		[FaultContract(typeof(MswFault))]
		[OperationContract]
		OnlineItemsResult GetOnlineInbox(string address, NextPageMetadata nextPageMetadata, string culture);

		[FaultContract(typeof(MswFault))]
		[OperationContract]
		OnlineItemsResult GetOnlineSentItems(string address, NextPageMetadata nextPageMetadata, string culture);

		[FaultContract(typeof(MswFault))]
		[OperationContract]
		OnlineItemsResult GetSecureMessageSentItems(NextPageMetadata nextPageMetadata);

		/// <summary>
		/// The wire names MuseSearch and MuseSearchSecure differ from the C# names Search and
		/// SearchSecureMessages. Clients built from the service description see the wire names.
		/// </summary>
		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract(Name = "MuseSearch")]
		QueryResult Search(string query, string name, NextPageMetadata nextPageMetadata, bool saveAsRecent);

		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract(Name = "MuseSearchSecure")]
		QueryResult SearchSecureMessages(string query, string name, NextPageMetadata nextPageMetadata);

		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		RetainedQuery[] GetSavedSearches(RetainType type);

		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		RetainedQuery AddSavedSearch(RetainType retainType, string name, string query);

		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		void DeleteSavedSearch(string id);

		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		void DeleteAllSavedSearches(RetainType type);

		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		MailAddress[] GetRecentContacts();

		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		IEnumerable<MailAddress> GetContacts(ContactQuery contactQuery);

		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		ArchiveFoldersFolderResult GetCompleteFolderTree(string user, bool archive);

		/// <summary>
		/// Depth is a long and parentId is a string, so the contract allows any depth value. Any
		/// range limit belongs to the implementation.
		/// </summary>
		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		ArchiveFoldersFolderResult GetArchiveFolders_Folders(string emailAddress, bool archive, string parentId, long depth);

		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		void AddArchiveFoldersFavourite(string emailAddress, string folderPath, string favouriteName);

		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		ArchiveFoldersFavouriteResult GetArchiveFoldersFavourites(string emailAddress);

		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		void DeleteArchiveFoldersFavourite(string mailbox, string folderPath);

		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		void DeleteAllArchiveFoldersFavourite(string mailbox);

		/// <summary>
		/// Offset and count are longs, unlike the int page sizes used elsewhere in the contract.
		/// The sort field is an ArchiveFoldersMessageSortField value.
		/// </summary>
		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		ArchiveFoldersMessageResult GetArchiveFoldersMessages(string emailAddress, bool archive, string parentId, long offset, long count, ArchiveFoldersMessageSortField sortField);

		/// <summary>
		/// The returned long has the same type as the id taken by ResendLargeFilesMail,
		/// CancelLargeFilesMail, DeleteLargeFilesMail and RetrieveLargeFilesMail. ExpireLfs and
		/// ExtendLfs take a string id instead.
		/// </summary>
		[FaultContract(typeof(MswFault))]
		[OperationContract]
		long SendLargeFilesMail(string subject, MailAddress from, IEnumerable<MailAddress> to, IEnumerable<MailAddress> cc, IEnumerable<MailAddress> bcc, StringMap extraHeaders, string body, BodyType bodyType, IEnumerable<LargeFileAttachmentInfo> attachments, string mailItemEntryId, LfsMetaData metaData);

		[FaultContract(typeof(MswFault))]
		[OperationContract]
		bool ResendLargeFilesMail(long id);

		[FaultContract(typeof(MswFault))]
		[OperationContract]
		IEnumerable<LfsSentItem> GetMyLfs();

		[FaultContract(typeof(MswFault))]
		[OperationContract]
		void ExpireLfs(string id);

		/// <summary>
		/// The DateTime is serialized together with its Kind. A UTC value is written with a Z
		/// suffix, a local value with its offset, and an unspecified value with no offset at all.
		/// </summary>
		[FaultContract(typeof(MswFault))]
		[OperationContract]
		void ExtendLfs(string id, DateTime expiryDate);

		[FaultContract(typeof(MswFault))]
		[OperationContract]
		IEnumerable<LfsMessageUploadStatus> GetActiveUploads();

		[FaultContract(typeof(MswFault))]
		[OperationContract]
		IEnumerable<LfsMessageUploadStatus> GetQueuedUploads();

		[FaultContract(typeof(MswFault))]
		[OperationContract]
		IEnumerable<LfsMessageUploadStatus> GetFailedUploads();

		[FaultContract(typeof(MswFault))]
		[OperationContract]
		void EnableLfsMessageQueue(bool enable);

		[FaultContract(typeof(MswFault))]
		[OperationContract]
		bool IsLfsMessageQueueEnable();

		[FaultContract(typeof(MswFault))]
		[OperationContract]
		bool CancelLargeFilesMail(long id);

		[FaultContract(typeof(MswFault))]
		[OperationContract]
		bool MessagePoolIsInitialised();

		/// <summary>
		/// The out value travels in the reply message beside the bool result. Its nullable type
		/// lets the reply carry no date.
		/// </summary>
		[FaultContract(typeof(MswFault))]
		[OperationContract]
		bool TryGetMessageSentDate(string mailItemEntryId, out DateTime? sentDate);

		[FaultContract(typeof(MswFault))]
		[OperationContract]
		void DeleteLargeFilesMail(long id);

		/// <summary>
		/// The bool result and all eight out values come back together in one reply message. The
		/// generated client proxy exposes them as out parameters in the same order.
		/// </summary>
		[FaultContract(typeof(MswFault))]
		[OperationContract]
		bool RetrieveLargeFilesMail(
			long id,
			out string subject,
			 out IEnumerable<MailAddress> to,
			 out IEnumerable<MailAddress> cc,
			 out IEnumerable<MailAddress> bcc,
			 out string body,
			  out BodyType bodyType,
			  out IEnumerable<LargeFileAttachmentInfo> attachments,
			 out LfsMetaData metaData);

		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		HelpSearchResult HelpSearch(HelpSearchParameters helpSearchParameters);

		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		HelpSearchResult GetHelpContent(string contentId, string language);

		/// <summary>
		/// The branding image is fetched separately as a byte array by passing back the branding
		/// set and a BrandingItem.
		/// </summary>
		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		BrandingItem[] GetBranding(string brandingSet);

		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		byte[] GetBrandingImage(string brandingSet, BrandingItem brandingItem);

		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		RejectionItemsResult GetRejectedMessages(string emailAddress, int pageSize, string nextPageToken);

		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		BouncedItemsResult GetBouncedMessages(string emailAddress, int pageSize, string nextPageToken);

		/// <summary>
		/// Only the first of these five reset operations takes no prevToken. Each later one
		/// requires a prevToken string along with its own input, ending with the new password in
		/// ResetCloudPassword.
		/// </summary>
		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		RequestResetCloudPasswordResultData RequestCloudPasswordReset();

		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		ValidateCaptchaResetCloudPasswordResultData ValidateCaptchaCloudPasswordReset(string prevToken, string captcha);

		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		SendNotificationResetPasswordResultData SendNotificationCloudPasswordReset(string prevToken, string passwordResetOption);

		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		SendConfirmationResetCloudPasswordResultData SendConfirmationCloudPasswordReset(string prevToken, string resetCode);

		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		ResetPasswordResultData ResetCloudPassword(string prevToken, string resetCode, string newPassword);

		/// <summary>
		/// Dictionary replies cross the wire as lists of key/value pairs and are rebuilt on the
		/// client. Keys stay unique, so the reply can hold at most one entry per key.
		/// </summary>
		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		Dictionary<string, string> TtpDecodeShortUrl(IEnumerable<string> shortUrlList);

		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		TtpAutoEnrolRedirect TtpAutoEnrol(string enrolmentUrl, bool resolveRedirectUrl);

		/// <summary>
		/// The scan level is sent once and applies to the whole URL list in the request.
		/// </summary>
		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		Dictionary<string, bool> TtpScanUrl(IEnumerable<string> urlList, TtpUrlScanLevel ttpUrlScanLevel);

		/// <summary>
		/// RecallMessage returns a TtpRecallMessageResult for one MailXSmash. RecallSecureMessage
		/// works from a message id string and returns a SecureMessageDetail.
		/// </summary>
		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		TtpRecallMessageResult RecallMessage(MailXSmash mailXSmash);

		/// <summary>
		/// SendGenericFeedback reports its outcome as a bool, whereas SendFeedback returns nothing
		/// and signals failure only through MswFault.
		/// </summary>
		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract]
		bool SendGenericFeedback(UserFeedback feedback);

		/// <summary> This API provides a consistent method to send analytics data from client software to Evrania. The data sent in the request, and this operation, will provide
		///           metrics around how the application performance and what features are being used.</summary>
		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract(Name = "TrackEvent")]
		void TrackEvent(AnalyticsData analyticsData);

		/// <summary> This API provides a consistent method to send multiple analytics events from client software to Evrania. The data sent in the request, and this operation, will 
		///           provide metrics around how the application performance and what features are being used.</summary>
		[FaultContract(typeof(MswFault))]
		[FaultContract(typeof(AuthenticationFault))]
		[FaultContract(typeof(McFault))]
		[OperationContract(Name = "TrackEvents")]
		void TrackEvent(IEnumerable<AnalyticsData> analyticsData);
    }
    #endregion OutlookService
}
