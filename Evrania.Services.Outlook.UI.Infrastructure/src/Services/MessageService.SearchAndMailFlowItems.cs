/*
 * Turns remote mail data into list-item view models for the message list: archive search results,
 * bounced and rejected mail flow entries, personal and moderated hold queues, and, through a
 * private loader, online inbox and sent items. Each method checks the cancellation token and runs
 * the blocking ServiceAgent call on a worker thread with Task.Run. It then checks the token again
 * and projects each returned record into a view model. The view models are wrapped in a
 * DataItemViewModelResponse that carries the caller's requestId and the paging metadata returned
 * with the page. The mail flow and online loaders address the mailbox of
 * ProfileService.ActivePadea, and search and online loads also pass their messages to
 * ServiceDataCache. Highlight tokens, when the setting is on, come from the query text for search
 * and from the filter context for the mail flow lists.
 */
namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Evrania.Services.Outlook.Extension.ArchiveSearch.Muse;
    using Evrania.Services.Outlook.Extension.Archive;
    using Evrania.Services.Outlook.Extension.Cache;
    using Evrania.Services.Outlook.UI.Controls.Converters;
    using Evrania.Services.Outlook.UI.Infrastructure.Models;
    using Evrania.Services.Windows.Interfaces.Data;
    using Evrania.Services.Windows.Interfaces.Data.ArchiveQuery;
    using Microsoft.Practices.Prism.Mvvm;

    public partial class MessageService : BindableBase, IMessageService, IDisposable, IRequireInitialisation
    {
        /// <summary>
        /// Runs an archive search and returns one page of MessageListItemViewModel. A null or
        /// invalid query returns at once with an empty list and no paging metadata, but a valid
        /// search with no results returns a null List, so callers must handle both shapes. The
        /// query is rendered by MuseQueryGenerator, and its display name falls back to
        /// MuseQueryDescriber only when query.Name is null.
        /// </summary>
        public async Task<DataItemViewModelResponse> GetSearchItemsAsync(Guid requestId, IQuery query, SearchCategoryNames searchCategory, NextPageMetadata nextPageMetadata, CancellationToken cancellationToken)
        {
            try
            {
                // Checked before any work, so a request that is already cancelled never reaches
                // the service agent.
                cancellationToken.ThrowIfCancellationRequested();
                if (query == null || query != null && !query.IsValid)
                {
                    return new DataItemViewModelResponse()
                    {
                        RequestId = requestId,
                        List = new List<IDataItemViewModel>()
                    };
                }

                var muse = new MuseQueryGenerator(query).Generate().ToString();
                var name = query.Name ?? new MuseQueryDescriber().GenerateName(query);
                // The fourth argument is true when the query has a non-blank FolderId, and the
                // fifth is true when RowNumber is 0. Only Query, Name and Retain of the request
                // are read below.
                var searchRequest = new SearchRequest(muse, name, false, !string.IsNullOrWhiteSpace(query.FolderId), query.RowNumber == 0);
                // The token given to Task.Run only stops the work from starting if it is already
                // cancelled. A Search that is already running is not interrupted, which is why the
                // token is checked again after the awaits. nextPageMetadata is forwarded unchanged
                // to fetch the requested page.
                var results = await Task.Run(() => this.ServiceAgent.Instance.Search(searchRequest.Query, searchRequest.Name, nextPageMetadata, searchRequest.Retain), cancellationToken);
                // results may be null, so the null-conditional access passes null rather than
                // throwing before the cache call.
                await Task.Run(() => { ServiceDataCache.Instance.CacheOnlineMessagesData(results?.Results); }, cancellationToken);
                await Task.Run(() => { ServiceDataCache.Instance.CacheOnlineMessagesData(results?.Results); }, cancellationToken);

                // A cancellation during the search or the caching surfaces here as
                // OperationCanceledException, so no stale response is returned.
                cancellationToken.ThrowIfCancellationRequested();
                return new DataItemViewModelResponse()
                {
                    RequestId = requestId,
                    NextPageMetadata = results?.NextPageMetadata,
                    List = results != null && results.Results != null && results.Results.Any() ? results.Results.Select(message =>
                    {
                        var viewModuel = new MessageListItemViewModel();
                        string toAddress = string.Empty;
                        string toDisplayName = string.Empty;
                        // Recipient choice: a non-blank DisplayTo wins and leaves ToDisplayName
                        // empty; otherwise only the first entry of To is used. For example, a
                        // blank DisplayTo and To = [{Address "a@x", DisplayName "A"}, …] give
                        // ToAddress "a@x" and ToDisplayName "A". A null first entry leaves both
                        // empty.
                        if (!string.IsNullOrWhiteSpace(message.DisplayTo))
                        {
                            toAddress = message.DisplayTo;
                        }
                        else if (message.To != null && message.To.Length > 0)
                        {
                            var to = message.To[0];
                            if (to != null)
                            {
                                toAddress = to.Address;
                                toDisplayName = to.DisplayName;
                            }
                        }

                        var fromAddress = string.Empty;
                        // Sender text: a non-blank DisplayFrom wins; otherwise From.DisplayName is
                        // used. From.Address is used only when DisplayName is null, so an empty
                        // DisplayName is kept as it is.
                        if (!string.IsNullOrWhiteSpace(message.DisplayFrom))
                        {
                            fromAddress = message.DisplayFrom;
                        }
                        else if (message.From != null)
                        {
                            fromAddress = message.From.DisplayName != null ? message.From.DisplayName : message.From.Address;
                        }

                        // True if the flag is set or the count is positive, or else if the
                        // Attachments array is non-empty. For example, HasAttachments false,
                        // AttachmentCount 0 and two Attachments give true, while count 0 with a
                        // null array gives false.
                        var hasAttachments = message.HasAttachments || message.AttachmentCount > 0 || (message.AttachmentCount <= 0 && message.Attachments != null && message.Attachments.Length > 0);

                        // SmartTag searches are tagged with the SmartTag container category; every
                        // other search category maps to SearchResult.
                        viewModuel.Category = searchCategory == SearchCategoryNames.SmartTag ? DataContainerCategoryNames.SmartTag : DataContainerCategoryNames.SearchResult;
                        viewModuel.Token = message.Token;
                        viewModuel.LegacySmash = message.LegacySmash;
                        viewModuel.FromAddress = fromAddress;
                        viewModuel.ToAddress = toAddress;
                        viewModuel.ToDisplayName = toDisplayName;
                        // Search rows are named by the sender text, the same value as FromAddress.
                        viewModuel.Name = fromAddress;

                        viewModuel.ReceivedDate = message.ReceivedDate;
                        viewModuel.Subject = ConverterHelper.StripInlineReturn(message.Subject);
                        viewModuel.Size = ConverterHelper.ByteSize(message.Size);
                        viewModuel.HasAttachments = hasAttachments;
                        viewModuel.IsSecureMessage = message.IsSecureMessage;
                        // The highlight setting is read for every item while ToList runs. Tokens
                        // are attached only when it is on.
                        viewModuel.IsHighlightEnabled = this.SettingsService.SettingsData.IsHighlightEnabled;
                        if (viewModuel.IsHighlightEnabled)
                        {
                            // Keywords come from the query's TextEdit. When GetSearchKeywords
                            // returns null, HighlightTokens is left as the view model created it.
                            var tokens = TokenHelper.GetSearchKeywords(query?.TextEdit);
                            if (tokens != null)
                            {
                                viewModuel.HighlightTokens = new ObservableCollection<string>(tokens);
                            }
                        }

                        return viewModuel;
                    }).ToList<IDataItemViewModel>() : null
                };
            }
            catch (Exception)
            {
                // A bare throw rethrows with the original stack trace, so cancellation reaches
                // callers as OperationCanceledException.
                throw;
            }
        }

        #region Mail Flow OnHold

        /// <summary>
        /// The personal and moderated wrappers differ only in the category they pass.
        /// GetOnHoldItemsAsync uses it to choose the agent call and the hold counter it updates.
        /// </summary>
        public Task<DataItemViewModelResponse> GetPersonalOnHoldItemsAsync(Guid requestId, int pageSize, string nextPageToken, IFilterContext filterContext, CancellationToken cancellationToken)
        {
            return this.GetOnHoldItemsAsync(DataContainerCategoryNames.OnHoldPersonal, requestId, pageSize, nextPageToken, filterContext, cancellationToken);
        }

        public Task<DataItemViewModelResponse> GetModeratedOnHoldItemsAsync(Guid requestId, int pageSize, string nextPageToken, IFilterContext filterContext, CancellationToken cancellationToken)
        {
            return this.GetOnHoldItemsAsync(DataContainerCategoryNames.OnHoldModerated, requestId, pageSize, nextPageToken, filterContext, cancellationToken);
        }

        #endregion

        #region Mail Flow Bouncers

        /// <summary>
        /// Loads one page of bounced messages for the active mailbox and copies each record field
        /// by field into BouncedMessageItemViewModel. pageSize and nextPageToken go straight to the
        /// agent, and the NextPageMetadata it returns is what the caller supplies for the next
        /// page. Nothing is cached, and cancellation is observed only by the checks before and
        /// after the agent call.
        /// </summary>
        public async Task<DataItemViewModelResponse> GetBouncedItemsAsync(Guid requestId, int pageSize, string nextPageToken, IFilterContext filterContext, CancellationToken cancellationToken)
        {
            try
            {
                cancellationToken.ThrowIfCancellationRequested();
                // ActivePadea and its MailboxAddress are dereferenced without null checks, so they
                // must be set first. Otherwise the NullReferenceException raised on the worker
                // thread surfaces from the await.
                var results = await Task.Run(() => this.ServiceAgent.Instance.GetBouncedMessages(this.ProfileService.ActivePadea.MailboxAddress.Address, pageSize, nextPageToken));
                cancellationToken.ThrowIfCancellationRequested();
                return new DataItemViewModelResponse()
                {
                    RequestId = requestId,
                    NextPageMetadata = results?.NextPageMetadata,
                    List = results?.Items != null && results.Items.Any() ?
                        results.Items.Select(message =>
                        {
                            var viewModuel = new BouncedMessageItemViewModel();

                            viewModuel.Category = DataContainerCategoryNames.Bounced;
                            viewModuel.Token = message.Token;
                            viewModuel.ArchiveId = message.ArchiveId;
                            viewModuel.Date = message.Date;
                            viewModuel.Description = message.Description;
                            viewModuel.EmailId = message.EmailId;
                            viewModuel.From = message.From;
                            viewModuel.HasAttachments = message.HasAttachments;
                            viewModuel.Info = message.Info;
                            viewModuel.QueueDescription = message.QueueDescription;
                            viewModuel.QueueType = message.QueueType;
                            viewModuel.RemoteIp = message.RemoteIp;
                            viewModuel.RemoteName = message.RemoteName;
                            viewModuel.Route = message.Route;
                            viewModuel.Size = message.Size;
                            viewModuel.Subject = message.Subject;
                            viewModuel.Time = message.Time;
                            viewModuel.To = message.To;
                            viewModuel.Type = message.Type;

                            viewModuel.IsHighlightEnabled = this.SettingsService.SettingsData.IsHighlightEnabled;
                            // Highlight tokens are the filter text split on FilterSeparator with
                            // empty entries dropped; for example, Filter "smith;;invoice" with
                            // separator ";" gives ["smith", "invoice"]. A null context or Filter
                            // makes the whole expression null, so the is-var pattern binds null
                            // and the null check skips the assignment.
                            if (viewModuel.IsHighlightEnabled && filterContext?.Filter?.Split(new string[] { filterContext?.FilterSeparator }, StringSplitOptions.RemoveEmptyEntries) is var filters && filters != null)
                            {
                                viewModuel.HighlightTokens = new ObservableCollection<string>(filters);
                            }

                            return viewModuel;
                        }).ToList<IDataItemViewModel>() : null
                };
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion

        #region Mail Flow Rejections

        /// <summary>
        /// Follows the same flow as GetBouncedItemsAsync, but reads the rejected-message source and
        /// projects into RejectedMessageItemViewModel. No Token is copied; the fields are the
        /// create time, sender, recipient, connection details (IP, RemoteEhlo, RemoteName), type,
        /// description and info.
        /// </summary>
        public async Task<DataItemViewModelResponse> GetRejectedItemsAsync(Guid requestId, int pageSize, string nextPageToken, IFilterContext filterContext, CancellationToken cancellationToken)
        {
            try
            {
                cancellationToken.ThrowIfCancellationRequested();
                var results = await Task.Run(() => this.ServiceAgent.Instance.GetRejectedMessages(this.ProfileService.ActivePadea.MailboxAddress.Address, pageSize, nextPageToken));
                cancellationToken.ThrowIfCancellationRequested();
                return new DataItemViewModelResponse()
                {
                    RequestId = requestId,
                    NextPageMetadata = results?.NextPageMetadata,
                    List = results?.Items != null && results.Items.Any() ?
                        results.Items.Select(message =>
                        {
                            var viewModuel = new RejectedMessageItemViewModel();

                            viewModuel.Category = DataContainerCategoryNames.Rejected;
                            viewModuel.CreateTime = message.CreateTime;
                            viewModuel.From = message.From;
                            viewModuel.IP = message.IP;
                            viewModuel.Type = message.Type;
                            viewModuel.Description = message.Description;
                            viewModuel.RemoteEhlo = message.RemoteEhlo;
                            viewModuel.RemoteName = message.RemoteName;
                            viewModuel.To = message.To;
                            viewModuel.Info = message.Info;

                            viewModuel.IsHighlightEnabled = this.SettingsService.SettingsData.IsHighlightEnabled;
                            // This split runs once per item on the same filter text, so every row
                            // gets identical tokens.
                            if (viewModuel.IsHighlightEnabled && filterContext?.Filter?.Split(new string[] { filterContext?.FilterSeparator }, StringSplitOptions.RemoveEmptyEntries) is var filters && filters != null)
                            {
                                viewModuel.HighlightTokens = new ObservableCollection<string>(filters);
                            }

                            return viewModuel;
                        }).ToList<IDataItemViewModel>() : null
                };
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Loads a page of online inbox or online sent items for the active mailbox, caches the
        /// messages and projects them. Unlike search, recipient and sender come only from the To
        /// and From objects, and HasAttachments ignores any message flag. No highlight tokens are
        /// set, and Category is the requested category itself.
        /// </summary>
        private async Task<DataItemViewModelResponse> GetOnlineItemsAsync(DataContainerCategoryNames category, Guid requestId, NextPageMetadata nextPageMetadata, CancellationToken cancellationToken)
        {
            try
            {
                cancellationToken.ThrowIfCancellationRequested();
                OnlineItemsResult result = null;
                // Only Online and OnlineSentItem load anything. Any other category, or a null
                // result from the agent, gives no metadata and a null list.
                if (category == DataContainerCategoryNames.Online)
                {
                    result = await Task.Run(() => this.ServiceAgent.Instance.GetOnlineInbox(nextPageMetadata, this.ProfileService.ActivePadea.MailboxAddress.Address), cancellationToken);
                    // Inbox and sent items go to separate cache stores, so keep each cache call
                    // paired with its own agent call.
                    await Task.Run(() => { ServiceDataCache.Instance.CacheOnlineMessagesData(result?.Messages); }, cancellationToken);
                }
                else if (category == DataContainerCategoryNames.OnlineSentItem)
                {
                    result = await Task.Run(() => this.ServiceAgent.Instance.GetOnlineSentItems(nextPageMetadata, this.ProfileService.ActivePadea.MailboxAddress.Address), cancellationToken);
                    await Task.Run(() => { ServiceDataCache.Instance.CacheSentItemMessagesData(result?.Messages); }, cancellationToken);
                }

                // Checked after caching, so a cancelled load may still have filled the cache even
                // though no response is returned.
                cancellationToken.ThrowIfCancellationRequested();
                return new DataItemViewModelResponse()
                {
                    RequestId = requestId,
                    NextPageMetadata = result?.NextPageMetadata,
                    List = result != null && result.Messages != null && result.Messages.Any() ? result.Messages.Select(message =>
                     {
                         var viewModuel = new MessageListItemViewModel();
                         string toAddress = string.Empty;
                         string toDisplayName = string.Empty;
                         // Only the first recipient is shown; a null or empty To array, or a null
                         // first entry, leaves both To fields empty.
                         if (message.To != null && message.To.Length > 0)
                         {
                             var to = message.To[0];
                             if (to != null)
                             {
                                 toAddress = to.Address;
                                 toDisplayName = to.DisplayName;
                             }
                         }

                         var fromAddress = string.Empty;
                         if (message.From != null)
                         {
                             fromAddress = message.From.DisplayName != null ? message.From.DisplayName : message.From.Address;
                         }

                         // Attachments are detected from the count or the array only. For example,
                         // AttachmentCount 0 with a two-element Attachments array gives true, and
                         // count 0 with a null array gives false.
                         var hasAttachments = message.AttachmentCount > 0 || (message.AttachmentCount <= 0 && message.Attachments != null && message.Attachments.Length > 0);

                         viewModuel.Category = category;
                         viewModuel.Token = message.Token;
                         viewModuel.LegacySmash = message.LegacySmash;
                         viewModuel.FromAddress = fromAddress;
                         viewModuel.ToAddress = toAddress;
                         viewModuel.ToDisplayName = toDisplayName;
                         // Inbox rows are named by the sender text. The only other category that
                         // reaches this projection is OnlineSentItem, which uses
                         // message.IndexedToString.
                         viewModuel.Name = category == DataContainerCategoryNames.Online ? fromAddress : message.IndexedToString;
                         viewModuel.ReceivedDate = message.ReceivedDate;
                         viewModuel.Subject = ConverterHelper.StripInlineReturn(message.Subject);
                         viewModuel.Size = ConverterHelper.ByteSize(message.Size);
                         viewModuel.HasAttachments = hasAttachments;
                         viewModuel.IsSecureMessage = message.IsSecureMessage;

                         return viewModuel;
                     }).ToList<IDataItemViewModel>() : null
                };
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Shared loader for both hold queues: category selects the agent call and the hold counter
        /// to notify. Any other category leaves result null, which gives no metadata, a null list
        /// and no counter update.
        /// </summary>
        private async Task<DataItemViewModelResponse> GetOnHoldItemsAsync(DataContainerCategoryNames category, Guid requestId, int pageSize, string nextPageToken, IFilterContext filterContext, CancellationToken cancellationToken)
        {
            try
            {
                cancellationToken.ThrowIfCancellationRequested();
                HoldQueueItemResult result = null;
                if (category == DataContainerCategoryNames.OnHoldPersonal)
                {
                    result = await Task.Run(() => this.ServiceAgent.Instance.GetPersonalOnHoldItems(pageSize, nextPageToken, this.ProfileService.ActivePadea.MailboxAddress.Address));
                    // The total count is published as soon as the page arrives, before the
                    // cancellation check, so a cancelled request still updates the on-hold
                    // counter. A null result counts as 0, as in GetOnHoldItemsCountAsync.
                    this.NotifyUpdateOnHoldItemsCount(OnHoldType.PersonalOnHold, result?.TotalCount ?? 0);
                }
                else if (category == DataContainerCategoryNames.OnHoldModerated)
                {
                    result = await Task.Run(() => this.ServiceAgent.Instance.GetModeratedOnHoldItems(pageSize, nextPageToken, this.ProfileService.ActivePadea.MailboxAddress.Address));
                    this.NotifyUpdateOnHoldItemsCount(OnHoldType.ModeratedOnHold, result?.TotalCount ?? 0);
                }

                cancellationToken.ThrowIfCancellationRequested();
                return new DataItemViewModelResponse()
                {
                    RequestId = requestId,
                    NextPageMetadata = result?.NextPageMetadata,
                    List = result?.Items != null && result.Items.Any() ? result.Items.Select(message =>
                    {
                        var viewModuel = new MessageListItemViewModel();
                        var toAddress = string.Empty;
                        var toDisplayName = string.Empty;
                        if (message.To != null && message.To.Length > 0)
                        {
                            var to = message.To[0];
                            if (to != null)
                            {
                                toAddress = to.Address;
                                toDisplayName = to.DisplayName;
                            }
                        }

                        string fromCompleted = message.From != null ? $"{message.From.DisplayName} <{message.From.Address}>" : string.Empty;
                        var hasAttachments = message.HasAttachments || message.AttachmentCount > 0 || (message.AttachmentCount <= 0 && message.Attachments != null && message.Attachments.Length > 0);

                        viewModuel.Category = category;
                        viewModuel.Token = message.Token;
                        viewModuel.LegacySmash = message.LegacySmash;
                        // FromAddress prefers Address and falls back to DisplayName only when
                        // Address is null. A null From yields null here, not the empty string the
                        // other loaders produce.
                        viewModuel.FromAddress = message.From?.Address ?? message.From?.DisplayName;
                        viewModuel.ToAddress = toAddress;
                        viewModuel.ToDisplayName = toDisplayName;
                        viewModuel.Name = fromCompleted;

                        viewModuel.ReceivedDate = message.ReceivedDate;
                        viewModuel.Subject = ConverterHelper.StripInlineReturn(message.Subject);
                        viewModuel.Size = ConverterHelper.ByteSize(message.Size);
                        viewModuel.HasAttachments = hasAttachments;

                        // The hold route string, reason text and reason code are copied unchanged
                        // for display.
                        viewModuel.OnHoldMailRouteString = message.MailRouteString;
                        viewModuel.OnHoldReason = message.Reason;
                        viewModuel.OnHoldReasonCode = message.ReasonCode;

                        viewModuel.IsHighlightEnabled = this.SettingsService.SettingsData.IsHighlightEnabled;
                        // Filter tokens are built as in the bounced list: split on FilterSeparator
                        // with empty entries dropped, and skipped when Filter is null.
                        if (viewModuel.IsHighlightEnabled && filterContext?.Filter?.Split(new string[] { filterContext?.FilterSeparator }, StringSplitOptions.RemoveEmptyEntries) is var filters && filters != null)
                        {
                            viewModuel.HighlightTokens = new ObservableCollection<string>(filters);
                        }

                        return viewModuel;
                    }).ToList<IDataItemViewModel>() : null
                };
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion
    }
}
