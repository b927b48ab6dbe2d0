/*
 * Maps the JSON endpoints of a remote web service onto a client-side WCF contract, one interface
 * method per operation. The attributes on each method set the HTTP verb, the URI template, JSON
 * formats and how the body is wrapped. Inputs not named in the template travel in the request
 * body. Out parameters receive the matching members of a wrapped JSON reply. The interface keeps
 * no state, so any order between calls comes only from values one reply returns and a later
 * request sends back, such as paging metadata, continuation ids and reset tokens.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;
using Evrania.Services.Windows.CloudClient.Api.Data;
using Evrania.Services.Windows.Interfaces.Data;

#endregion

namespace Evrania.Services.Windows.CloudClient.Api
{
    /// <summary>
    /// SessionMode.Allowed lets the contract run over bindings with or without sessions, and being
    /// internal it is usable only inside this assembly. Every operation follows one scheme: WebGet
    /// sends GET, WebInvoke sends POST unless Method names another verb, and each braced
    /// placeholder in UriTemplate is filled from the parameter of the same name, matched without
    /// regard to case.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Allowed)]
    internal interface IMsoServiceRaw
    {
        /// <summary>
        /// WrappedRequest puts all ten inputs into one JSON object keyed by the MessageParameter
        /// names, such as "deviceId" and "softwareVersion", with the dictionary under "additional".
        /// The reply is left unwrapped and, since the method is void, no data is read from it.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/register-device",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        void RegisterDevice([MessageParameter(Name = "bitness")] string bitness,
            [MessageParameter(Name = "deviceId")] string deviceId,
            [MessageParameter(Name = "language")] string language,
            [MessageParameter(Name = "manufacturer")] string manufacturer,
            [MessageParameter(Name = "model")] string model,
            [MessageParameter(Name = "platformInfo")] string platformInfo,
            [MessageParameter(Name = "productCode")] string productCode,
            [MessageParameter(Name = "productInfo")] string productInfo,
            [MessageParameter(Name = "softwareVersion")] string softwareVersion,
            [MessageParameter(Name = "additional")] IDictionary<string, string> additional);

        // user-profile controller
        [OperationContract]
        [WebGet(UriTemplate = "/user-profile/address/{emailaddress}?avatar={avatar}",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped)]

        void GetUserProfile([MessageParameter(Name = "emailaddress")] string emailAddress,
            [MessageParameter(Name = "avatar")] bool avatar,
            [MessageParameter(Name = "name")] out string name,
            [MessageParameter(Name = "address")] out string address,
            [MessageParameter(Name = "accountName")] out string accountName,
            [MessageParameter(Name = "avatarMimeType")] out string avatarMimeType,
            [MessageParameter(Name = "base64Avatar")] out string base64Avatar,
            [MessageParameter(Name = "canChangePassword")] out bool canChangePassword,
            [MessageParameter(Name = "company")] out string company,
            [MessageParameter(Name = "customerCode")] out string customerCode,
            [MessageParameter(Name = "editable")] out bool editable,
            [MessageParameter(Name = "emailAddress")] out string emailAddressResponse,
            [MessageParameter(Name = "external")] out bool external,
            [MessageParameter(Name = "hasLocalPassword")] out bool hasLocalPassword,
            [MessageParameter(Name = "links")] out UserProfileLinksRaw[] links);

        /// <summary>
        /// No Method is given, so this is a POST. Wrapped style applies to both directions: the
        /// request array is sent under "profileRequests", and the reply member "profiles" fills the
        /// out array, so many profiles can be fetched in one round trip.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/user-profile/basic-profile",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped)]
        void GetBasicUserProfile([MessageParameter(Name = "profileRequests")]BasicProfileRequestRaw[] profileRequests,
            [MessageParameter(Name = "profiles")]out BasicProfileRaw[] profiles);

        /// <summary>
        /// Both inputs are used up by the path and query, so the GET carries no body. The wrapped
        /// reply fills five out values by name, and "settings" and "mso4Settings" are read into
        /// types that are not part of the Raw family used elsewhere in this contract.
        /// </summary>
        [OperationContract]
        [WebGet(
            UriTemplate = "/clientsettings/user/{emailAddress}?application={applicationId}",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped)]
        void GetClientSettings([MessageParameter(Name = "emailaddress")] string emailAddress,
            [MessageParameter(Name = "applicationId")] string applicationId,
            [MessageParameter(Name = "applicationDescription")] out string applicationDescription,
            [MessageParameter(Name = "capabilities")] out ClientCapabilitiesRaw capabilities,
            [MessageParameter(Name = "lfsSetting")] out LargeFileSendSettingsRaw lfsSetting,
            [MessageParameter(Name = "mso4Settings")] out Mso4Settings mso4Settings,
            [MessageParameter(Name = "settings")] out Settings settings);

        //Start of most used Contacts API
        [OperationContract]
        [WebGet(
            UriTemplate =
                "/contacts/most-used-contacts/{mailBox}",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped)]
        void GetMostUsedContacts(
            [MessageParameter(Name = "mailBox")] string emailAddress,
            [MessageParameter(Name = "data")] out RcptWithImageRaw[] recentContacts);

        /// <summary>
        /// All five inputs go into the URI: the mailbox into the path, and the address list, search
        /// text and two sort values into the query, where template binding escapes them. Results
        /// come back under "data" as the same RcptWithImageRaw shape the most-used contacts call
        /// returns.
        /// </summary>
        [OperationContract]
        [WebGet(
            UriTemplate =
                "/contact/search/{emailAddress}?addresslist={addressList}&searchtext={searchText}&sortby={sortBy}&sorton={sortOn}",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped)]
        void GetContacts([MessageParameter(Name = "emailAddress")] string emailAddress,
            [MessageParameter(Name = "addressList")] string addressList,
            [MessageParameter(Name = "searchText")] string searchText,
            [MessageParameter(Name = "sortBy")] string sortBy,
            [MessageParameter(Name = "sortOn")] string sortOn,
            [MessageParameter(Name = "data")] out RcptWithImageRaw[] recentContacts);

        //Start of Whitelist API
        [OperationContract]
        [WebGet(
            UriTemplate =
                "/managed-senders/user/{emailAddress}?searchtext={searchText}&limit={limit}&startrow={startRow}&types={typesString}",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped
            )]
        void GetWhitelist(string emailAddress,
            string searchText,
            int startRow,
            int limit,
            string typesString,
            [MessageParameter(Name = "totalCount")] out int totalCount,
            [MessageParameter(Name = "data")] out ManagedSourceRaw[] whiteList);

        /// <summary>
        /// The mailbox fills the path segment, and the entries go into the POST body under
        /// "entries". The reply member "data" is read into ManagedSource, whereas the whitelist and
        /// trust list reads return ManagedSourceRaw.
        /// </summary>
        [OperationContract]
        [WebInvoke(
            UriTemplate =
                "/managed-senders/user/{emailaddress}/addentries",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped)]
        void AddWhitelistEntries(
            string emailaddress,
            [MessageParameter(Name = "entries")] WhiteListTagRaw[] entries,
            [MessageParameter(Name = "data")] out ManagedSource[] results);

        /// <summary>
        /// Obsolete makes every compiled call raise a warning. The entries travel under "entries"
        /// as WhiteListTag2Raw, which is not the type AddWhitelistEntries sends. WrappedRequest
        /// leaves the reply unwrapped, and nothing is read from it.
        /// </summary>
        [Obsolete]
        [OperationContract]
        [WebInvoke(
            UriTemplate =
                "/managed-senders/user/{emailaddress}/updateentries", RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        void ToggleWhiteListEntries(string emailaddress,
            [MessageParameter(Name = "entries")] WhiteListTag2Raw[] entries);

        /// <summary>
        /// Bare style writes the collection as the entire request body with no wrapper, so the
        /// "ids" name never appears in the JSON, unlike the wrapped "entries" of the add call on
        /// the neighbouring path.
        /// </summary>
        [OperationContract]
        [WebInvoke(
            UriTemplate =
                "/managed-senders/user/{emailaddress}/removeentries", RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        void DeleteWhitelistEntries(string emailaddress,
            [MessageParameter(Name = "ids")] IdTagRawCollection ids);

        //Start of Hold API
        [OperationContract]
        [WebGet(
            UriTemplate =
                "/hold/on-hold/user/{emailaddress}?pagesize={pageSize}&nextpage={nextPage}",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped)]
        void GetPersonalOnHold(
            string emailAddress, int pageSize, string nextPage,
            [MessageParameter(Name = "data")] out HoldQueueItemRaw[] items,
            [MessageParameter(Name = "totalCount")] out int totalCount,
            [MessageParameter(Name = "paging")] out NextPageMetadataRaw[] nextPageMetadata);

        /// <summary>
        /// Same request and reply shape as the personal hold queue, on a different path. pageSize
        /// and nextPage are sent as query text, and the wrapped reply fills "data", "totalCount"
        /// and "paging".
        /// </summary>
        [OperationContract]
        [WebGet(
            UriTemplate =
                "/hold/release-requests/user/{emailaddress}?pagesize={pageSize}&nextpage={nextPage}",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped)]
        void GetModeratedOnHold(string emailaddress, int pageSize, string nextPage,
            [MessageParameter(Name = "data")] out HoldQueueItemRaw[] items,
            [MessageParameter(Name = "totalCount")] out int totalCount,
            [MessageParameter(Name = "paging")] out NextPageMetadataRaw[] nextPageMetadata);

        /// <summary>
        /// Bare POST with no path variables: the serialized IdTagRawCollection is the whole body,
        /// so the identifiers alone say which held items the call acts on.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/hold/release",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Bare)]
        void ReleaseHoldQueueItem([MessageParameter(Name = "ids")] IdTagRawCollection ids);

        /// <summary>
        /// Unlike the release call, the identifiers here are an IdTagRaw array wrapped under "ids".
        /// The narrative goes out as "message" and the reason as "reasonCode", so the JSON names
        /// differ from the C# parameter names.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/hold/reject-without-notification",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        void RejectHoldQueueItemWithoutNotification([MessageParameter(Name = "ids")] IdTagRaw[] ids,
            [MessageParameter(Name = "message")] string narrative, [MessageParameter(Name = "reasonCode")] string reason);

        /// <summary>
        /// Sends exactly the same body as the reject-without-notification call, and only the path
        /// differs. Choosing between the two operations therefore rests entirely on which method is
        /// called.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/hold/reject-with-notification",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        void RejectHoldQueueItemWithNotification([MessageParameter(Name = "ids")] IdTagRaw[] ids,
            [MessageParameter(Name = "message")] string narrative, [MessageParameter(Name = "reasonCode")] string reason);

        // end of hold API

        // mail controller API
        [OperationContract]
        [WebInvoke(
            UriTemplate = "/mail/spam/reportspam",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.WrappedRequest)]

        void ReportAsSpam([MessageParameter(Name = "date")] string date, [MessageParameter(Name = "internetMessageId")] string internetMessageId,
            [MessageParameter(Name = "sender")] string sender, [MessageParameter(Name = "smash")] string smash, [MessageParameter(Name = "subject")] string subject,
            [MessageParameter(Name = "xChangeThreadId")] string xChangeThreadId);

        /// <summary>
        /// Posts to the same path as ReportAbuse. This overload sends plain string lists under
        /// "phishing" and "spam", while the other sends lookup objects under "phishingLookups" and
        /// "spamLookups"; both add "recipientAddress".
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/mail/abuse/report",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        void ReportAbuseWithToken([MessageParameter(Name = "phishing")] string[] phishingTokenList,
            [MessageParameter(Name = "spam")] string[] spamTokenList,
            [MessageParameter(Name = "recipientAddress")] string recipientAddress);

        /// <summary>
        /// Each MailXSmashRaw entry is sent whole inside the "phishingLookups" or "spamLookups"
        /// array. This is the object-based counterpart of ReportAbuseWithToken on the same POST
        /// path.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/mail/abuse/report",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        void ReportAbuse([MessageParameter(Name = "phishingLookups")] MailXSmashRaw[] phishingMailXSmashList,
            [MessageParameter(Name = "spamLookups")] MailXSmashRaw[] spamMailXSmashList,
            [MessageParameter(Name = "recipientAddress")] string recipientAddress);

        // end of mail controller API

        // policy controller API
        [OperationContract]
        [WebGet(UriTemplate = "/policies/stationary",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped)]
        void GetStationaryPolicies([MessageParameter(Name = "data")] out Policy[] stationeries);

        /// <summary>
        /// GET with no inputs. The "data" member of the reply is read into the same Policy type
        /// that the stationery policy call uses, so both calls can be handled by one code path.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "/policies/documentconversion",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped)]
        void GetDocumentPolicies([MessageParameter(Name = "data")] out Policy[] documentPolicies);
        // end of policy controller API
        
        // ccm controller
        [OperationContract]
        [WebGet(UriTemplate = "/ccm/policies",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped)]
        void GetSecureMessagePolicies([MessageParameter(Name = "data")] out SecureMessagePolicyRaw[] securemessagepolicies);

        /// <summary>
        /// A POST whose six body members name the message by the same fields ReportAsSpam sends.
        /// The wrapped reply adds an "id" to the five detail members that
        /// GetSecureMessageDetailFromId returns.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/ccm/lookup",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped)]
        void GetSecureMessageDetail([MessageParameter(Name = "smash")] string smash, [MessageParameter(Name = "date")] string date,
            [MessageParameter(Name = "subject")] string subject, [MessageParameter(Name = "sender")] string sender,
            [MessageParameter(Name = "internetMessageId")] string internetMessageId,
            [MessageParameter(Name = "xChangeThreadId")] string xChangeThreadId, [MessageParameter(Name = "id")] out string id,
            [MessageParameter(Name = "allowedActions")] out SecureMessageAllowedActionsRaw secureMessageAllowedActionsRaw,
            [MessageParameter(Name = "messageSettings")] out SecureMessageSettingsRaw secureMessageSettingsRaw,
            [MessageParameter(Name = "recipientsStatus")] out SecureMessageRecipientsStatusRaw[] secureMessageRecipientsStatusRaw,
            [MessageParameter(Name = "userPolicyTags")] out SecureMessageUserPolicyTagsRaw[] secureMessageUserPolicyTagsRaw,
            [MessageParameter(Name = "userStatus")] out SecureMessageUserStatusRaw secureMessageUserStatusRaw);

        /// <summary>
        /// messageId fills the path segment. The date string goes into the body as "date"
        /// unchanged, so any ISO 8601 formatting has to be done before the call.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/ccm/set-expiry/{messageId}",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        void SetSecureMessageExpiryDate(string messageId, [MessageParameter(Name = "date")] string dateInIso8601);

        /// <summary>
        /// PUT with both values in the path. days is a string, so no numeric range or format is
        /// checked here: any text is placed into the URI segment after escaping.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/ccm/extend/{messageId}/{days}", Method = "PUT",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        void ExtendSecureMessageExpiryDate(string messageId, string days);

        /// <summary>
        /// PUT whose only input is the path segment. There are no body parameters, and the reply is
        /// not read.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/ccm/recall/{messageId}", Method = "PUT",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        void RecallSecureMessage(string messageId);

        /// <summary>
        /// GET with the message id in the path. It fills the same five out members as the lookup
        /// call, apart from "id".
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "/ccm/{messageId}",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped)]
        void GetSecureMessageDetailFromId(string messageId,
            [MessageParameter(Name = "allowedActions")] out SecureMessageAllowedActionsRaw secureMessageAllowedActionsRaw,
            [MessageParameter(Name = "messageSettings")] out SecureMessageSettingsRaw secureMessageSettingsRaw,
            [MessageParameter(Name = "recipientsStatus")] out SecureMessageRecipientsStatusRaw[] secureMessageRecipientsStatusRaw,
            [MessageParameter(Name = "userPolicyTags")] out SecureMessageUserPolicyTagsRaw[] secureMessageUserPolicyTagsRaw,
            [MessageParameter(Name = "userStatus")] out SecureMessageUserStatusRaw secureMessageUserStatusRaw);

        /// <summary>
        /// The query comes in as a Stream instead of a serialized object. The wrapped reply fills
        /// the paging metadata, a partial-result flag, and the duration and total as longs, plus
        /// the "results" array.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/ccm/search",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped)]
        void SearchSecureMessage(Stream query, [MessageParameter(Name = "paging")] out NextPageMetadataRaw[] nextPageMetadata,
            [MessageParameter(Name = "partialResult")] out bool partialResult,
            [MessageParameter(Name = "queryDuration")] out long queryDuration, [MessageParameter(Name = "totalCount")] out long totalCount,
            [MessageParameter(Name = "results")] out ResultMessageRaw[] resultMessages);

        /// <summary>
        /// Same reply members as SearchSecureMessage, but sent as a GET whose only input is the
        /// token placed in the path segment.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "/ccm/search/{searchToken}",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped)]
        void SearchSecureMessageNextPageId(string searchToken,
            [MessageParameter(Name = "paging")] out NextPageMetadataRaw[] nextPageMetadata,
            [MessageParameter(Name = "partialResult")] out bool partialResult,
            [MessageParameter(Name = "queryDuration")] out long queryDuration, [MessageParameter(Name = "totalCount")] out long totalCount,
            [MessageParameter(Name = "results")] out ResultMessageRaw[] resultMessages);

        /// <summary>
        /// No mailbox appears in the path, only fields, pageSize and pageToken in the query. The
        /// reply gives "data", "paging" and a long "totalCount".
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "/ccm/sent-items?fields={fields}&pageSize={pageSize}&pageToken={pageToken}",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped)]
        void GetSecureMessageSentItems(string fields, int pageSize, string pageToken, [MessageParameter(Name = "data")] out MessageRaw[] mesages,
            [MessageParameter(Name = "paging")] out NextPageMetadataRaw[] nextPageMetadata,
            [MessageParameter(Name = "totalCount")] out long totalCount);
        // end of ccm controller 

        // messages controller
        [OperationContract]
        [WebGet(UriTemplate = "/mail/{emailaddress}/inbox?fields={fields}&pageSize={pageSize}&pageToken={pageToken}&pl={culture}",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped)]
        void ViewOnlineInbox(string emailaddress, string fields, int pageSize, string pageToken, string culture,
            [MessageParameter(Name = "data")] out MessageRaw[] mesages,
            [MessageParameter(Name = "paging")] out NextPageMetadataRaw[] nextPageMetadata,
            [MessageParameter(Name = "totalCount")] out long totalCount);

        /// <summary>
        /// Same shape as the online inbox call, but without the "pl" culture query value. The
        /// mailbox goes into the path, and the paging inputs go into the query.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "/mail/{emailaddress}/sent-items?fields={fields}&pageSize={pageSize}&pageToken={pageToken}",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped)]
        void ViewOnlineSentItems(string emailaddress, string fields, int pageSize, string pageToken,
            [MessageParameter(Name = "data")] out MessageRaw[] mesages,
            [MessageParameter(Name = "paging")] out NextPageMetadataRaw[] nextPageMetadata,
            [MessageParameter(Name = "totalCount")] out long totalCount);

        /// <summary>
        /// Bare on a GET returning a value, so the JSON reply body is read directly as a
        /// MessageDetailRaw, with no wrapper member to unpack.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "/messages/{messageId}",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Bare)]
        MessageDetailRaw GetMessageDetail(string messageId);

        /// <summary>
        /// Both the message id and the recipient address become path segments, escaped by template
        /// binding. The bare reply is read directly into DeliveryMetadataRaw.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "/messages/{messageId}/metadata/delivery/{recipient}",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Bare)]
        DeliveryMetadataRaw GetDeliveryMetadata(string messageId, string recipient);

        /// <summary>
        /// previewSize goes into the query while the id list goes into the POST body under
        /// "messageIds". Each requested message's detail comes back in the "data" array.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/messages/batch-message-fetch?previewSize={previewSize}",
            Method = "POST",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped)]
        void GetBatchMessageDetail(int previewSize, [MessageParameter(Name = "messageIds")] string[] messageIds,
            [MessageParameter(Name = "data")] out BatchMessageDetailRaw[] batchMessageDetailRaw);

        /// <summary>
        /// A POST with four query values and six body members. "subject" and "smash" occur both as
        /// inputs and outputs. This works because request and reply are separate wrappers: the
        /// reply's "subject" fills subjectOut, its "smash" fills legacySmash, and "mimeMessageId"
        /// fills internetMessageIdOut.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/messages/lookup?fields={fields}&preview={preview}&previewSize={previewSize}&pl={culture}",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped)]
        void GetStubbedMessageDetail(string fields, bool preview, long previewSize, string culture,
            [MessageParameter(Name = "date")] string date,
            [MessageParameter(Name = "internetMessageId")] string internetMessageId,
            [MessageParameter(Name = "sender")] string sender, [MessageParameter(Name = "smash")] string smash,
            [MessageParameter(Name = "subject")] string subject,
            [MessageParameter(Name = "xChangeThreadId")] string xChangeThreadId, [MessageParameter(Name = "id")] out string id,
            [MessageParameter(Name = "status")] out string status,
            [MessageParameter(Name = "subject")] out string subjectOut,
            [MessageParameter(Name = "dateReceived")] out string dateReceivedString,
            [MessageParameter(Name = "dateHeader")] out string headerDate,
            [MessageParameter(Name = "headerFromAddress")] out RcptRaw from,
            [MessageParameter(Name = "envelopeFromAddress")] out RcptRaw fromEnvelope,
            [MessageParameter(Name = "replyTo")] out RcptRaw replyTo,
            [MessageParameter(Name = "dateProcessed")] out string dateProcessedString,
            [MessageParameter(Name = "hasTextBody")] out bool hasTextBody, [MessageParameter(Name = "hasHtmlBody")] out bool hasHtmlBody,
            [MessageParameter(Name = "isCCM")] out bool isCcm, [MessageParameter(Name = "isPassthrough")] out bool isPassthrough,
            [MessageParameter(Name = "size")] out int size, [MessageParameter(Name = "to")] out RcptRaw[] to,
            [MessageParameter(Name = "cc")] out RcptRaw[] cc, [MessageParameter(Name = "smash")] out string legacySmash,
            [MessageParameter(Name = "mimeMessageId")] out string internetMessageIdOut,
            [MessageParameter(Name = "attachments")] out MailAttachmentRaw[] attachments,
            [MessageParameter(Name = "headers")] out KeyValuesPairRaw[] headers);

        /// <summary>
        /// Recipients are sent as "tos", "ccs" and "bcs", and the body part as "htmlText". The
        /// reply fills the rejected addresses, the message id and the "messageDateHeader" value,
        /// read into date.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/messages/send-message",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped)]
        void SendMessageHtml([MessageParameter(Name = "attachments")] AttachmentTokenRaw[] attachments,
            [MessageParameter(Name = "bcs")] RcptRaw[] bcc, [MessageParameter(Name = "ccs")] RcptRaw[] cc,
            [MessageParameter(Name = "extraHeaders")] KeyValuePairRaw[] extraHeaders, [MessageParameter(Name = "from")] RcptRaw from,
            [MessageParameter(Name = "htmlText")] MailBodyPartRaw htmlBodyPart, [MessageParameter(Name = "subject")] string subject,
            [MessageParameter(Name = "tos")] RcptRaw[] to,
            [MessageParameter(Name = "invalidRecipients")] out RcptRaw[] invalidRecipients,
            [MessageParameter(Name = "messageId")] out string messageId, [MessageParameter(Name = "messageDateHeader")] out string date);

        /// <summary>
        /// Posts to the same path as SendMessageHtml with the same members, except that the body
        /// part travels under "plainText" instead of "htmlText".
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/messages/send-message",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped)]
        void SendMessagePlain([MessageParameter(Name = "attachments")] AttachmentTokenRaw[] attachments,
            [MessageParameter(Name = "bcs")] RcptRaw[] bcc, [MessageParameter(Name = "ccs")] RcptRaw[] cc,
            [MessageParameter(Name = "extraHeaders")] KeyValuePairRaw[] extraHeaders, [MessageParameter(Name = "from")] RcptRaw from,
            [MessageParameter(Name = "plainText")] MailBodyPartRaw plainTextBodyPart, [MessageParameter(Name = "subject")] string subject,
            [MessageParameter(Name = "tos")] RcptRaw[] to,
            [MessageParameter(Name = "invalidRecipients")] out RcptRaw[] invalidRecipients,
            [MessageParameter(Name = "messageId")] out string messageId, [MessageParameter(Name = "messageDateHeader")] out string date);
        // end of messages controller 

        // continuity controller
        [OperationContract]
        [WebGet(UriTemplate = "/continuity/events/current/{username}",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped)]
        void GetCurrentContinuityEvent(string username, [MessageParameter(Name = "createtime")] out string createTime,
            [MessageParameter(Name = "description")] out string description,
            [MessageParameter(Name = "endmessage")] out string endMessage,
            [MessageParameter(Name = "eventend")] out string eventEnd, [MessageParameter(Name = "eventstart")] out string eventStart,
            [MessageParameter(Name = "groupid")] out string groupId, [MessageParameter(Name = "id")] out string eventId,
            [MessageParameter(Name = "mobile")] out bool mobile, [MessageParameter(Name = "mso")] out bool mso,
            [MessageParameter(Name = "notes")] out string notes,
            [MessageParameter(Name = "startmessage")] out string startMessage);

        /// <summary>
        /// A GET with WrappedRequest, so the reply is not wrapped and is read directly into
        /// ContinuityEventRaw. Both inputs are path segments.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "/continuity/events/{entity}/{id}",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        ContinuityEventRaw GetContinuityEventDetails(string entity, string id);

        /// <summary>
        /// The date is passed as a string path segment, with no formatting done here. The reply
        /// member "continuityMsgIds" is read into a single string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "/continuity/messages/V2/{emailaddress}/lastidbeforedate/{date}",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped)]
        void GetLastContinuityMessageIdBefore(string emailaddress, string date,
            [MessageParameter(Name = "continuityMsgIds")] out string continuityId);

        /// <summary>
        /// The input string goes into the POST body as "continuityMsgIds", and the reply member of
        /// that same name and type fills nextContinuityMsgIds. The continuity tokens come back
        /// under "data".
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/continuity/messages/V2/{emailaddress}/messagesafter",
            Method = "POST",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped)]
        void GetContinuityPage(string emailaddress, [MessageParameter(Name = "continuityMsgIds")] string continuityId,
            [MessageParameter(Name = "continuityMsgIds")] out string nextContinuityMsgIds,
            [MessageParameter(Name = "data")] out ContinuityTokenRaw[] tokens);
        // end of continuity controller

        [OperationContract]
        [WebInvoke(UriTemplate = "/users/changepwd",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        void ChangeMyPassword([MessageParameter(Name = "emailAddress")] string emailAddress, 
            [MessageParameter(Name = "currentPassword")] string currentPassword,
            [MessageParameter(Name = "newPassword")] string newPassword);

        /// <summary>
        /// Same Stream input and the same five reply members as SearchSecureMessage, but posted to
        /// the general search path.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/search",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped)]
        void Search(Stream query, [MessageParameter(Name = "paging")] out NextPageMetadataRaw[] nextPageMetadata,
            [MessageParameter(Name = "partialResult")] out bool partialResult,
            [MessageParameter(Name = "queryDuration")] out long queryDuration, [MessageParameter(Name = "totalCount")] out long totalCount,
            [MessageParameter(Name = "results")] out ResultMessageRaw[] resultMessages);

        /// <summary>
        /// A GET carrying only the path id, with the same reply members as Search.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "/search/{folderSearchNextPageId}",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped)]
        void SearchNextPageId(string folderSearchNextPageId, [MessageParameter(Name = "paging")] out NextPageMetadataRaw[] nextPageMetadata,
            [MessageParameter(Name = "partialResult")] out bool partialResult,
            [MessageParameter(Name = "queryDuration")] out long queryDuration, [MessageParameter(Name = "totalCount")] out long totalCount,
            [MessageParameter(Name = "results")] out ResultMessageRaw[] resultMessages);

        /// <summary>
        /// WebInvoke with Method GET behaves as a plain GET. The {emailaddress} placeholder binds
        /// to the emailAddress parameter because placeholder matching ignores case.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/search/saved-searches/{emailaddress}",
            Method = "GET",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped)]
        void GetSavedSearches(string emailAddress, [MessageParameter(Name = "data")] out RetainedQueryRaw[] searches);

        /// <summary>
        /// POST to the same path that GetSavedSearches reads. The name and the search text go in
        /// the body, and the reply gives the new id and the "created" value as strings.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/search/saved-searches/{emailaddress}",
            Method = "POST",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped)]
        void AddSavedSearch(string emailaddress, [MessageParameter(Name = "name")] string name,
            [MessageParameter(Name = "search")] string search, [MessageParameter(Name = "id")] out string id,
            [MessageParameter(Name = "created")] out string created);

        /// <summary>
        /// DELETE with both the mailbox and the id in the path. Bare style with no body values
        /// means nothing is sent or read beyond the URI.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/search/saved-searches/{emailaddress}/{id}",
            Method = "DELETE",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Bare)]
        void DeleteSavedSearch(string emailaddress, string id);

        /// <summary>
        /// accountCode has no placeholder and no MessageParameter, so it goes into the POST body
        /// under its own name, "accountCode". The DNs are sent as "legacydns", and the reply is
        /// read from "resolvedlegacydns".
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/addresses/legacydn/resolve",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped)]
        void ResolveLedns(string accountCode, [MessageParameter(Name = "legacydns")] LegacyDnRaw[] ledns,
            [MessageParameter(Name = "resolvedlegacydns")] out LegacyDnResponseRaw[] result);

        /// <summary>
        /// All four inputs become query values. The bool and the long are turned into query text by
        /// the template converter, so no body is sent.
        /// </summary>
        [OperationContract]
        [WebGet(
            UriTemplate = "/metadata/onlinefolders/folders?archive={archive}&depth={depth}&parentId={parentId}&user={user}",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped)]
        void GetFolderTree(bool archive, long depth, string parentId, string user, [MessageParameter(Name = "data")] out PitsItemRaw[] items);

        /// <summary>
        /// Same path as GetFolderTree, but with only the user and archive query values, so the
        /// depth and parent filters are left out of the request.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "/metadata/onlinefolders/folders?user={user}&archive={archive}",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped)]
        void GetCompleteFolderTree(string user, bool archive, [MessageParameter(Name = "data")] out PitsItemRaw[] items);

        /// <summary>
        /// Pages by a long offset and page size instead of the token paging used by the hold,
        /// rejection and inbox calls. The reply fills "totalCount" and "data".
        /// </summary>
        [OperationContract]
        [WebGet(
            UriTemplate =
                "/metadata/onlinefolders/messages?archive={archive}&offSet={offSet}&pageSize={pageSize}&parentId={parentId}&sortBy={sortBy}&user={user}",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped
            )]
        void GetFolderContent(bool archive, long offSet, long pageSize, string parentId, string sortBy, string user,
            [MessageParameter(Name = "totalCount")] out long totalCount, [MessageParameter(Name = "data")] out PitsItemRaw[] items);

        // end of onlinefolder controller

        // smart folder controller
        [OperationContract]
        [WebGet(
            UriTemplate = "/smart-folders/user/{emailaddress}",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped)]
        void GetSmartFolders(string emailAddress, [MessageParameter(Name = "data")] out SmartFolderRaw[] smartFolders);
        // end of smart folder controller

        [OperationContract]
        [WebGet(UriTemplate = "/users/aliases",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped)]
        void GetUserAliases([MessageParameter(Name = "data")] out string[] aliases);

        /// <summary>
        /// Takes no input. The wrapped reply's "data" array of strings fills delegates.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "/users/delegates",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped)]
        void GetUserDelegates([MessageParameter(Name = "data")] out string[] delegates);

        /// <summary>
        /// The email address fills the path segment. The "data" array of strings is read into
        /// delegatedAccess.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "/users/delegatedaccess/{emailAddress}",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped)]
        void GetDelegatedAccess(string emailAddress, [MessageParameter(Name = "data")] out string[] delegatedAccess);

        /// <summary>
        /// No formats or body style are set, so the framework defaults apply. The method is void,
        /// so no reply data is read and only whether the call completes matters.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "/connectivity")]
        void CheckServiceConnectivity();

        /// <summary>
        /// Same as CheckServiceConnectivity apart from the path.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "/connectivity/auth")]
        void CheckServiceConnectivityAuth();

        /// <summary>
        /// GET with no inputs. The wrapped reply gives the key and its alias as two separate
        /// strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "/gpd",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped)]
        void GetGatewayPolicyHeaderEncryptionKey([MessageParameter(Name = "gpdPublicKey")] out string gpdPublicKey,
                [MessageParameter(Name = "gpdPublicKeyAlias")] out string gpdPublicKeyAlias);

        /// <summary>
        /// Parameters without MessageParameter, such as subject, from, sender, tos, ccs, bcs,
        /// plainText and htmlText, are sent under their own names. The rest use the lowercase or
        /// hyphenated names shown. The reply fills "message-id", "date" and "id".
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/messages/largefilesend",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped)]
        void LargeFileSend(string subject, RcptRaw from, RcptRaw sender, RcptRaw[] tos, RcptRaw[] ccs, RcptRaw[] bcs,
            [MessageParameter(Name = "extra-headers")] KeyValuePairRaw[] extraHeaders, MessageBodyRaw plainText, MessageBodyRaw htmlText,
            [MessageParameter(Name = "largefileexpirydate")] string largeFileExpiryDate,
            [MessageParameter(Name = "attachments")] AttachmentTokenRaw[] attachments,
            [MessageParameter(Name = "largefiles")] LargeFileItemRaw[] largeFiles,
            [MessageParameter(Name = "largefilepassword")] string largeFilePassword, [MessageParameter(Name = "accesscount")] int accessCount,
            [MessageParameter(Name = "passwordtype")] string passwordType,
            [MessageParameter(Name = "sendpassword")] bool shouldSendPassword,
            [MessageParameter(Name = "downloadnotification")] bool sendDownloadNotification,
            [MessageParameter(Name = "sendreceipt")] bool sendReceipt,
            [MessageParameter(Name = "lfsPackage")] string lfsPackage,
            [MessageParameter(Name = "type")] string sendType, [MessageParameter(Name = "message-id")] out string messageId,
            [MessageParameter(Name = "date")] out string sendDate, [MessageParameter(Name = "id")] out string mToken);

        /// <summary>
        /// Bare POST: the token fills the path and the expiry date fills the query, so there is no
        /// body and no reply data.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/lfs/{lfstoken}/extend?expirydate={expiryDate}",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Bare)]
        void ExpireLFS(string lfstoken, string expiryDate);

        /// <summary>
        /// The token goes into the path and the expiry date into the query string. No body values
        /// are sent and nothing is read back.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/lfs/{lfstoken}/extend?expirydate={expiryDate}",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Bare)]
        void ExtendLFS(string lfstoken, string expiryDate);

        /// <summary>
        /// The hash and the size go into the path as strings. The chunk list has no
        /// MessageParameter, so it is sent as "chunks", and the reply member "token" fills the out
        /// value.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/files/commit-chunks/{sha256}/{filesize}",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped)]
        void CommitChunks(string sha256, string filesize, string[] chunks, out string token);

        /// <summary>
        /// Uses the same path variables and chunk list as CommitChunks. Under WrappedRequest the
        /// reply is not unwrapped, and nothing is read from it.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/files/confirm-chunks/{sha256}/{filesize}",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        void ConfirmChunks(string sha256, string filesize,
            string[] chunks);

        /// <summary>
        /// GET with no inputs. The items come back under "results" rather than the "data" member
        /// most list calls here use.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "/lfs/sent-items",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped)]
        void GetMyLFS([MessageParameter(Name = "results")] out LargeFileSentItemRaw[] mySends);

        /// <summary>
        /// The prefix becomes a path segment. The reply gives a customer token and the branding
        /// items under "items".
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "/branding/{urlprefix}", RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Wrapped)]
        void GetBrandingItems(string urlprefix, [MessageParameter(Name = "customerToken")] out string customerToken,
            [MessageParameter(Name = "items")] out BrandingItemRaw[] brandingItems);

        // Rejection
        [OperationContract]
        [WebGet(UriTemplate = "/rejection/user/{emailaddress}?pagesize={pageSize}&nextpage={nextPage}",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped)]
        void GetRejectedMessages(string emailaddress, long pageSize, string nextPage,
            [MessageParameter(Name = "data")] out RejectionListItemRaw[] listItems,
            [MessageParameter(Name = "paging")] out NextPageMetadataRaw[] nextPageMetadata);

        // Bounces
        [OperationContract]
        [WebGet(UriTemplate = "/bounce/user/{emailaddress}?pagesize={pageSize}&nextpage={nextPage}",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped)]
        void GetBouncedMessages(string emailaddress, long pageSize, string nextPage,
            [MessageParameter(Name = "data")] out BounceListItemRaw[] listItems,
            [MessageParameter(Name = "paging")] out NextPageMetadataRaw[] nextPageMetadata);

        // PasswordRules
        [OperationContract]
        [WebGet(UriTemplate = "/ccm/password-rules",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped)]
        void GetPasswordRules([MessageParameter(Name = "minPasswordLength")] out int passwordMinLength,
            [MessageParameter(Name = "passwordLowerChar")] out bool passwordLowerChar,
            [MessageParameter(Name = "passwordUpperChar")] out bool passwordUpperChar,
            [MessageParameter(Name = "passwordNumericChar")] out bool passwordNumericChar,
            [MessageParameter(Name = "passwordSpecialChar")] out bool passwordSpecialChar,
            [MessageParameter(Name = "passwordExpirationDays")] out int passwordExpirationDays,
            [MessageParameter(Name = "passwordAutoUnlock")] out bool passwordAutoUnlock);

        // Trust lists and Authentication options
        [OperationContract]
        [WebGet(UriTemplate = "/managed-senders/user/{emailAddress}/trust?startrow={startrow}&limit={limit}",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped)]
        void GetTrustedSenders(string emailAddress, int startrow, int limit,
            [MessageParameter(Name = "totalCount")] out int totalCount,
            [MessageParameter(Name = "data")] out ManagedSourceRaw[] trustedList);

        /// <summary>
        /// PUT with both addresses as escaped path segments. Bare style with no body parameters
        /// means the request has no body.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT",
            UriTemplate = "/managed-senders/user/{emailAddress}/trust/{trustedEmail}",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Bare)]
        void AddTrustedSender(string emailAddress, string trustedEmail);

        /// <summary>
        /// Same template as AddTrustedSender, sent as DELETE. Only the verb decides whether the
        /// address is added or removed.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "DELETE",
            UriTemplate = "/managed-senders/user/{emailAddress}/trust/{trustedEmail}",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Bare)]
        void RemoveTrustedSender(string emailAddress, string trustedEmail);

        // CloudPassword
        [OperationContract]
        [WebGet(UriTemplate = "/reset-password/request/{emailAddress}",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped)]
        void CloudPasswordRequestReset(string emailAddress,
                [MessageParameter(Name = "token")] out string respToken,
                [MessageParameter(Name = "captcha")] out string captchaImageBase64);

        /// <summary>
        /// "token" is used as both an input and an output name. This works because the request and
        /// the reply are separate wrappers. The reply also gives the reset option as a short.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/reset-password/validate/{emailAddress}",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped)]
        void CloudPasswordValidateCaptcha(string emailAddress,
                [MessageParameter(Name = "token")] string prevToken,
                [MessageParameter(Name = "captcha")] string captcha,
                [MessageParameter(Name = "passwordResetOption")] out short passwordResetOption,
                [MessageParameter(Name = "token")] out string respToken);

        /// <summary>
        /// Sends the prior token and the reset option, a short of the same type that
        /// ValidateCaptcha returns. A fresh "token" comes back in the reply.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/reset-password/sendnotification/{emailAddress}",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped)]
        void CloudPasswordSendNotification(string emailAddress,
                [MessageParameter(Name = "token")] string prevToken,
                [MessageParameter(Name = "passwordResetOption")] short passwordResetOption,
                [MessageParameter(Name = "token")] out string respToken);

        /// <summary>
        /// Sends the token and the reset code. The reply gives a new "token" and the rules object,
        /// read from the member named "passwordRulesWTO".
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/reset-password/confirmnotification/{emailAddress}",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped)]
        void CloudPasswordSendConfirmation(string emailAddress,
                [MessageParameter(Name = "token")] string prevToken,
                [MessageParameter(Name = "resetCode")] string resetCode,
                [MessageParameter(Name = "token")] out string respToken,
                [MessageParameter(Name = "passwordRulesWTO")] out PasswordRulesRaw passwordRules);

        /// <summary>
        /// Wrapped with no out parameters, so the reply wrapper carries nothing to read. The token,
        /// reset code and new password all go in the POST body.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/reset-password/reset/{emailAddress}",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped)]
        void CloudPasswordReset(string emailAddress,
                [MessageParameter(Name = "token")] string prevToken,
                [MessageParameter(Name = "resetCode")] string resetCode,
                [MessageParameter(Name = "newPassword")] string newPassword);

        // URL block page interaction
        [OperationContract]
        [WebInvoke(UriTemplate = "/api/ttp/url/decode-url",
            Method = "POST",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped)]
        void TtpDecodeUrl([MessageParameter(Name = "data")] string jsonPayload);
    }
}
