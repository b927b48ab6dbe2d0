/*
 * Tracks paging state for list views: the current page index, the page size, counts of items
 * retrieved, and metadata for fetching the next page. Page sizes come from static per-view values
 * that Initialise can override from app settings. An instance copies its size from those statics
 * when its PagingType is set, so later overrides do not reach existing instances. When built as
 * Custom, an instance keeps the size the caller gave. Callers advance with NextPage, NextStart or
 * by assigning NextPageMetadata, and record each fetch in LastRetrievedCount, which also
 * accumulates into TotalRetrievedCount.
 */
using System.Collections.Specialized;
using Evrania.Services.Windows.Interfaces.Data;
using Microsoft.Practices.Prism.Mvvm;
using System;

namespace Evrania.Services.Outlook.Extension.Common
{
    public class PageManager
        : BindableBase
    {
        #region Constructor

        /// <summary>
        /// These are built-in sizes per view. Initialise and OverridePageSize replace them for the
        /// whole process, and instances read them only when their PagingType is set.
        /// </summary>
        private static int OnlineInboxPageSize = 100;
        private static int OnlineSentItemsPageSize = 100;
        private static int OnHoldPersonalPageSize = 25;
        private static int OnHoldModeratedPageSize = 25;
        private static int BouncedRejectedPageSize = 25;
        private static int ArchiveFoldersPageSize = 25;
        private static int SearchPageSize = 25;
        private static int DefaultPageSize = 25;


        /// <summary>
        /// Only keys that are present and parse as integers change a size. The single key
        /// OnHoldItemsPageSize sets both on-hold sizes, and no key here sets DefaultPageSize.
        /// </summary>
        public static void Initialise(NameValueCollection appSettings)
        {
            OverridePageSize(PagingType.OnlineInbox, appSettings, "OnlineInboxPageSize");
            OverridePageSize(PagingType.OnlineSentItems, appSettings, "OnlineSentItemsPageSize");
            OverridePageSize(PagingType.OnHoldPersonal, appSettings, "OnHoldItemsPageSize");
            OverridePageSize(PagingType.OnHoldModerated, appSettings, "OnHoldItemsPageSize");
            OverridePageSize(PagingType.ArchiveFolders, appSettings, "ArchiveFoldersPageSize");
            OverridePageSize(PagingType.SearchResults, appSettings, "SearchResultsPageSize");
            OverridePageSize(PagingType.BouncedRejected, appSettings, "BouncedRejectedPageSize");
        }

        private static int? GetSettingValue(NameValueCollection appSettings, string settingsName)
        {
            var sizeString = appSettings[settingsName];
            int size;
            // A missing key gives null from the collection, and text such as "abc" fails TryParse.
            // Both cases return null, so the existing size stays. Zero or negative numbers parse
            // and are accepted.
            if (sizeString != null && Int32.TryParse(sizeString, out size))
            {
                return size;
            }
            else
            {
                return null;
            }
        }

        public static void OverridePageSize(PagingType viewType, NameValueCollection appSettings, string settingName)
        {
            var pageSize = GetSettingValue(appSettings, settingName);
            if (pageSize == null)
            {
                return;
            }

            // Custom and any unlisted type fall to the default branch, so they overwrite
            // DefaultPageSize.
            switch (viewType)
            {
                case PagingType.OnlineInbox:
                    OnlineInboxPageSize = pageSize.Value;
                    break;
                case PagingType.OnlineSentItems:
                    OnlineSentItemsPageSize = pageSize.Value;
                    break;
                case PagingType.OnHoldPersonal:
                    OnHoldPersonalPageSize = pageSize.Value;
                    break;
                case PagingType.OnHoldModerated:
                    OnHoldModeratedPageSize = pageSize.Value;
                    break;
                case PagingType.ArchiveFolders:
                    ArchiveFoldersPageSize = pageSize.Value;
                    break;
                case PagingType.SearchResults:
                    SearchPageSize = pageSize.Value;
                    break;
                case PagingType.BouncedRejected:
                    BouncedRejectedPageSize = pageSize.Value;
                    break;
                case PagingType.Default:
                default:
                    DefaultPageSize = pageSize.Value;
                    break;
            }
        }

        /// <summary>
        /// Assigning PagingType already sets Size through its setter. The counts start at zero.
        /// </summary>
        public PageManager(PagingType pageType = PagingType.Default)
        {
            PagingType = pageType;
            Page = 0;

            SetSize(pageType);

            LastRetrievedCount = 0;
            TotalRetrievedCount = 0;
            
        }

        /// <summary>
        /// retrieved is written to LastRetrievedCount, whose setter adds it to the total, and then
        /// TotalRetrievedCount is overwritten. With retrieved 40, the total ends at 40, not 80.
        /// </summary>
        public PageManager( int size, int page = 0, int retrieved = 0 )
        {
            // Deliberately not setting the PagingType first, as this would overwrite the Size param.
            Size = size;
            Page = page;
            LastRetrievedCount = retrieved;
            TotalRetrievedCount = retrieved;

            // Set the correct type, as we're not setting to any of the presets.
            PagingType = PagingType.Custom;
        }

        #endregion

        #region Properties
        
        /// <summary>
        /// Setting any type other than Custom replaces Size with the current static size for that
        /// type. Setting Custom leaves Size unchanged.
        /// </summary>
        public PagingType PagingType
        {
            private get { return _pagingType; }
            set
            {
                _pagingType = value;

                SetSize(_pagingType);
            }
        }

        public int Page { get; private set; }

        /// <summary>
        /// Custom has no case of its own and returns DefaultPageSize.
        /// </summary>
        public static int GetSize(PagingType viewType )
        {
            switch (viewType)
            {
                case PagingType.OnlineInbox:
                    return OnlineInboxPageSize;
                case PagingType.OnlineSentItems:
                    return OnlineSentItemsPageSize;
                case PagingType.OnHoldPersonal:
                    return OnHoldPersonalPageSize;
                case PagingType.OnHoldModerated:
                    return OnHoldModeratedPageSize;
                case PagingType.ArchiveFolders:
                    return ArchiveFoldersPageSize;
                case PagingType.SearchResults:
                    return SearchPageSize;
                case PagingType.BouncedRejected:
                    return BouncedRejectedPageSize;
                case PagingType.Default:
                default:
                    return DefaultPageSize;
            }
        }

        private void SetSize(PagingType viewType)
        {
            if (viewType != PagingType.Custom)
            {
                Size = GetSize( viewType );
            }
        }

        public int Size { get; private set; }

        /// <summary>
        /// The getter creates metadata on first read, carrying the current Size, and does not move
        /// Page. Every assignment, even of null, advances Page by one and stamps non-null metadata
        /// with this manager's Size.
        /// </summary>
        public NextPageMetadata NextPageMetadata
        {
            get { return _nextPageMetadata ?? (_nextPageMetadata = new NextPageMetadata { PageSize = this.Size }); }
            set
            {
                _nextPageMetadata = value;
                if (_nextPageMetadata != null)
                {
                    _nextPageMetadata.PageSize = this.Size;
                }
                Page++;
            }
        }
        
        /// <summary>
        /// Each assignment adds the value to TotalRetrievedCount. Setting 25 and then 10 gives a
        /// total of 35, and assigning the same value twice counts it twice.
        /// </summary>
        public int LastRetrievedCount
        {
            get { return c_last_retrieved_count; }
            set
            {
                SetProperty(ref c_last_retrieved_count, value);
                TotalRetrievedCount += value;
            }
        }

        public int TotalRetrievedCount
        {
            get { return _TotalRetrievedCount; }
            private set
            {
                SetProperty(ref _TotalRetrievedCount, value);
            }
            
        }

        /// <summary>
        /// Total items returned in the filter query (based on key/value pair). Not to be confused with TotalRetrievedCount.
        /// </summary>
        public long TotalItemCount { get; set; }

        /// <summary>
        /// The getter creates metadata when none exists, so the null test always passes and the
        /// result rests on that metadata's HasNextPage flag.
        /// </summary>
        public bool HasNextPage
        {
            get { return NextPageMetadata != null && NextPageMetadata.HasNextPage; }
        }
        
        #endregion

        #region Members

        /// <summary>
        /// Returns the page index before incrementing it. From page 0 it returns 0 and leaves Page
        /// at 1.
        /// </summary>
        public int NextPage()
        {
            return Page++;
        }

        /// <summary>
        /// Decrements and then clamps. From 0, --Page gives -1 and Max brings it back to 0; from 3
        /// it returns 2.
        /// </summary>
        public int PreviousPage()
        {
            // Can't ever be negative.
            Page = Math.Max( --Page, 0 );
            return Page;
        }

        /// <summary>
        /// Gives the start offset of the current page, then advances. With Page 2 and Size 25 it
        /// returns 50 and Page becomes 3.
        /// </summary>
        public int NextStart()
        {
            return NextPage() * Size;
        }

        /// <summary>
        /// Assigning LastRetrievedCount 0 adds nothing before the total is cleared. The metadata
        /// field is cleared directly rather than through the property, so Page is not advanced.
        /// Size and PagingType are kept.
        /// </summary>
        public void Reset()
        {
            Page = 0;
            LastRetrievedCount = 0;
            TotalRetrievedCount = 0;
            TotalItemCount = 0;
            _nextPageMetadata = null;
        }

        #endregion

        #region Members

        private NextPageMetadata _nextPageMetadata;

        private PagingType _pagingType;

        private int c_last_retrieved_count;

        /// <summary>
        /// Backs TotalRetrievedCount, whose setter is private; this field is protected.
        /// </summary>
        protected int _TotalRetrievedCount;

        #endregion
    }
}
