namespace Evrania.Services.Outlook.Extension.Help
{
    /// <summary>
    /// Defines online help aspects.
    /// </summary>
    public enum OnlineHelpAspectId
    {
        /// <summary>
        /// Identifies service downloads help aspect.
        /// </summary>
        Downloads = 0,

        /// <summary>
        /// Identifies service welcome help aspect.
        /// </summary>
        Welcome = 1,

        /// <summary>
        /// Identifies service general help aspect.
        /// </summary>
        Default = Welcome,

        /// <summary>
        /// Identifies ribbon button help aspect.
        /// </summary>
        ExplorerRibbon = Welcome,

        /// <summary>
        /// Identifies message command bar help aspect.
        /// </summary>
        InspectorRibbon = Welcome,

        /// <summary>
        /// Identifies archive search help aspect.
        /// </summary>
        ArchiveSearch = 1521,

        /// <summary>
        /// Identifies archive folder help aspect.
        /// </summary>
        ArchiveFolders = 1004,

        /// <summary>
        /// Identifies mailbox view help aspect.
        /// </summary>
        MailBoxView = 1003,

        /// <summary>
        /// Identifies the monitor senders help aspect.
        /// </summary>
        ManagedSenders = 1035,

        /// <summary>
        /// Identifies on-hold messages help aspect.
        /// </summary>
        OnHoldMessages = 1034,

        /// <summary>
        /// Identifies online mailbox 'Inbox' help aspects.
        /// </summary>
        OnlineInbox = 1003,

        /// <summary>
        /// Identifies large file send help aspect.
        /// </summary>
        LargeFileSend = 1158,

        /// <summary>
        /// Identifies account options help aspect.
        /// </summary>
        AccountOptions = Welcome,

        /// <summary>
        /// Identifies About Service help aspect.
        /// </summary>
        About = 1040,

        /// <summary>
        /// Identifies feedback help aspect.
        /// </summary>
        Feedback = 1005,

        /// <summary>
        /// Identifies document services help aspects.
        /// </summary>
        DocumentServices = 1045,

        /// <summary>
        /// Identifies stationery help aspects.
        /// </summary>
        Stationery = 1043,

        /// <summary>
        /// Identifies 'Secure send' help aspect.
        /// </summary>
        SecureMessages = 1165,

        /// <summary>
        /// Identifies large file receive help aspect.
        /// </summary>
        LargeFileReceive = 2308,

        /// <summary>
        /// Identifies authentication help aspect.
        /// </summary>
        Authentication = 1525,

        /// <summary>
        /// Identifies integrated authentication help aspect.
        /// </summary>
        IntegratedAuthentication = 1178,

        /// <summary>
        /// Identifies change cloud password help aspect.
        /// </summary>
        ChangeCloudPassword = 1041,

        /// <summary>
        /// Identifies export services help aspect.
        /// </summary>
        Export = 1039,

        /// <summary>
        /// Identifies proxy settings help aspect.
        /// </summary>
        ProxySettings = 1044,

        /// <summary>
        /// Identifies bounce rejection help aspect.
        /// </summary>
        BounceRejection = 2331,

        /// <summary>
        /// Identifies smart tag help aspect.
        /// </summary>
        SmartTag = 2336,

        /// <summary>
        /// Identifies attach from archive help aspect.
        /// </summary>
        AttachFromArchive = 2608,

        /// <summary>
        /// Identifies look and feel help aspect.
        /// </summary>
        LookAndFeel = 2900,

        /// <summary>
        /// Identifies delegates help aspect.
        /// </summary>
        Delegate = 2365,

        // The names the views and the add-in use for the topics above.
        AboutMenu = About,

        ArchiveEmailStream = ArchiveFolders,

        AuthenticationMethodPassword = ChangeCloudPassword,

        AuthenticationOrProxyConfiguration = Authentication,

        AuthenticationSettings = Authentication,

        DelegateMailboxProfileSidebar = Delegate,

        DocumentPolices = DocumentServices,

        FeedbackMenu = Feedback,

        ProvidingFeedback = Feedback,

        GeneralOverview = Welcome,

        GeneralOverviewArchiveSearch = ArchiveSearch,

        GetHelpTopics = Welcome,

        HELP_ARCHIVE_SEARCH = ArchiveSearch,

        LargeFileSendSecurely = LargeFileSend,

        LookAndFeelMenu = LookAndFeel,

        ManageHeldEmailHoldingQueue = OnHoldMessages,

        ManageHeldEmailMSendExplanatoryMessages = OnHoldMessages,

        OnHoldItems = OnHoldMessages,

        OnlineEmailStream = OnlineInbox,

        OnlineInboxesAndBrowsedArchiveFolders = MailBoxView,

        OutlookPlugin = Welcome,

        Platform = Welcome,

        PopoutMessageDetails = MailBoxView,

        ProxyConfigurationMenu = ProxySettings,

        ProxyPageAdd = ProxySettings,

        SearchArchiveFolderOrSmartTag = ArchiveSearch,

        SearchResults = ArchiveSearch,

        SmartSearchNavigation = ArchiveSearch,

        SecureMessageRecipientsExtendExpiryDate = SecureMessages,

        SecureMessageSettingsDialog = SecureMessages,

        SmartTagOutlookEmail = SmartTag,

        SmartTagsSearchResults = SmartTag,

        TransferViewBounces = BounceRejection,
    }
}
