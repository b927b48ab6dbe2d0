/*
 * Wraps the cloud proxy for reading archive folder trees and folder contents, secure message
 * policies, detail, search and expiry changes, and online inbox, sent items and message detail.
 * Every proxy call runs inside an OperationContextScope over the shared _context and returns its
 * data through out parameters or a return value. Raw server types are then mapped into model
 * types, either field by field or through RawClassMapper and the Raw*Converter classes. Most
 * methods call CheckState first. The paged methods turn the server's next-page data into a
 * NextPageMetadata the caller passes back to get the following page.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using Evrania.Logging;
using Evrania.Services.Windows.CloudClient.Api.Data;
using Evrania.Services.Windows.CloudClient.Api.Data.Mapping;
using Evrania.Services.Windows.CloudClient.Api.Xdk;
using Evrania.Services.Windows.Model;
using Evrania.Services.Windows.Model.Exceptions;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.ArchiveFolders;
using Evrania.Services.Windows.Interfaces.Data.ArchiveQuery;
namespace Evrania.Services.Windows.CloudClient.Api
{
    /// <summary>
    /// Evrania Service API
    /// </summary>
    internal partial class MsoServiceApi :
        XdkClientBase,
        IMsoService
    {
        /// <summary>
        /// Gets the online folder structure. This is the heart of the api--it
        /// fetches the online outlook folder structure for use in various places.
        /// </summary>
        /// <returns>The complete folder tree.</returns>
        public virtual ArchiveFoldersFolderResult GetCompleteFolderTree(string user, bool archive)
        {
            CheckState();

            ArchiveFoldersFolderResult result = new ArchiveFoldersFolderResult();

            PitsItemRaw[] folders;
            // OperationContextScope makes _context the current WCF operation context for the proxy
            // call inside the block, and disposing it restores the previous context, so the call
            // must stay inside the using.
            using (new OperationContextScope(_context))
            {
                _cloudProxy.GetCompleteFolderTree(user, archive, out folders);
            }

            // A null or empty array returns a fresh ArchiveFoldersFolderResult with nothing filled
            // in, after logging at error level.
            if (folders == null || folders.Length == 0)
            {
                // Not found
                if (_log.IsErrorEnabled) _log.Error("{0}: GetCompleteFolderTree, returned empty data set.", "API");
                return result;
            }
            if (_log.IsDebugEnabled) _log.Debug("{0}: GetCompleteFolderTree, returned {1} items.", "API", folders.Length);

            // Only the top-level array is searched, never nested subfolders. The match is
            // case-insensitive: a type such as "Root" upper-cases to "ROOT" and matches. Entries
            // with a blank type are skipped.
            PitsItemRaw rootItem = folders.FirstOrDefault(
                folder => !string.IsNullOrWhiteSpace(folder.WellKnownType) &&
                    folder.WellKnownType.ToUpperInvariant().Contains("ROOT"));

            if (rootItem == null)
            {
                if (_log.IsErrorEnabled) _log.Error("{0}: GetCompleteFolderTree, unable to find top-level item with type = '{1}'.", "API", "ROOT");
                return result;
            }

            // A blank root name is overwritten with the user argument on the returned raw object
            // itself, so the top node of the tree always has a label.
            if (string.IsNullOrWhiteSpace(rootItem.Name))
            {
                rootItem.Name = user;
                if (_log.IsDebugEnabled) _log.Debug("{0}: GetCompleteFolderTree, the name for the top-level '{1}' folder was empty.  Replaced with '{2}'.", "API", "ROOT", user);
            }

            // Converting just the root builds the whole tree beneath it recursively. The root gets
            // an empty parent id, and TopLevelCount is always 1 on this path.
            var topItem = Convert(new[] {rootItem}, string.Empty).ToList(); // Kick things off with the root item
            result.TopLevelCount = topItem.Count;
            result.Folders = new List<ArchiveFoldersFolder>(topItem);
            return result;
        }

        /// <summary>
        /// Maps raw items into folders recursively. Each item's subfolders are converted with that
        /// item's Token as their parent id, and each level is sorted by name before it is returned.
        /// Null entries are skipped at every level, and recursion goes as deep as the tree the
        /// server sent.
        /// </summary>
        internal List<ArchiveFoldersFolder> Convert(PitsItemRaw[] items, string parentId)
        {
            List<ArchiveFoldersFolder> converted = new List<ArchiveFoldersFolder>();
            foreach (var item in items)
            {
                if (item == null)
                    continue;

                // Parent count is the only primitive thing here that isn't completely nested. All of the
                // other thinks are recursive (e.g. 3 levels deep might mean some zero and some >0) results.
                int subFolderCount = (item.SubFolders == null ? 0 : item.SubFolders.Length);

                List<ArchiveFoldersFolder> children = null;
                // subFolderCount counts raw array slots, null entries included. An item whose
                // SubFolders has length 3 with one null reports 3 but gets a child list of 2.
                // Leaves keep children as null rather than an empty list.
                if (subFolderCount > 0)
                    children = Convert(item.SubFolders, item.Token);

                var convergeItem = new ArchiveFoldersFolder(item.Token, parentId, item.Name,
                    subFolderCount, ParseFolderType(item.WellKnownType), children);
                converted.Add(convergeItem);
            }
            // The comparison is invariant and ignores case, so "inbox" and "Inbox" tie.
            // String.Compare orders a null name before any non-null one.
            converted.Sort((x, y) => String.Compare(x.Name, y.Name, StringComparison.InvariantCultureIgnoreCase));
            return converted;
        }

        /// <summary>
        /// Gets the Archive folders structure.
        /// </summary>
        /// <param name="emailAddress">The email address.</param>
        /// <param name="archive">if set to <c>true</c> [archive].</param>
        /// <param name="parentId">The parent identifier.</param>
        /// <param name="depth">The depth.</param>
        /// <returns>Folder structure</returns>
        public virtual ArchiveFoldersFolderResult GetArchiveFolders_Folders(string emailAddress, bool archive, string parentId, long depth)
        {
            CheckState();

            ArchiveFoldersFolderResult result = new ArchiveFoldersFolderResult();

            PitsItemRaw[] folders;
            // The blank-parent flag is captured before the call because the root handling below
            // depends on the original request and not on what comes back.
            bool parentIdIsEmpty = string.IsNullOrWhiteSpace(parentId);
            // The depth sent depends only on parentId: 3 levels when it is blank, 2 when a
            // specific folder is requested. The incoming depth argument is replaced.
            depth = string.IsNullOrWhiteSpace(parentId) ? 3 : 2;
            using (new OperationContextScope(_context))
            {
                // A null emailAddress falls back to the logged-in _userName.
                _cloudProxy.GetFolderTree(archive, depth, parentId, emailAddress ?? this._userName, out folders);
            }

            // If we've clicked the root folder node, parentId will be not set (empty string). The default response wants
            // to be "ROOT" in that case so we've got a known issue (the extract menu can be confused when called on the root folder).
            // Because we're not the server/api/whatever, we don't have direct control here. Parent id
            // will of course be empty on startup, so don't check for it.
            string requestingRootFolder = null;
            // For a blank-parent request that returns exactly one entry, that entry's token
            // becomes the parent id of every returned folder. If its type contains ROOT, its
            // subfolders replace the list. Example: one ROOT item with 4 subfolders yields 4
            // folders, each with the root token as parent.
            if (parentIdIsEmpty && folders != null && folders.Length == 1) {
                var maybeRoot = folders.First();
                requestingRootFolder = maybeRoot.Token;
                var wkt = maybeRoot.WellKnownType;
                if (!string.IsNullOrWhiteSpace(wkt) && wkt.ToUpperInvariant().Contains("ROOT"))
                    folders = maybeRoot.SubFolders;
            }

            // This check runs after the root unwrapping because the root's SubFolders may be null
            // or empty.
            if (folders == null || folders.Length == 0)
            {
                // Not found
                return result;
            }

            List<ArchiveFoldersFolder> resultFolders = new List<ArchiveFoldersFolder>();
            // Unlike Convert, this builds a flat list with no child lists. Deeper levels show up
            // only as subFolderCount, and a later call with a folder's Token as parentId fetches
            // them.
            foreach (var folder in folders)
            {
                if (folder == null)
                    continue;

                int subFolderCount = (folder.SubFolders == null ? 0 : folder.SubFolders.Length);
                // requestingRootFolder is set only on the single-entry blank-parent path.
                // Otherwise every folder takes the caller's parentId, which may be blank.
                string theParentId = requestingRootFolder ?? parentId;

                var convert = new ArchiveFoldersFolder(folder.Token, theParentId, folder.Name,
                    subFolderCount, ParseFolderType(folder.WellKnownType));
                resultFolders.Add(convert);
            }
            resultFolders.Sort((x, y) => String.Compare(x.Name, y.Name, StringComparison.InvariantCultureIgnoreCase));
            // TopLevelCount is the number of non-null folders kept, which can be fewer than the
            // server returned.
            result.TopLevelCount = resultFolders.Count;
            result.Folders = new List<ArchiveFoldersFolder>(resultFolders);

            return result;
        }

        /// <summary>
        /// Gets the archive folders messages.
        /// </summary>
        /// <param name="emailAddress">The email address.</param>
        /// <param name="archive">if set to <c>true</c> [archive].</param>
        /// <param name="parentId">The parent identifier.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="count">The count.</param>
        /// <param name="sortField">The sort field.</param>
        /// <returns></returns>
        public virtual ArchiveFoldersMessageResult GetArchiveFoldersMessages(string emailAddress, bool archive, string parentId, long offset, long count, ArchiveFoldersMessageSortField sortField)
        {
            CheckState();

            ArchiveFoldersMessageResult result = new ArchiveFoldersMessageResult();

            long totalCount;
            PitsItemRaw[] archiveMessages;
            using (new OperationContextScope(_context))
            {
                // The sort field goes out as the enum member's name. offset and count page through
                // the folder, and totalCount comes back as the server's overall figure, not the
                // page size.
                _cloudProxy.GetFolderContent(archive, offset, count, parentId, sortField.ToString(), emailAddress ?? this._userName,
                                             out totalCount, out archiveMessages);
            }
            // TotalCount is set before the empty check, so a page past the end still carries the
            // server's total with no messages.
            result.TotalCount = totalCount;

            if (archiveMessages == null || archiveMessages.Length == 0)
            {
                return result;
            }

            List<ArchiveFoldersMessage> archiveFoldersMessages = new List<ArchiveFoldersMessage>();
            foreach (var archiveMessage in archiveMessages)
            {
                // Entries without a token are logged at warn level and dropped, so BatchCount can
                // be lower than the number of items the server sent.
                if (string.IsNullOrEmpty(archiveMessage.Token))
                {
                    _log.Warn("mtoken is empty for archive-folders item. subject : {0}, mc-smash : {1}, date-received : {2}",archiveMessage.Subject,archiveMessage.LegacySmash,archiveMessage.ReceivedDate);
                    continue;
                }

                // The indexed To string is used as both display name and address of a single
                // MailAddress. NormalizedSubject is derived from the same raw subject through
                // Utils.NormalizeSubject.
                ArchiveFoldersMessage archiveFoldersMessage = new ArchiveFoldersMessage(archiveMessage.Token)
                {
                    To = new[] {new MailAddress(archiveMessage.IndexedToString, archiveMessage.IndexedToString)},
                    Subject = archiveMessage.Subject,
                    NormalizedSubject = Utils.NormalizeSubject(archiveMessage.Subject),
                    Size = archiveMessage.Size,
                    HasAttachments = archiveMessage.HasAttachments,
                    InternetMessageId = archiveMessage.InternetMessageId,
                    LegacySmash = archiveMessage.LegacySmash,
                    ConversationThreadId = archiveMessage.ConversationThreadId
                };

                // From, Sender and ReceivedDate are set only when the server supplied them.
                // Otherwise the message keeps its defaults, and the date goes through
                // GetTimeFromApiDateTime.
                if (archiveMessage.From != null)
                    archiveFoldersMessage.From = archiveMessage.From.ToAddress();

                if (archiveMessage.Sender != null)
                    archiveFoldersMessage.Sender = archiveMessage.Sender.ToAddress();

                if (archiveMessage.ReceivedDate != null)
                    archiveFoldersMessage.ReceivedDate = GetTimeFromApiDateTime(archiveMessage.ReceivedDate);

                archiveFoldersMessages.Add(archiveFoldersMessage);
            }
            result.Messages = archiveFoldersMessages;
            // BatchCount counts the kept messages in this page, while TotalCount is the server's
            // overall figure.
            result.BatchCount = archiveFoldersMessages.Count;

            return result;
        }

        /// <summary>
        /// Gets the Secure Message stationery policies.
        /// </summary>
        /// <returns>Stationery policies.</returns>
        public virtual IEnumerable<Policy> GetStationeryPolicies()
        {
            CheckState();

            Policy[] policies;
            using (new OperationContextScope(_context))
            {
                _cloudProxy.GetStationaryPolicies(out policies);
            }

            // The array is returned as received, so a null from the proxy reaches the caller as
            // null. GetAllSecureMessagePolicies, by contrast, substitutes an empty list.
            return policies;
        }

        /// <summary>
        /// Get the secure doc sharing policies.
        /// </summary>
        /// <returns>Doc sharing policies.</returns>
        public virtual IEnumerable<Policy> GetDocumentPolicies()
        {
            CheckState();

            Policy[] policies;
            using (new OperationContextScope(_context))
            {
                _cloudProxy.GetDocumentPolicies(out policies);
            }
            return policies;
        }

        /// <summary>
        /// Gets the secure message policies.
        /// </summary>
        /// <returns>Message policies.</returns>
        public virtual IEnumerable<SecureMessagePolicy> GetSecureMessagePolicies()
        {
            CheckState();

            var policies = new List<SecureMessagePolicy>();

            // Without _ue there are no capabilities to read, so an empty list is returned before
            // any capability lookup or server call.
            if (_ue == null) // We are not logged in
            {
                return policies;
            }

            var capContainer = new CapabilitiesContainer(this._ue.Capabilities);
            // Presence is checked before the indexer is read. The V2 capability, when present and
            // true, wins and fetches the full list from the server. Otherwise the older capability
            // yields one fixed local policy, and neither yields an empty list.
            if (capContainer.IsCapPresent("Gateway.Transport.CCM.V2") && capContainer["Gateway.Transport.CCM.V2"])
            {
                return GetAllSecureMessagePolicies();
            }

            if (capContainer.IsCapPresent("Gateway.Transport.CCM") && capContainer["Gateway.Transport.CCM"])
            {
                SecureMessagePolicy smp = new SecureMessagePolicy { Id = "2", Description = "Closed Circuit Messaging" };
                policies.Add(smp);
            }

            return policies;
        }

        /// <summary>
        /// Gets the secure message policies.
        /// </summary>
        /// <returns>Message policies</returns>
        public virtual IEnumerable<SecureMessagePolicy> GetAllSecureMessagePolicies()
        {
            CheckState();

            SecureMessagePolicyRaw[] policies = null;
            using (new OperationContextScope(_context))
            {
                _cloudProxy.GetSecureMessagePolicies(out policies);
            }

            // A null array from the proxy becomes an empty list, so callers can enumerate the
            // result without a null check.
            if (policies == null)
            {
                return new List<SecureMessagePolicy>();
            }

            // RawClassMapper maps every raw policy to a SecureMessagePolicy, and its Instances
            // collection is returned as the result.
            var result = new RawClassMapper<SecureMessagePolicyRaw, SecureMessagePolicy>(policies);

            return result.Instances;
        }

        /// <summary>
        /// Get the Secure Message detail for the given secure message id
        /// </summary>
        /// <param name="messageId">secure message id</param>
        /// <returns>Message detail</returns>
        public virtual SecureMessageDetail GetSecureMessageDetailFromId(string messageId)
        {
            CheckState();

            SecureMessageAllowedActionsRaw allowedActions;
            SecureMessageSettingsRaw settings;
            SecureMessageRecipientsStatusRaw[] recipientsStatus;
            SecureMessageUserPolicyTagsRaw[] policyTags;
            SecureMessageUserStatusRaw userStatus;
            using(new OperationContextScope(_context))
            {
                _cloudProxy.GetSecureMessageDetailFromId(messageId,
                    out allowedActions, out settings, out recipientsStatus, out policyTags, out userStatus);
            }
            // Convert to internal types
            return SecureMessageDetailRaw.GenerateSecureMessageDetails(allowedActions,
                settings, recipientsStatus, policyTags, userStatus, messageId);
        }

        /// <summary>
        /// Get the Secure Message detail for the given message smash
        /// </summary>
        /// <param name="mailXSmash">Message smash data</param>
        /// <returns>Message detail</returns>
        public virtual SecureMessageDetail GetSecureMessageDetail(MailXSmash mailXSmash)
        {
            CheckState();

            // Get raw response from service
            SecureMessageAllowedActionsRaw allowedActions;
            SecureMessageSettingsRaw settings;
            SecureMessageRecipientsStatusRaw[] recipientsStatus;
            SecureMessageUserPolicyTagsRaw[] policyTags;
            SecureMessageUserStatusRaw userStatus;
            string messageId;
            using(new OperationContextScope(_context))
            {
                // The header date is formatted with ToApiDateTimeLookup, and From is rebuilt as
                // "DisplayName <Address>". mailXSmash and its From must be non-null here or a
                // NullReferenceException is thrown.
                var strHeaderDate = mailXSmash.HeaderDate.ToApiDateTimeLookup();
                var from = mailXSmash.From.DisplayName + " <" + mailXSmash.From.Address + ">";
                
                _cloudProxy.GetSecureMessageDetail(mailXSmash.LegacySmash, strHeaderDate,
                    mailXSmash.Subject,
                    from,
                    mailXSmash.InternetMessageId,
                    mailXSmash.ExchangeThreadId,
                    out messageId,
                    out allowedActions, out settings, out recipientsStatus, out policyTags, out userStatus);
            }
            // Convert to internal types
            return SecureMessageDetailRaw.GenerateSecureMessageDetails(allowedActions,
                settings, recipientsStatus, policyTags, userStatus, messageId);
        }

        /// <summary>
        /// The day count is forwarded as a string exactly as given. Nothing is parsed or checked
        /// locally, and the call returns nothing.
        /// </summary>
        public virtual void ExtendSecureMessageExpiryDate(string messageId, string days)
        {
            using (new OperationContextScope(_context))
            {
                _cloudProxy.ExtendSecureMessageExpiryDate(messageId, days);
            }
        }

        /// <summary>
        /// The date string is sent unchanged, so callers must already have formatted it as the
        /// parameter name states.
        /// </summary>
        public virtual void SetSecureMessageExpiryDate(string messageId, string dateInIso8601)
        {
            using (new OperationContextScope(_context))
            {
                _cloudProxy.SetSecureMessageExpiryDate(messageId, dateInIso8601);
            }
        }

        /// <summary>
        /// A single proxy call with no result. Any exception from the proxy propagates to the
        /// caller unchanged.
        /// </summary>
        public void RecallSecureMessage(string messageId)
        {
            using (new OperationContextScope(_context))
            {
                _cloudProxy.RecallSecureMessage(messageId);
            }
        }

        /// <summary>
        /// Search for Secure Messages
        /// </summary>
        public virtual QueryResult SearchSecureMessages(string xmlQuery, NextPageMetadata nextPageMetadata)
        {
            CheckState();
            // Only null is rejected. An empty query string is encoded and sent like any other.
            if (xmlQuery == null) throw new ArgumentNullException("xmlQuery");
            // The full XML query is written to the log only when debug logging is on.
            if (_log.IsDebugEnabled) _log.Debug(xmlQuery);

            // The query is sent as a UTF-8 byte stream rather than as a string argument.
            byte[] xmlQueryBytes = Encoding.UTF8.GetBytes(xmlQuery);
            using (new OperationContextScope(_context))
            {
                // WebOperationContext.Current is read inside the scope, and the content type is
                // set only when a web context exists.
                if (WebOperationContext.Current != null)
                    WebOperationContext.Current.OutgoingRequest.ContentType = "application/xml";

                long totalCount;
                long queryDuration;
                ResultMessageRaw[] results;
                NextPageMetadataRaw[] nextPageMetadataRaw;
                using (var queryStream = new MemoryStream(xmlQueryBytes))
                {
                    // The stopwatch times the whole proxy round trip. It is logged next to the
                    // server-reported queryDuration and is not returned.
                    var sw = Stopwatch.StartNew();
                    bool queryCapReached_IgnoredForNow;
                    // A null nextPageMetadata runs the XML query as a first page. Otherwise only
                    // NextPageToken is sent and the query stream goes unused.
                    if (nextPageMetadata == null)
                    {
                        _cloudProxy.SearchSecureMessage(queryStream, out nextPageMetadataRaw, out queryCapReached_IgnoredForNow, out queryDuration, out totalCount, out results);
                    }
                    else
                    {
                        _cloudProxy.SearchSecureMessageNextPageId(nextPageMetadata.NextPageToken, out nextPageMetadataRaw, out queryCapReached_IgnoredForNow, out queryDuration, out totalCount, out results);
                    }
                    sw.Stop();
                    if (_log.IsDebugEnabled) _log.Debug("Secure Message Search - Web query completed in: {0}. Results: {1}. Grid query time: {2} ms.", sw.Elapsed, totalCount, queryDuration);
                }

                NextPageMetadata nextPageMetadataOut = null;
                // Next-page data is returned only when this page had results and the server sent
                // metadata, and only the first metadata entry is mapped. In every other case
                // NextPageMetadata is null.
                if (results != null && results.Any() && nextPageMetadataRaw != null && nextPageMetadataRaw.Any())
                {
                    var nextPageMetadataResult = new RawClassMapper<NextPageMetadataRaw, NextPageMetadata>(nextPageMetadataRaw.First());
                    nextPageMetadataOut = nextPageMetadataResult.Instance;
                }

                return new QueryResult
                    {
                        NextPageMetadata = nextPageMetadataOut,
                        TotalCount = totalCount,
                        QueryDuration = queryDuration,
                        Results = Convert(results)
                    };
            }
        }

        /// <summary>
        /// Get Secure Message Sent Items
        /// </summary>
        /// <param name="nextPageMetadata">next page metadata</param>
        public virtual OnlineItemsResult GetSecureMessageSentItems(NextPageMetadata nextPageMetadata)
        {
            CheckState();
            // A null argument is replaced by a default NextPageMetadata, so its default Fields,
            // PageSize and NextPageToken make up the request.
            if (nextPageMetadata == null)
            {
                nextPageMetadata = new NextPageMetadata();
            }

            MessageRaw[] results;
            NextPageMetadataRaw[] nextPageMetadataRaw;
            long queryDuration;
            using (new OperationContextScope(_context))
            {
                _cloudProxy.GetSecureMessageSentItems(nextPageMetadata.Fields, nextPageMetadata.PageSize, nextPageMetadata.NextPageToken, out results, out nextPageMetadataRaw, out queryDuration);
            }

            var nextPageResult = new NextPageMetadata();
            // Unlike search, this falls back to an empty NextPageMetadata rather than null when
            // there are no results or no metadata.
            if (results != null && results.Any() && nextPageMetadataRaw != null && nextPageMetadataRaw.Any())
            {
                var nextPageMetadataResult = new RawClassMapper<NextPageMetadataRaw, NextPageMetadata>(nextPageMetadataRaw.First());
                nextPageResult = nextPageMetadataResult.Instance;
            }

            // Items start as an empty array, so the result never carries a null item list even
            // when the proxy returns null.
            MailMessage[] items = new MailMessage[0];
            if (results != null)
            {
                var resultConverter = new RawMessageConverter();
                items = resultConverter.Convert(results).ToArray();
            }

            return new OnlineItemsResult(items, nextPageResult, queryDuration);
        }

        /// <summary>
        /// View online sent items
        /// </summary>
        /// <param name="accountAddress"></param>
        /// <param name="folderKind">folder type</param>
        /// <param name="nextPageMetadata">next page metadata</param>
        /// <param name="culture">current culture info by client app</param>
        public virtual OnlineItemsResult ViewOnlineFolder(string accountAddress, OnlineFolderKind folderKind, NextPageMetadata nextPageMetadata, string culture)
        {
            CheckState();
            // These start initialized because a folder kind other than Inbox or Sent makes no
            // proxy call. The method then returns no items, an empty NextPageMetadata and a
            // duration of 0.
            MessageRaw[] results = null;
            NextPageMetadataRaw[] nextPageMetadataRaw = null;
            long queryDuration = 0L;
            if (nextPageMetadata == null)
            {
                nextPageMetadata = new NextPageMetadata();
            }
            // A null culture becomes an empty string. Only the Inbox call sends it, and the Sent
            // call ignores it.
            if (culture == null)
            {
                culture = string.Empty;
            }
            using (new OperationContextScope(_context))
            {
                switch (folderKind)
                {
                    case OnlineFolderKind.Inbox:
                        // The address, or _userName when it is null, is escaped with
                        // Uri.EscapeDataString, so "@" becomes "%40" and a space becomes "%20".
                        _cloudProxy.ViewOnlineInbox(Uri.EscapeDataString(accountAddress ?? this._userName), nextPageMetadata.Fields, nextPageMetadata.PageSize, nextPageMetadata.NextPageToken, culture,
                                                    out results, out nextPageMetadataRaw, out queryDuration);
                        break;
                    case OnlineFolderKind.Sent:
                        _cloudProxy.ViewOnlineSentItems(Uri.EscapeDataString(accountAddress ?? this._userName), nextPageMetadata.Fields, nextPageMetadata.PageSize, nextPageMetadata.NextPageToken,
                                                        out results, out nextPageMetadataRaw, out queryDuration);
                        break;
                }
            }

            var nextPageResult = new NextPageMetadata();
            if (results != null && results.Any() && nextPageMetadataRaw != null && nextPageMetadataRaw.Any())
            {
                var nextPageMetadataResult = new RawClassMapper<NextPageMetadataRaw, NextPageMetadata>(nextPageMetadataRaw.First());
                nextPageResult = nextPageMetadataResult.Instance;
            }

            MailMessage[] items = new MailMessage[0];
            if (results != null)
            {
                var resultConverter = new RawMessageConverter();
                items = resultConverter.Convert(results).ToArray();
            }

            return new OnlineItemsResult(items, nextPageResult, queryDuration);
        }

        public virtual MailMessage GetMessageDetail(string accountAddress, string messageId)
        {
            CheckState();
            MessageDetailRaw results = null;
            using (new OperationContextScope(_context))
            {
                // Only the proxy call is guarded, so exceptions thrown by the converter below are
                // never remapped.
                try
                {
                    results = _cloudProxy.GetMessageDetail(messageId);

                } catch (Exception e)
                {
                    // Every failure is logged first. A WebClientExceptionApi with status 404, 204
                    // or 500, or any CommunicationException, is then rethrown as an
                    // MsoServiceWebException carrying NotFound, code 1 and the original as inner
                    // exception.
                    if (_log.IsErrorEnabled) _log.Error("Failed to get message details: " + e.Message);

                    // We need logical error massage for user. Versions of Evrania Outlook earlier than 5.71 would only display a generic error if we leave exception not converted here.
                    if (((e is WebClientExceptionApi) && (((WebClientExceptionApi)e).StatusCode == HttpStatusCode.NotFound || ((WebClientExceptionApi)e).StatusCode == HttpStatusCode.NoContent || ((WebClientExceptionApi)e).StatusCode == HttpStatusCode.InternalServerError)) ||
                        (e is CommunicationException))
                    {
                        if (_log.IsErrorEnabled) _log.Error("Message details not found in the archive.");
                        throw new MsoServiceWebException(HttpStatusCode.NotFound, "0001 Message Not Found In Archive", 1, e);
                    }
                    
                    // We do not want to mess-up Api's ErrorHandler behavior. If exception occurs in other cases, then "let it crash" as current implementation.
                    // Because re-throwing-Without-convert-to-string-message may cause another un-expectable behavior.
                    throw;
                }
            }

            // Any other exception was rethrown with "throw;", which keeps its original stack
            // trace. Reaching this line means the proxy call succeeded, and the converter gets
            // null as its second argument.
            var detailConverter = new RawMessageDetailConverter();
            return detailConverter.Convert(results, null);
        }

        public virtual DeliveryMetadata GetDeliveryMetadata(string messageId, string recipient)
        {
            CheckState();
            DeliveryMetadataRaw results;
            using (new OperationContextScope(_context))
            {
                results = _cloudProxy.GetDeliveryMetadata(messageId, recipient);
            }

            // The raw delivery metadata goes to the converter as received, with no local null
            // check before conversion.
            var detailConverter = new RawDeliveryMetadataConverter();
            var converted = detailConverter.Convert(results);

            return converted;
        }
    }
}
