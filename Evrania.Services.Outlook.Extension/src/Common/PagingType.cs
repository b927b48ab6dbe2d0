namespace Evrania.Services.Outlook.Extension.Common
{
    /// <summary>
    /// Defines the supported paging types.
    /// </summary>
    public enum PagingType
    {
        /// <summary>
        /// Identifies a paging type with a custom page size.
        /// </summary>
        Custom,

        /// <summary>
        /// Identifies a paging type with default list size.
        /// </summary>
        Default,
        
        /// <summary>
        /// Identifies the archive folders paging type.
        /// </summary>
        ArchiveFolders,

        /// <summary>
        /// Identifies the online Inbox paging type.
        /// </summary>
        OnlineInbox,

        /// <summary>
        /// Identifies the online 'Sent Items' paging type.
        /// </summary>
        OnlineSentItems,

        /// <summary>
        /// Identifies the 'On Hold' messages personal paging type.
        /// </summary>
        OnHoldPersonal,

        /// <summary>
        /// Identifies the 'On Hold' messages moderated paging type.
        /// </summary>
        OnHoldModerated,

        /// <summary>
        /// Identifies the 'Search Results' paging type.
        /// </summary>
        SearchResults,

        /// <summary>
        /// Identifies the abounced/rejected paging type.
        /// </summary>
        BouncedRejected,

        None = Default,

        ArchiveFolder = ArchiveFolders,

        Search = SearchResults,

        Metadata = SearchResults,

        MessageInformation = BouncedRejected
    }
}
