/*
 * Enums for view-model state: activity, alert persistence, archive folder aspects, authentication
 * workflow steps, data container categories and states, delivery metadata, settings editing,
 * export and help categories. Many members are aliases of earlier ones, and an alias is the same
 * value, so comparisons, switch cases and stored values cannot tell it from its target.
 */
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    #region Enumerations

    #region public enum ActivityStateNames

    public enum ActivityStateNames
    {
        Idle,
        Active
    }

    #endregion

    #region public enum AlertPersistencyMode

    public enum AlertPersistencyMode
    {
        /// <summary>
        /// Only two distinct values exist, and every other member equals Timed (0) or Permanent
        /// (1); for example None is Timed and Session is Permanent.
        /// </summary>
        Timed,
        Permanent,
        Persistent = Permanent,
        UntilDismissed = Permanent,
        Session = Permanent,
        TimeoutId = Timed,
        Interval = Timed,
        InfoId = Timed,
        ClosedOnNextAlert = Timed,
        None = Timed
    }

    #endregion

    #region public enum ArchiveFolderAspectContainerNames

    public enum ArchiveFolderAspectContainerNames
    {
        Tree,
        List
    }

    #endregion

    #region public enum ArchiveFolderAspectNames

    public enum ArchiveFolderAspectNames
    {
        /// <summary>
        /// Collapsed equals Live and Folders equals Full, so only two aspects exist.
        /// </summary>
        Live,
        Full,
        Collapsed = Live,
        Folders = Full
    }

    #endregion

    #region public enum AuthWorkflowState

    public enum AuthWorkflowState
    {
        /// <summary>
        /// The four workflow steps are 0 to 3 in declaration order, with PasswordEntry first and
        /// the default.
        /// </summary>
        PasswordEntry,
        TwoStepVerificationCodeEntry,
        TotpRegistrationRequired,
        TotpRegisteredVerificationCodeEntry
    }

    #endregion

    #region public enum AuthenticationMethodsProgressMessageNames

    public enum AuthenticationMethodsProgressMessageNames
    {
        None,
        RetrievingAuthenticationMethods,
        FailedToDetermineAuthenticationMethods
    }

    #endregion

    #region public enum DataContainerCategoryNames

    public enum DataContainerCategoryNames
    {
        /// <summary>
        /// Values run from 0 to 23; Online, SearchResult and ManagedSenders alias OnlineInbox,
        /// Search and ManagedSendersBlocked, so ManagedSenders is 9.
        /// </summary>
        OnlineInbox,
        OnlineSentItem,
        ArchiveFolder,
        Search,
        SmartTag,
        OnHoldPersonal,
        OnHoldModerated,
        Bounced,
        Rejected,
        ManagedSendersBlocked,
        ManagedSendersPermitted,
        ManagedSendersAutoPermitted,
        ManagedSendersTrusted,
        LfsSentItems,
        LfsQueueItems,
        LfsCancelledItems,
        Authentication,
        LookAndFeel,
        ChangeCloudPassword,
        Proxy,
        Feedback,
        Preferences,
        About,
        SmartSearchControl,
        Online = OnlineInbox,
        SearchResult = Search,
        ManagedSenders = ManagedSendersBlocked
    }

    #endregion

    #region public enum DataContainerStateNames

    public enum DataContainerStateNames
    {
        /// <summary>
        /// Sixteen distinct values, 0 to 15; Loading is zero, so an unset field reads as Loading,
        /// and Busy, DataBinding and WaitFeedback are that same value.
        /// </summary>
        Loading,
        Searching,
        Loaded,
        LoadedAndMoreMessagesAvailable,
        NoFolderSelected,
        NoSearchSelected,
        NoSmartTagSelected,
        NoMessageSelected,
        NoMessagesToDisplay,
        NoItemsReturned,
        MultipleMessageSelected,
        MessageNotFoundInArchive,
        CouldNotConnectToTheCloud,
        MessagesAvailable,
        CommunicationError,
        MessageExpired,
        /// <summary>
        /// For example, Exception, NetworkError and CommunicationError are all 14, so a switch may
        /// use only one of them as a case label.
        /// </summary>
        LoadedHasMore = LoadedAndMoreMessagesAvailable,
        LoadedMultipleMessageDetails = MultipleMessageSelected,
        LoadingSearchResults = Searching,
        NoMatchingItemsFound = NoItemsReturned,
        NoSearchCriteria = NoSearchSelected,
        Busy = Loading,
        DataBinding = Loading,
        WaitFeedback = Loading,
        Empty = NoItemsReturned,
        DataMissing = NoItemsReturned,
        NetworkError = CommunicationError,
        Exception = CommunicationError,
        OfflineMessage = CouldNotConnectToTheCloud,
        PartialSearchResults = LoadedAndMoreMessagesAvailable,
        ShowAll = Loaded,
        FilteredPageSelected = Loaded,
        DataAvailableClickableControls = MessagesAvailable
    }

    #endregion

    #region public enum DeliveryMetadataStateNames

    public enum DeliveryMetadataStateNames
    {
        /// <summary>
        /// Unknown is zero; FirstReceived equals Delivered (2).
        /// </summary>
        Unknown,
        Loading,
        Delivered,
        Undelivered,
        Error,
        FirstReceived = Delivered
    }

    #endregion

    #region public enum EditableSettingsContainerStateNames

    public enum EditableSettingsContainerStateNames
    {
        /// <summary>
        /// Four distinct states, with Loading first and zero.
        /// </summary>
        Loading,
        Loaded,
        Saving,
        CanNotSave
    }

    #endregion

    #region public enum ExportModeNames

    public enum ExportModeNames
    {
        /// <summary>
        /// Session is zero and so the default mode.
        /// </summary>
        Session,
        Mixed
    }

    #endregion

    #region public enum ExportStatusNames

    public enum ExportStatusNames
    {
        /// <summary>
        /// Pending equals Queued (0) and Failed equals Faulted (4).
        /// </summary>
        Queued,
        Started,
        Paused,
        Completed,
        Faulted,
        Cancelled,
        Pending = Queued,
        Failed = Faulted
    }

    #endregion

    #region public enum HelpItemCategoryNames

    public enum HelpItemCategoryNames
    {
        Recommended,
        SearchResult,
        // The names 013's design-time help panel uses.
        Recommendations = Recommended,
        SearchResults = SearchResult
    }

    #endregion

    #endregion
}
