namespace Evrania.Services.Windows.Interfaces.Data
{
    /// <summary>
    /// The notification type.
    /// </summary>
    public enum NotificationType
    {
        /// <summary>
        /// Personal on hold messages notification
        /// </summary>
        PersonalOnHoldItemsNotification,

        /// <summary>
        /// Moderated on hold messages notification
        /// </summary>
        ModeratedOnHoldItemsNotification,

        /// <summary>
        /// New mail message in online inbox
        /// </summary>
        OnlineInboxNewMailMessageNotification,

        /// <summary>
        /// LFS delivery
        /// </summary>
        LfsNotification,

        /// <summary>
        /// The user's online status 
        /// </summary>
        OnlineStatusNotification,

        /// <summary>
        /// Notification to say a new version is available
        /// </summary>
        NewUpdateAvailableNotification,

        /// <summary>
        /// Running download of new version - to close the notification pass in a null notifyIcon
        /// </summary>
        InstallerDownloadProgressNotification,

        /// <summary>
        /// Notification with app's version
        /// </summary>
        AppVersionInfoNotification,

        // Names the callers in the other parts use; "A = B" names the existing value B.
        OnHoldItemsChanged,
        LargeFileSend = LfsNotification,
        LfsEvent = LfsNotification,
        LfsMessage = LfsNotification,
        NewUpdateAvailable = NewUpdateAvailableNotification,
        NewUpdateDownloadProgress = InstallerDownloadProgressNotification,
        AppVersionsInfo = AppVersionInfoNotification,
        Message = AppVersionInfoNotification,
        NewOnHoldItems = PersonalOnHoldItemsNotification,
        HasOnHoldItems = PersonalOnHoldItemsNotification
    }
}
