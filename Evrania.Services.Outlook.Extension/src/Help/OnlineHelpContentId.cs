using System;

namespace Evrania.Services.Outlook.Extension.Help
{
    /// <summary>
    /// Identifies the online help content topics by their content IDs
    /// </summary>
    public enum OnlineHelpContentId
    {
        /// <summary>
        /// The welcome content
        /// </summary>
        Welcome = 1183,

        /// <summary>
        /// The mail box view content
        /// </summary>
        MailBoxView = 1100,

        /// <summary>
        /// The archive folders content
        /// </summary>
        ArchiveFolders = 1101,

        /// <summary>
        /// The smart tag content
        /// </summary>
        SmartTag = 29049,

        /// <summary>
        /// The archive search content
        /// </summary>
        ArchiveSearch = 1630,

        /// <summary>
        /// The on hold messages content
        /// </summary>
        OnHoldMessages = 1129,

        /// <summary>
        /// The bounce/rejection content
        /// </summary>
        BounceRejection = 28816,

        /// <summary>
        /// The managed senders content
        /// </summary>
        ManagedSenders = 1130,

        /// <summary>
        /// The large file send content
        /// </summary>
        LargeFileSend = 1259,

        /// <summary>
        /// The authentication content
        /// </summary>
        Authentication = 1647,

        /// <summary>
        /// The look and feel content
        /// </summary>
        LookAndFeel = 61580,

        /// <summary>
        /// The change cloud password content
        /// </summary>
        ChangeCloudPassword = 1138,

        /// <summary>
        /// The proxy settings content
        /// </summary>
        ProxySettings = 1141,

        /// <summary>
        /// The feedback content
        /// </summary>
        Feedback = 1102,

        /// <summary>
        /// The about content
        /// </summary>
        About = 1137,

        /// <summary>
        /// The delegate content
        /// </summary>
        Delegate = 30425
    }
}
