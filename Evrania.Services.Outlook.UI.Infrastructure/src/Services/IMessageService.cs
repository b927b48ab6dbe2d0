/*
 * Declares the contract the UI uses to load pages of message view models from several sources,
 * fill in their previews and details, track on-hold counts and open messages in separate windows.
 * Every list loader takes a Guid request id and a cancellation token and returns a
 * DataItemViewModelResponse, but the sources page in different ways. Because it extends
 * IDisposable and IRequireInitialisation, an implementation also carries an Initialise step and a
 * Dispose step.
 */
using Evrania.Services.Outlook.Extension.Archive;
using Evrania.Services.Outlook.Extension.ArchiveSearch.Muse;
using Evrania.Services.Outlook.UI.Infrastructure.Events;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Windows.Interfaces.Data;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    public interface IMessageService : IDisposable, IRequireInitialisation
    {
        event EventHandler<OnHoldItemsCountChangedEventArgs> OnHoldItemsCountChanged;

        /// <summary>
        /// Online inbox and sent items page by a NextPageMetadata value rather than by a number,
        /// and the search loader below uses the same type.
        /// </summary>
        Task<DataItemViewModelResponse> GetOnlineInboxItemsAsync(Guid requestId, NextPageMetadata nextPageMetadata, CancellationToken cancellationToken);
        Task<DataItemViewModelResponse> GetOnlineSentItemsAsync(Guid requestId, NextPageMetadata nextPageMetadata, CancellationToken cancellationToken);
        /// <summary>
        /// Archive folders page by a long offset and a long page size instead of a token, and are
        /// narrowed by an aspect and a folder id string.
        /// </summary>
        Task<DataItemViewModelResponse> GetArchiveFolderItemsAsync(Guid requestId, ArchiveFolderAspectNames aspect, String folderId, long offset, long pageSize, CancellationToken cancellationToken);
        Task<DataItemViewModelResponse> GetSearchItemsAsync(Guid requestId, IQuery query, SearchCategoryNames searchPublisher, NextPageMetadata nextPageMetadata, CancellationToken cancellationToken);
        /// <summary>
        /// The on-hold, bounced and rejected loaders share one shape, an Int32 page size, a string
        /// token for the next page and an IFilterContext, with personal and moderated on-hold items
        /// fetched by separate calls.
        /// </summary>
        Task<DataItemViewModelResponse> GetPersonalOnHoldItemsAsync(Guid requestId, Int32 pageSize, String nextPageToken, IFilterContext filterContext, CancellationToken cancellationToken);
        Task<DataItemViewModelResponse> GetModeratedOnHoldItemsAsync(Guid requestId, Int32 pageSize, String nextPageToken, IFilterContext filterContext, CancellationToken cancellationToken);
        Task<DataItemViewModelResponse> GetBouncedItemsAsync(Guid requestId, Int32 pageSize, String nextPageToken, IFilterContext filterContext, CancellationToken cancellationToken);
        Task<DataItemViewModelResponse> GetRejectedItemsAsync(Guid requestId, Int32 pageSize, String nextPageToken, IFilterContext filterContext, CancellationToken cancellationToken);
        /// <summary>
        /// Returns no value, so whatever previews it produces have to land on the items of the list
        /// that is passed in.
        /// </summary>
        Task SetBodyPreviewsAsync(List<IDataItemViewModel> list, CancellationToken cancellationToken);
        /// <summary>
        /// Two overloads resolve details from either one item or a list, and both yield a single
        /// IDataItemViewModel.
        /// </summary>
        Task<IDataItemViewModel> GetDetailsAsync(IDataItemViewModel item, Boolean isPopOut, Boolean fetchData, CancellationToken cancellationToken);
        Task<IDataItemViewModel> GetDetailsAsync(IList<IDataItemViewModel> list, Boolean isPopOut, Boolean fetchData, CancellationToken cancellationToken);
        /// <summary>
        /// Counts come in two forms: this queries a count for an OnHoldType, while
        /// NotifyUpdateOnHoldItemsCount takes an already known count synchronously.
        /// </summary>
        Task<long> GetOnHoldItemsCountAsync(OnHoldType type, CancellationToken cancellationToken);
        void NotifyUpdateOnHoldItemsCount(OnHoldType type, long count);
        void CreateNewMailMessage();
        /// <summary>
        /// PopOut takes either one item or a List of items under a DataContainerCategoryNames
        /// category, and there is nothing to await.
        /// </summary>
        void PopOut(DataContainerCategoryNames category, IDataItemViewModel item);
        void PopOut(DataContainerCategoryNames category, List<IDataItemViewModel> list);
        /// <summary>
        /// The Lfs loaders take no page size or token, only a filter context, so a call carries no
        /// paging state of its own.
        /// </summary>
        Task<DataItemViewModelResponse> GetLfsSentItemsAsync(Guid requestId, IFilterContext filterContext, CancellationToken cancellationToken);
        Task<DataItemViewModelResponse> GetLfsQueuedItemsAsync(Guid requestId, IFilterContext filterContext, CancellationToken cancellationToken);
        Task<DataItemViewModelResponse> GetLfsCancelledItemsAsync(Guid requestId, IFilterContext filterContext, CancellationToken cancellationToken);
        Task<DataItemViewModelResponse> GetManagedSendersAsync(Guid requestId, DataContainerCategoryNames category, IFilterContext filterContext, CancellationToken cancellationToken);
        /// <summary>
        /// Unlike the other async members, this takes no cancellation token.
        /// </summary>
        Task<IDataItemViewModel> GetEmptyDetailsItemAsync(Guid requestId, DataContainerCategoryNames category);
    }
}
