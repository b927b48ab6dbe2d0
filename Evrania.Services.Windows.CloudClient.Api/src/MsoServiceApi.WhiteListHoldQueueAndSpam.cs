/*
 * Wraps a cloud service proxy for whitelist and block entries, personal and moderated hold queues,
 * spam reports, legacy DN resolution, smart folders and connectivity checks. Most public methods
 * call CheckState first, replace a missing account address with _userName, escape the address with
 * Uri.EscapeDataString, and make the proxy call inside an OperationContextScope over the shared
 * _context. Raw proxy types come back through RawClassMapper or the Convert helper as model types.
 * IsSpam reports do not use the proxy: they post a JSON payload to a separate V2 endpoint through
 * a web client, and any failure there surfaces as an McFault.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.ServiceModel;
using MailMessage = Evrania.Services.Windows.Interfaces.Data.MailMessage;
using Evrania.Logging;
using Evrania.Services.Windows.CloudClient.Api.Data;
using Evrania.Services.Windows.CloudClient.Api.Data.Mapping;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces;
using Evrania.Services.Windows.Interfaces.Faults;
using FolderType = Evrania.Services.Windows.Interfaces.Data.FolderType;
using System.Diagnostics.CodeAnalysis;
using Evrania.Services.Windows.Model;
using Evrania.Services.Windows.CloudClient.Api.Xdk;

namespace Evrania.Services.Windows.CloudClient.Api
{
    internal partial class MsoServiceApi : XdkClientBase, IMsoService, IDisposable
    {
        #region White List

        /// <summary>
        /// Fetches the whitelist page by page and accumulates raw entries, then maps them all to
        /// ManagedSource in one pass after the loop.
        /// </summary>
        public virtual IEnumerable<ManagedSource> GetAllWhiteList(string accountAddress, BlockType[] blockTypesFilter)
        {
            this.CheckState();

            // Null, empty or whitespace addresses fall back to the authenticated user's email.
            if (string.IsNullOrWhiteSpace(accountAddress))
            {
                accountAddress = this._userName;
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug("getting whitelist for [{0}]", accountAddress);
            }

            List<ManagedSourceRaw> itemList = new List<ManagedSourceRaw>();
            // The scope makes _context the current operation context for every proxy call in the
            // block, and disposing it restores the previous one.
            using (new OperationContextScope(this._context))
            {
                int totalCount = 0;
                int startIndex = 0;
                ManagedSourceRaw[] messageList;
                do
                {
                    // A null or empty filter sends a null where clause, which requests no
                    // filtering. Otherwise each block type goes through the ToString method group
                    // and the results are comma-joined in parentheses, so two types become
                    // "(X,Y)".
                    string where = blockTypesFilter == null || blockTypesFilter.Length == 0 ? null : string.Format("({0})", string.Join(",", blockTypesFilter.Select<BlockType, string>(
                        ToString)));
                    this._cloudProxy.GetWhitelist(Uri.EscapeDataString(accountAddress), null, startIndex, CommonMaxPageSize, where, out totalCount, out messageList);

                    // Advances by a full page each pass. With a page size of 100 and totalCount
                    // 250, requests start at 0, 100 and 200, and the third returns 50 entries.
                    startIndex += CommonMaxPageSize;

                    if (_log.IsDebugEnabled) _log.Debug("this request pageEntries: {0}, totalCount: {1}", messageList.Length, totalCount);
                    // The loop continues only while the last page was full and fewer entries than
                    // totalCount have been collected. A null or short page ends it, as the
                    // 50-entry page does in the example above.
                    if (messageList != null) itemList.AddRange(messageList);

                } while ((messageList != null) && (messageList.Length >= CommonMaxPageSize && (itemList.Count < totalCount)));

                if (_log.IsDebugEnabled) _log.Debug("total count: {0}, entries: {1}", totalCount, itemList.Count);
            }

            // Keys are raw property names and values are target property names. The raw "Type"
            // value lands in BlockTypeString, and the other three keep their names.
            var mapping = new Dictionary<string, string>(itemList.Count)
             {
                 {"From", "From"},
                 {"Id", "Id"},
                 {"To", "To"},
                 {"Type", "BlockTypeString"},
             };
            var mapper = new RawClassMapper<ManagedSourceRaw, ManagedSource>(itemList, mapping);
            // ToList materializes the mapped sequence, so the caller receives a finished list.
            return mapper.Instances.ToList();
        }

        /// <summary>
        /// Validates every entry, converts the batch into raw tags and sends it in one proxy call.
        /// The result is whatever the service returns, which may be null.
        /// </summary>
        public virtual IEnumerable<ManagedSource> AddWhiteListEntries(string accountAddress, IEnumerable<ManagedSource> entries)
        {
            this.CheckState();

            // The null check on entries runs after CheckState but before the address fallback, so
            // a null batch throws without any network call.
            if (entries == null)
            {
                throw new ArgumentNullException("entries");
            }

            if (string.IsNullOrWhiteSpace(accountAddress))
            {
                accountAddress = this._userName;
            }

            List<WhiteListTagRaw> rawWhitelistTags = new List<WhiteListTagRaw>();
            foreach (var receivedWhitelistEntry in entries)
            {
                // The nested checks accept only Blocked, Permitted or WhiteListed. The first entry
                // with any other type throws ArgumentException before anything is sent, so an
                // invalid entry anywhere rejects the whole batch.
                if (receivedWhitelistEntry.BlockType != BlockType.Blocked)
                {
                    if (receivedWhitelistEntry.BlockType != BlockType.Permitted)
                    {
                        if (receivedWhitelistEntry.BlockType != BlockType.WhiteListed)
                        {
                            throw new ArgumentException(string.Format("Only {0} or {1} or {2} are allowed for new entries. Given: {3}.", BlockType.Blocked, BlockType.Permitted, BlockType.WhiteListed, receivedWhitelistEntry.BlockType));
                        }
                    }
                }

                // The entry's Token is sent as FromEmailId. Kind is "whiteList" for WhiteListed
                // and "permitted" for Permitted. Only Blocked can reach the final "blocked"
                // branch, because validation above removed the other types.
                rawWhitelistTags.Add(new WhiteListTagRaw()
                {
                    From = receivedWhitelistEntry.From,
                    FromEmailId = receivedWhitelistEntry.Token,
                    Kind = receivedWhitelistEntry.BlockType == BlockType.WhiteListed ? "whiteList" : receivedWhitelistEntry.BlockType == BlockType.Permitted ? "permitted" : "blocked"
                });
                if (_log.IsDebugEnabled) _log.Debug("AddWhiteListEntries: From: {0}, FromEmailId: {1}, kind: {2}", receivedWhitelistEntry.From, receivedWhitelistEntry.Token, receivedWhitelistEntry.BlockTypeString);
            }   

            ManagedSource[] addedEntries;
            using (new OperationContextScope(this._context))
            {
                this._cloudProxy.AddWhitelistEntries(
                    Uri.EscapeDataString(accountAddress),
                    rawWhitelistTags.ToArray(),
                    out addedEntries);
            }

            // A null or empty service result is only logged as an error. It is not thrown, and it
            // is returned to the caller as is.
            if (addedEntries != null && addedEntries.Any())
            {
                foreach (var addedEntry in addedEntries)
                {
                    if (_log.IsDebugEnabled) _log.Debug("AddWhiteListEntries: Successfully {0} {1}.", addedEntry.BlockTypeString, addedEntry.From);
                }
            }
            else
            {
                if (_log.IsErrorEnabled) _log.Error("AddWhiteListEntries: returned an empty results set.");
            }

            return addedEntries;
        }

        /// <summary>
        /// Wraps a single entry in a one-element batch. If the service returns an empty array,
        /// First throws InvalidOperationException, and a null result throws ArgumentNullException
        /// from LINQ.
        /// </summary>
        public virtual ManagedSource AddWhiteListEntry(string accountAddress, ManagedSource entry)
        {
            if (string.IsNullOrWhiteSpace(accountAddress))
            {
                accountAddress = this._userName;
            }
            return this.AddWhiteListEntries(accountAddress, new[] { entry }).First();
        }

        /// <summary>
        /// Each id is wrapped in an IdTagRaw inside one IdTagRawCollection and removed in a single
        /// call. A null entryId makes Select throw ArgumentNullException inside the scope.
        /// </summary>
        public virtual void DeleteWhiteListEntries(string accountAddress, IEnumerable<string> entryId)
        {
            this.CheckState();

            // If accountAddress is not set, fill it in with the current authenticated user's email
            if (string.IsNullOrWhiteSpace(accountAddress))
            {
                accountAddress = this._userName;
            }

            using (new OperationContextScope(this._context))
            {
                var removeBatch = new IdTagRawCollection();
                removeBatch.Ids = entryId.Select(i => new IdTagRaw() { Id = i }).ToArray();

                this._cloudProxy.DeleteWhitelistEntries(Uri.EscapeDataString(accountAddress), removeBatch);
            }
        }

        /// <summary>
        /// Deletes a single id by passing it to the batch delete as a one-element array.
        /// </summary>
        public virtual void DeleteWhiteListEntry(string accountAddress, string entryId)
        {
            if (string.IsNullOrWhiteSpace(accountAddress))
            {
                accountAddress = this._userName;
            }

            this.DeleteWhiteListEntries(accountAddress, new[] { entryId });
        }

        #endregion

        #region Hold Queue Operations

        /// <summary>
        /// Maps raw hold queue items lazily. Callers call ToArray, so each item converts exactly
        /// once. A null array would make Select throw, which is why callers check items for null
        /// first.
        /// </summary>
        private static IEnumerable<HoldQueueItem> Convert(HoldQueueItemRaw[] items)
        {
            // Each raw item has one recipient, so To is a one-element array, and IndexedToString
            // keeps the bare address string for sorting. A null or empty ReceivedDateString
            // becomes DateTime.MinValue instead of being parsed by FromUtc.
            return items.Select(r => new HoldQueueItem
            {
                From = r.From.ToAddress(),
                To = new MailAddress[] { r.To.ToAddress() },
                IndexedToString = r.To.Address, // For sorting purpose (not normal address
                HasAttachments = r.HasAttachments,
                Token = r.Token,
                Reason = r.Reason,
                ReasonCode = r.ReasonCode,
                ReceivedDate = string.IsNullOrEmpty(r.ReceivedDateString) ? DateTime.MinValue : r.ReceivedDateString.FromUtc(),
                MailRouteString = r.Route,
                Size = r.Size,
                Subject = r.Subject
            });
        }

        /// <summary>
        /// Requests one page of the personal hold queue and returns the items, the server's total
        /// count and the metadata for the next page.
        /// </summary>
        public virtual HoldQueueItemResult GetPersonalOnHoldItems(
            string accountAddress, int pageSize, string nextPageToken)
        {
            this.CheckState();

            NextPageMetadataRaw[] nextPageMetaDatum;
            HoldQueueItemRaw[] items;
            int totalCount;

            // Unlike the whitelist methods, this uses ??, so only a null address falls back. An
            // empty or whitespace address is escaped and sent unchanged.
            using (new OperationContextScope(this._context))
            {
                // If accountAddress is null, use the current authenticated user's email
                this._cloudProxy.GetPersonalOnHold(Uri.EscapeDataString(
                    accountAddress ?? this._userName),
                    pageSize, nextPageToken,
                    out items, out totalCount, out nextPageMetaDatum);
            }

            // Only the first metadata element is mapped, and any others are ignored. When none
            // arrive, nextPageMetaData stays null.
            NextPageMetadata nextPageMetaData = null;
            if (nextPageMetaDatum != null && nextPageMetaDatum.Any())
            {
                var nextPageMetaDataMapper = new RawClassMapper<NextPageMetadataRaw, NextPageMetadata>(
                    nextPageMetaDatum.First());
                nextPageMetaData = nextPageMetaDataMapper.Instance;
            }

            // A null items array returns null even when next-page metadata arrived, so callers
            // must handle a null result as well as an empty page.
            if (items == null)
            {
                return null;
            }

            HoldQueueItem[] res = Convert(items).ToArray();

            // totalCount is the server's count across all pages, and res.Length is the size of
            // this page only.
            if (_log.IsDebugEnabled) _log.Debug("Personal Hold Queue Items: Total {0}, Current Page {1}.", totalCount, res.Length);

            return new HoldQueueItemResult(res, totalCount, nextPageMetaData);
        }

        /// <summary>
        /// Has the same shape and null handling as GetPersonalOnHoldItems but queries the moderated
        /// queue through GetModeratedOnHold.
        /// </summary>
        public virtual HoldQueueItemResult GetModeratedOnHoldItems(
            string accountAddress, int pageSize, string nextPageToken)
        {
            this.CheckState();

            NextPageMetadataRaw[] nextPageMetaDatum;
            HoldQueueItemRaw[] items;
            int totalCount;

            using (new OperationContextScope(this._context))
            {
                // If accountAddress is null, use the current authenticated user's email
                this._cloudProxy.GetModeratedOnHold(Uri.EscapeDataString(
                    accountAddress ?? this._userName),
                    pageSize, nextPageToken,
                    out items, out totalCount, out nextPageMetaDatum);
            }

            NextPageMetadata nextPageMetaData = null;
            if (nextPageMetaDatum != null && nextPageMetaDatum.Any())
            {
                var nextPageMetaDataMapper = new RawClassMapper<NextPageMetadataRaw, NextPageMetadata>(
                    nextPageMetaDatum.First());
                nextPageMetaData = nextPageMetaDataMapper.Instance;
            }

            if (items == null)
            {
                return null;
            }
            
            HoldQueueItem[] res = Convert(items).ToArray();

            if (_log.IsDebugEnabled) _log.Debug("Moderated Hold Queue Items: Total {0}, Current Page {1}.", totalCount, res.Length);

            return new HoldQueueItemResult(res, totalCount, nextPageMetaData);
        }

        public virtual void ReleaseHoldQueueItems(IEnumerable<string> tokens)
        {
            this.CheckState();

            // Builds the id batch before entering the scope, so a null tokens argument throws
            // before any proxy context is set up.
            var msg = new IdTagRawCollection
            {
                Ids = tokens.Select(i => new IdTagRaw() { Id = i }).ToArray()
            };

            using (new OperationContextScope(this._context))
            {
                this._cloudProxy.ReleaseHoldQueueItem(msg);
            }
        }

        /// <summary>
        /// The notify flag chooses between the two reject endpoints. Both text arguments are empty
        /// strings, and they fill the narrative and reason positions used by
        /// RejectHoldQueueItemsWithReason.
        /// </summary>
        public virtual void RejectHoldQueueItems(IEnumerable<string> tokens, bool notify)
        {
            this.CheckState();

            using (new OperationContextScope(this._context))
            {
                if (notify)
                {
                    this._cloudProxy.RejectHoldQueueItemWithNotification(tokens.Select(
                                                    i => new IdTagRaw(i)).ToArray(),
                                                    string.Empty, string.Empty);
                }
                else
                {
                    this._cloudProxy.RejectHoldQueueItemWithoutNotification(tokens.Select(
                                                    i => new IdTagRaw(i)).ToArray(),
                                                    string.Empty, string.Empty);
                }
            }
        }

        /// <summary>
        /// The proxy receives narrative before reason, which is the reverse of this method's
        /// parameter order.
        /// </summary>
        public virtual void RejectHoldQueueItemsWithReason(IEnumerable<string> tokens,
            string reason, string narrative, bool notify)
        {
            this.CheckState();

            using (new OperationContextScope(this._context))
            {
                if (notify)
                {
                    this._cloudProxy.RejectHoldQueueItemWithNotification(tokens.Select(
                                                    i => new IdTagRaw(i)).ToArray(),
                                                    narrative, reason);
                }
                else
                {
                    this._cloudProxy.RejectHoldQueueItemWithoutNotification(tokens.Select(
                                                    i => new IdTagRaw(i)).ToArray(),
                                                    narrative, reason);
                }
            }
        }

        #endregion

        #region Spam

        public virtual void ReportAsSpam(IEnumerable<MailXSmash> spams, ReportSpamType reportSpamType, string recipientAddress)
        {
            // Returns early only for a non-null empty sequence. A null spams argument continues to
            // CheckState and to the reporting paths below.
            if ( (spams != null) && (!spams.Any()) )
            {
                return;
            }

            this.CheckState();

            // New treatment for report message: the new API is used preferentially,
            // even if a list is provided as a parameter
            if (reportSpamType == ReportSpamType.IsSpam)
            {
                // The V2 path runs outside any OperationContextScope because it does not use the
                // proxy, and recipientAddress is not sent on this path.
                ReportMessage(spams);
                return;
            }

            using (new OperationContextScope(this._context))
            {
                // NotSpam items go in ReportAbuse's second array, and any other non-IsSpam type
                // goes in the first. An empty array fills the unused position.
                if ( reportSpamType == ReportSpamType.NotSpam)
                {
                    MailXSmashRawCollection collection = MailXSmashRawCollection.FromMailXSmashes(spams);
                    // When conversion yields no collection or no MailXSmashes, nothing is sent and
                    // the method returns without error.
                    if ( collection?.MailXSmashes != null )
                    {
                        this._cloudProxy.ReportAbuse(new MailXSmashRaw[0], collection.MailXSmashes, recipientAddress);
                    }        
                }
                else
                {
                    MailXSmashRawCollection collection = MailXSmashRawCollection.FromMailXSmashes(spams);
                    if ( collection?.MailXSmashes != null )
                    {
                        this._cloudProxy.ReportAbuse(collection.MailXSmashes, new MailXSmashRaw[0], recipientAddress);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the V2 payload from mail items.
        /// </summary>
        private void ReportMessage(IEnumerable<MailXSmash> smashList)
        {
            var payload = new ApiV2ReportMessagePayloadRaw(smashList);

            ReportMessage(payload);
        }

        /// <summary>
        /// Builds the V2 payload from message id strings.
        /// </summary>
        private void ReportMessage(IEnumerable<string> idList)
        {
            var payload = new ApiV2ReportMessagePayloadRaw(idList);

            ReportMessage(payload);
        }

        /// <summary>
        /// Posts the JSON payload to the report-email endpoint and parses the response. An API
        /// error in the response becomes a Generic McFault.
        /// </summary>
        private void ReportMessage(ApiV2ReportMessagePayloadRaw apiV2ReportMessagePayloadRaw)
        {
            // V2 API
            try
            {
                string responseString;
                // The web client is built from the API binding for the current Token and is
                // disposed before the response is parsed.
                using (var webClientV2 = WebClientFactory.GetWebClientV2(GetApiBinding(this.Token), @"/api/archive/report-email"))
                {
                    responseString = webClientV2.ExecuteRequest(apiV2ReportMessagePayloadRaw.JsonPayload);
                }

                ApiV2ResponseRaw<ApiV2ReportMessageResponseRaw> response = new ApiV2ResponseRaw<ApiV2ReportMessageResponseRaw>(responseString);
                if (response.ApiErrorRaw != null)
                {
                    if (_log.IsErrorEnabled) _log.Error("SPAM: ReportMessage: API Error: " + response.ApiErrorRaw?.Message);
                    // This fault is thrown inside the try, so the catch below logs it a second
                    // time and replaces it with a new Generic fault that carries its message.
                    throw McFault.CreateFault(McFault.FaultReason.Generic, response.ApiErrorRaw?.Message);
                }
            }
            catch (Exception ex)
            {
                 if (_log.IsErrorEnabled) _log.Error("SPAM: ReportMessage: Unable to report message. ", ex);
                 throw McFault.CreateFault(McFault.FaultReason.Generic, ex.Message);
            }
        }

        public virtual void ReportAsSpamWithTokens(IEnumerable<string> messageTokens, ReportSpamType reportSpamType, string recipientAddress)
        {
            // Unlike ReportAsSpam, a null token list returns early here as well as an empty one.
            if ( (messageTokens == null) || (!messageTokens.Any()) )
            {
                return;
            }

            this.CheckState();

            // New treatment for report message: the new API is used preferentially,
            // even if a list is provided as a parameter
            if (reportSpamType == ReportSpamType.IsSpam)
            {
                ReportMessage(messageTokens);
                return;
            }

            using (new OperationContextScope(this._context))
            {
                // Tokens go in the first argument for every type except NotSpam, and in the second
                // for NotSpam. The other argument is null, not an empty array.
                this._cloudProxy.ReportAbuseWithToken(
                     reportSpamType != ReportSpamType.NotSpam ? messageTokens.ToArray() : null,
                     reportSpamType == ReportSpamType.NotSpam ? messageTokens.ToArray() : null, 
                        recipientAddress);
            }
        }

        #endregion

        #region MISC

        /// <summary>
        /// Resolves several Ledns with one call
        /// </summary>
        /// <param name="ledns">Ledns to resolve</param>
        /// <returns>All resolved Ledns</returns>
        public virtual NameValueCollection ResolveLedns(
            IEnumerable<string> ledns)
        {
            // Resolution is keyed by AccountCode, not by a user address, so no _userName fallback
            // applies here.
            this.CheckState();

            LegacyDnResponseRaw[] result;
            using (new OperationContextScope(this._context))
            {
                this._cloudProxy.ResolveLedns(this.AccountCode, ledns.Select(
                    s => new LegacyDnRaw() { LegacyDn = s }).ToArray(), out result);
                if (result != null && result.Length > 0)
                {
                    var res = new NameValueCollection();
                    // The indexer set replaces any existing value, so when the same LegacyDn
                    // appears twice the last Address wins.
                    foreach (var resp in result)
                    {
                        res[resp.LegacyDn] = resp.Address;
                    }
                    return res;
                }
            }

            // A null or empty service result returns null, not an empty collection.
            return null;
        }

        #endregion

        #region Smart Folders

        /// <summary>
        /// Matches are exact and case-sensitive, so "inbox" maps to Unknown. A null input and any
        /// unlisted value also map to Unknown.
        /// </summary>
        private FolderType ParseFolderType(string ft)
        {
            if (ft == null)
                return FolderType.Unknown;

            if (ft == "ROOT")
                return FolderType.Root;
            if (ft == "INBOX")
                return FolderType.Inbox;
            if (ft == "SENT_ITEMS")
                return FolderType.SentItems;
            if (ft == "DELETED_ITEMS")
                return FolderType.DeletedItems;
            if (ft == "OUTBOX")
                return FolderType.Outbox;
            if (ft == "CALENDAR")
                return FolderType.Calendar;
            if (ft == "CONTACTS")
                return FolderType.Contacts;
            if (ft == "NOTES")
                return FolderType.Notes;
            if (ft == "TASKS")
                return FolderType.Tasks;
            if (ft == "JOURNAL")
                return FolderType.Journal;
            if (ft == "DRAFTS")
                return FolderType.Drafts;

            return FolderType.Unknown;
        }

        /// <summary>
        /// Fetches the smart folders for an address, falling back to _userName, and maps them to
        /// SmartFolder models.
        /// </summary>
        public virtual IEnumerable<SmartFolder> GetSmartFolders(string emailAddress)
        {
            this.CheckState();

            if (string.IsNullOrWhiteSpace(emailAddress))
            {
                emailAddress = _userName;
            }

            SmartFolderRaw[] smartFolders;
            using (new OperationContextScope(this._context))
            {
                this._cloudProxy.GetSmartFolders(Uri.EscapeDataString(emailAddress), out smartFolders);
            }

            var results = new List<SmartFolder>();
            var mapper = new RawClassMapper<SmartFolderRaw, SmartFolder>(smartFolders);

            // When the mapper yields no instances, the method returns an empty list instead of
            // null.
            if (mapper.Instances != null)
            {
                results.AddRange(mapper.Instances);
            }

            return results;
        }

        #endregion

        #region Service Status

        /// <summary>
        /// Checks the service connectivity and, optionally, the authenticated connectivity.
        /// </summary>
        public virtual void CheckServiceOnline(bool checkAuthentication)
        {
            // Does not call CheckState. A missing channel is logged and reported as a WebException
            // with ConnectFailure status, so callers can handle it like a network failure.
            if (this._context == null)
            {
                if (_log.IsErrorEnabled) _log.Error("{0}: Error while checking service connectivity status.  No channel exists.", "MSW");
                throw new WebException("CheckServiceOnline", WebExceptionStatus.ConnectFailure);
            }
            using (new OperationContextScope(this._context))
            {
                // With authentication requested, only the authenticated probe runs. The
                // unauthenticated probe runs only when authentication is not requested.
                if (checkAuthentication)
                {
                    _cloudProxy.CheckServiceConnectivityAuth();
                    return;
                }
                _cloudProxy.CheckServiceConnectivity();
            }
        }

        #endregion
    }
}
