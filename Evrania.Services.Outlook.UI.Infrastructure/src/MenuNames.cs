/*
 * Names the menu entries, with values counting up from OnlineInbox at zero to ErrorViewNotLoggedIn
 * at 33; the later members are aliases that reuse an earlier value.
 */
namespace Evrania.Services.Outlook.UI.Infrastructure
{
    #region Enumerations

    #region MenuNames

    [System.Flags]
    public enum MenuNames
    {
        OnlineInbox,
        SentItem,
        ArchiveFolder,
        ArchiveFolderFilter,
        ArchiveFolderFavourite,
        ArchiveFolderAll,
        SmartTags,
        Searches,
        OnHold,
        OnHoldPersonal,
        OnHoldModerated,
        ManagedSenders,
        ManagedSendersBlocked,
        ManagedSendersPermitted,
        ManagedSendersAutoPermitted,
        ManagedSendersTrusted,
        BouncedRejected,
        Bounced,
        Rejected,
        Lfs,
        LfsSentItemsView,
        LfsQueueItemsView,
        LfsCancelledItemsView,
        Authentication,
        ChangeCloudPassword,
        Proxy,
        LookAndFeel,
        PreFeedbackSeparator,
        Feedback,
        About,
        /// <summary>
        /// UnSet is 30, not zero, so an uninitialised MenuNames field holds OnlineInbox.
        /// </summary>
        UnSet,
        Messages,
        ClientView,
        ErrorViewNotLoggedIn,
        /// <summary>
        /// An alias equals its target, so a switch cannot list both and comparisons cannot tell
        /// them apart.
        /// </summary>
        OnlineSentItems = SentItem,
        OnHoldItems = OnHold,
        OnHoldItemsPersonal = OnHoldPersonal,
        OnHoldItemsModerator = OnHoldModerated,
        ManageSenders = ManagedSenders,
        SearchResults = Searches,
        PickSearchFolders = ArchiveFolder,
        /// <summary>
        /// ArchiveBrowseFavourite equals ArchiveFolder (2), not ArchiveFolderFavourite (4).
        /// </summary>
        ArchiveBrowseFavourite = ArchiveFolder,
        SecureFileSendStatus = LfsSentItemsView,
        /// <summary>
        /// These five names all equal Authentication (23).
        /// </summary>
        AccountOptions = Authentication,
        Settings = Authentication,
        Settings_Authentication = Authentication,
        SettingsMailAccountView = Authentication,
        AuthExitMenu = Authentication
    }

    #endregion

    #endregion
}
