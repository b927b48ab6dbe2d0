namespace Evrania.Services.Windows.Interfaces.Data
{
    using System.CodeDom.Compiler;

    [GeneratedCode("MSW", "0")]
    public static class CapabilityConstants
    {
        /// <summary>
        /// Common feature capibility area
        /// </summary>
        public const string COMMON = "Common";

        /// <summary>
        /// Options for common feature capibility area
        /// </summary>
        public const string COMMON_OPTIONS = COMMON + ".Options";

        /// <summary>
        /// The common options credentials.
        /// </summary>
        public const string COMMON_OPTIONS_CREDENTIALS = COMMON_OPTIONS + ".Credentials";

        /// <summary>
        /// The common options change password.
        /// </summary>
        public const string COMMON_OPTIONS_CHANGEPASSWORD = COMMON_OPTIONS + ".ChangePassword";

        /// <summary>
        /// The network options.
        /// </summary>
        public const string COMMON_OPTIONS_NETWORK = COMMON_OPTIONS + ".Network";

        /// <summary>
        /// The read only network feature.
        /// </summary>
        public const string COMMON_OPTIONS_NETWORK_READ = COMMON_OPTIONS_NETWORK + ".Read";

        /// <summary>
        /// The update network feature.
        /// </summary>
        public const string COMMON_OPTIONS_NETWORK_UPDATE = COMMON_OPTIONS_NETWORK + ".Update";

        /// <summary>
        /// The common options capabilities.
        /// </summary>
        public const string COMMON_OPTIONS_CAPABILITIES = COMMON_OPTIONS + ".Capabilities";

        /// <summary>
        /// The common update manual.
        /// </summary>
        public const string COMMON_UPDATE_MANUAL = COMMON + ".Update.Manual";

        /// <summary>
        /// Archive feature area name 
        /// </summary>
        public const string ENABLE_ARCHIVE = "Archive";

        /// <summary>
        /// Folder features area
        /// </summary>
        public const string ENABLE_ARCHIVE_FOLDERS = ENABLE_ARCHIVE + ".Folders";

        /// <summary>
        /// Full folder view
        /// </summary>
        public const string ENABLE_ARCHIVE_FOLDERS_FULLVIEW = ENABLE_ARCHIVE_FOLDERS + ".FullView";

        /// <summary>
        /// Live folder view
        /// </summary>
        public const string ENABLE_ARCHIVE_FOLDERS_LIVEVIEW = ENABLE_ARCHIVE_FOLDERS + ".LiveView";

        /// <summary>
        /// Basic search
        /// </summary>
        public const string ENABLE_ARCHIVE_SEARCH = ENABLE_ARCHIVE + ".Search";

        /// <summary>
        /// Quick search - DR
        /// </summary>
        public const string ENABLE_ARCHIVE_SEARCH_QUICK = ENABLE_ARCHIVE_SEARCH + ".Quick";

        /// <summary>
        /// Smart search
        /// </summary>
        public const string ENABLE_ARCHIVE_SEARCH_SMART = ENABLE_ARCHIVE_SEARCH + ".Smart";

        /// <summary>
        /// Basic search 
        /// </summary>
        public const string ENABLE_ARCHIVE_SEARCH_BASIC = ENABLE_ARCHIVE_SEARCH + ".Basic";

        /// <summary>
        /// Proper search
        /// </summary>
        public const string ENABLE_ARCHIVE_SEARCH_BUILDER = ENABLE_ARCHIVE_SEARCH + ".Builder";

        /// <summary>
        /// Context search
        /// </summary>
        public const string ENABLE_ARCHIVE_SEARCH_CONTEXT = ENABLE_ARCHIVE_SEARCH + ".Context";

        /// <summary>
        /// Recent searches
        /// </summary>
        public const string ENABLE_ARCHIVE_SEARCH_RECENT = ENABLE_ARCHIVE_SEARCH + ".Recent";

        /// <summary>
        /// Favourite saved searches
        /// </summary>
        public const string ENABLE_ARCHIVE_SEARCH_FAVOURITE = ENABLE_ARCHIVE_SEARCH + ".Favourite";

        /// <summary>
        /// Manage Search 
        /// </summary>
        public const string ENABLE_ARCHIVE_SEARCH_MANAGE = ENABLE_ARCHIVE_SEARCH + ".Manage";

        /// <summary>
        /// Export Search
        /// </summary>
        public const string ENABLE_ARCHIVE_SEARCH_EXPORT = ENABLE_ARCHIVE_SEARCH + ".Export";

        /// <summary>
        /// Auto tag search filters
        /// </summary>
        public const string ENABLE_ARCHIVE_SEARCH_SMART_TAGS = ENABLE_ARCHIVE_SEARCH + ".SmartTags";

        /// <summary>
        /// Gateway feature area name
        /// </summary>
        public const string ENABLE_GATEWAY = "Gateway";

        /// <summary>
        /// Block feature (block/permit) area
        /// </summary>
        public const string ENABLE_GATEWAY_BLOCK = ENABLE_GATEWAY + ".Block";

        /// <summary>
        /// Block address and use on block area
        /// </summary>
        public const string ENABLE_GATEWAY_BLOCK_ADDRESS = ENABLE_GATEWAY_BLOCK + ".Address";

        /// <summary>
        /// Block domain and use on block area
        /// </summary>
        public const string ENABLE_GATEWAY_BLOCK_DOMAIN = ENABLE_GATEWAY_BLOCK + ".Domain";


        /// <summary>
        /// Report Spam
        /// </summary>
        public const string ENABLE_GATEWAY_BLOCK_REPORTSPAM = ENABLE_GATEWAY_BLOCK + ".ReportSpam";


        /// <summary>
        /// Report Spam Phishing Changes
        /// </summary>
        public const string ENABLE_GATEWAY_BLOCK_REPORT_ONEBUTTON_EXPERIENCE = ENABLE_GATEWAY + ".SpamPhishing.OneButtonExperience";

        /// <summary>
        /// Block managed senders
        /// </summary>
        public const string ENABLE_GATEWAY_BLOCK_MANAGEDSENDERS = ENABLE_GATEWAY_BLOCK + ".ManagedSenders";

        /// <summary>
        /// Attachment Trust
        /// </summary>
        public const string ENABLE_GATEWAY_ATTACHMENTTRUST = ENABLE_GATEWAY + ".AttachmentTrust";

        /// <summary>
        /// On hold messages
        /// </summary>
        public const string ENABLE_GATEWAY_ONHOLDITEMS = ENABLE_GATEWAY + ".OnHoldItems";

        /// <summary>
        /// Personal on hold items
        /// </summary>
        public const string ENABLE_GATEWAY_ONHOLDITEMS_PERSONAL = ENABLE_GATEWAY_ONHOLDITEMS + ".Personal";

        /// <summary>
        /// Moderated on hold items
        /// </summary>
        public const string ENABLE_GATEWAY_ONHOLDITEMS_MODERATED = ENABLE_GATEWAY_ONHOLDITEMS + ".Moderated";

        /// <summary>
        /// Release held items
        /// </summary>
        public const string ENABLE_GATEWAY_ONHOLDITEMS_RELEASE = ENABLE_GATEWAY_ONHOLDITEMS + ".Release";

        /// <summary>
        /// Block held items
        /// </summary>
        public const string ENABLE_GATEWAY_ONHOLDITEMS_BLOCK = ENABLE_GATEWAY_ONHOLDITEMS + ".Block";

        /// <summary>
        /// Track and trace feature 
        /// </summary>
        public const string ENABLE_GATEWAY_TRACK = ENABLE_GATEWAY + ".Track";

        /// <summary>
        /// Transport options
        /// </summary>
        public const string ENABLE_GATEWAY_TRANSPORT = ENABLE_GATEWAY + ".Transport";

        /// <summary>
        /// The transport of messages in clear
        /// </summary>
        public const string ENABLE_GATEWAY_TRANSPORT_CCM = ENABLE_GATEWAY_TRANSPORT + ".CCM";

        /// <summary>
        /// The transport of messages in clear
        /// </summary>
        public const string ENABLE_GATEWAY_TRANSPORT_CCM_V2 = ENABLE_GATEWAY_TRANSPORT + ".CCM.V2";

        /// <summary>
        /// Message Stationery feature
        /// </summary>
        public const string ENABLE_GATEWAY_TRANSPORT_STATIONARY = ENABLE_GATEWAY_TRANSPORT + ".Stationery";

        /// <summary>
        /// Allow no stationary option 
        /// </summary>
        public const string ENABLE_GATEWAY_TRANSPORT_STATIONARY_NONE = "Stationery.AllowNoStationery";

        /// <summary>
        /// Allow selection of stationary in send message experience
        /// </summary>
        public const string ENABLE_GATEWAY_TRANSPORT_STATIONARY_SELECT = ENABLE_GATEWAY_TRANSPORT_STATIONARY + ".Select";

        /// <summary>
        /// Attachment handling and policy options
        /// </summary>
        public const string ENABLE_GATEWAY_TRANSPORT_ATTACHMENTS = ENABLE_GATEWAY_TRANSPORT + ".Attachments";

        /// <summary>
        /// Document conversion options
        /// </summary>
        public const string ENABLE_GATEWAY_TRANSPORT_ATTACHMENTS_CONVERT = ENABLE_GATEWAY_TRANSPORT_ATTACHMENTS + ".Convert";

        /// <summary>
        /// Document metadata options exist
        /// </summary>
        public const string ENABLE_GATEWAY_TRANSPORT_ATTACHMENTS_METADATA = ENABLE_GATEWAY_TRANSPORT_ATTACHMENTS + ".Metadata";

        /// <summary>
        /// Strip link from attachment capablity area
        /// </summary>
        public const string ENABLE_GATEWAY_TRANSPORT_ATTACHMENTS_STRIPLINK = ENABLE_GATEWAY_TRANSPORT_ATTACHMENTS + ".StripLink";

        /// <summary>
        /// User bounced messages folder exists
        /// </summary>
        public const string ENABLE_GATEWAY_TRANSFER_BOUNCED = ENABLE_GATEWAY + ".Transfer.BounceView";

        /// <summary>
        /// User rejected messages folder exists
        /// </summary>
        public const string ENABLE_GATEWAY_TRANSFER_REJECTED = ENABLE_GATEWAY + ".Transfer.RejectionView";

        /// <summary>
        /// Notification feature area
        /// </summary>
        public const string ENABLE_NOTIFICATION = "Notification";

        /// <summary>
        /// Notification alerts area
        /// </summary>
        public const string ENABLE_NOTIFICATION_ALERTS = ENABLE_NOTIFICATION + ".Alerts";

        /// <summary>
        /// Ability to test notifications
        /// </summary>
        public const string ENABLE_NOTIFICATION_ALERTS_TEST = ENABLE_NOTIFICATION_ALERTS + ".Test";

        /// <summary>
        /// Notification branding
        /// </summary>
        public const string ENABLE_NOTIFICATION_BRANDING = ENABLE_NOTIFICATION + ".Branding";

        /// <summary>
        /// Can edit branding
        /// </summary>
        public const string ENABLE_NOTIFICATION_BRANDING_EDIT = ENABLE_NOTIFICATION_BRANDING + ".Edit";

        /// <summary>
        /// Continuity
        /// </summary>
        public const string ENABLE_CONTINUITY = "Continuity";

        /// <summary>
        /// Mailbox Continuity
        /// </summary>
        public const string ENABLE_CONTINUITY_MAILBOX = ENABLE_CONTINUITY + ".Mailbox";

        /// <summary>
        /// Mailbox Continuity - Receiving mail
        /// </summary>
        public const string ENABLE_CONTINUITY_MAILBOX_RECEIVEDITEMS = ENABLE_CONTINUITY_MAILBOX + ".ReceivedItems";

        /// <summary>
        /// Mailbox Continuity - Sending mail
        /// </summary>
        public const string ENABLE_CONTINUITY_MAILBOX_SENTITEMS = ENABLE_CONTINUITY_MAILBOX + ".SentItems";

        /// <summary>
        /// Security  
        /// </summary>
        public const string ENABLE_SECURITY = "Security";

        /// <summary>
        /// Targeted Threat Protection (Impersonation/URL/attachment)
        /// </summary>
        public const string ENABLE_SECURITY_TTP = ENABLE_SECURITY + ".Ttp";

        /// <summary>
        /// Targeted Threat Protection IP suspicious communication warning banner
        /// </summary>
        public const string ENABLE_SECURITY_TTP_IP_SUSPICIOUSMESSAGEBANNER = ENABLE_SECURITY_TTP + ".Ip" + ".SuspiciousMessageBanner";


        /// <summary>
        /// The enable security ttp protectedpreview.
        /// </summary>
        public const string ENABLE_SECURITY_TTP_PROTECTEDPREVIEW = ENABLE_SECURITY_TTP + ".ProtectedPreview";


        /// <summary>
        /// The reply/forward option IP suspicious communication warning on reply forward button.
        /// </summary>
        public const string ENABLE_SECURITY_TTP_IP_SUSPICIOUS_MESSAGE_WARN_ON_REPLY =  ENABLE_SECURITY_TTP + ".Ip" + ".EnableWarnOnReplyForward";

        /// <summary>
        /// The reply/forward option IP suspicious communication warning on user replyforward button.
        /// </summary>
        public const string ENABLE_SECURITY_TTP_IP_SUSPICIOUS_MESSAGE_USER_REPLY = ENABLE_SECURITY_TTP + ".Ip" + ".EnableUserReplyForward";

        /// <summary>
        /// The large file send capability area
        /// </summary>
        public const string LARGEFILESHARE = "Application.LargeFileSend";

        /// <summary>
        /// The can send large files area
        /// </summary>
        public const string LARGEFILESHARE_ALLOW_SEND = "lfs.allowsend";

        /// <summary>
        /// The can receive large file share links area
        /// </summary>
        public const string LARGEFILESHARE_ALLOW_RECEIVE = "lfs.allowreceive";

        /// <summary>
        /// The allow users to have their lfs settings set to keyless settings area
        /// </summary>
        public const string LARGEFILESHARE_ALLOW_KEYLESS = "lfs.allowkeyless";

        /// <summary>
        /// The large file share package name.
        /// </summary>
        public const string LARGEFILESHARE_PACKAGE_NAME = "LargeFileSend.Package";

        /// <summary>
        /// The large file share maximum link expiry date
        /// </summary>
        public const string LARGEFILESHARE_MAX_LINK_EXPIRY = "lfs.maxexpiration";

        /// <summary>
        /// The large file share default link expiry date.
        /// </summary>
        public const string LARGEFILESHARE_DEFAULT_LINK_EXPIRY = "lfs.defaultexpiration";

        /// <summary>
        /// The large file share link expiry date list
        /// </summary>
        public const string LARGEFILESHARE_EXPIRYDATE_LIST = "lfs.expirydatelist";

        /// <summary>
        /// The large file share link size limit
        /// </summary>
        public const string LARGEFILESHARE_SIZE_LIMIT = "lfs.maxmsgsize";

        /// <summary>
        /// The users can be notified of lfs link accesses
        /// </summary>
        public const string LARGEFILESHARE_ACCESS_NOTIFICATION = "lfs.accesslinknotification";

        /// <summary>
        /// The user can change their own lfs settings
        /// </summary>
        public const string LARGEFILESHARE_USER_CANEDIT = "lfs.usereditsettings";

        /// <summary>
        /// shows the prompt for large file send
        /// </summary>
        public const string LARGEFILESHARE_SHOW_PROMPT = "lfs.showprompt";

        /// <summary>
        /// upgrade settings for large file send
        /// </summary>
        public const string LARGEFILESHARE_ACCESS_NOTIFICATION_UPGRADE = "lfs.accesslinknotification.upgrade";

        /// <summary>
        /// upgrade settings for large file send
        /// </summary>
        public const string LARGEFILESEND_MAIL_LINK_TO_SENDER_UPGRADE = "lfs.ccdownloadlink.upgrade";
        
        /// <summary>
        /// upgrade settings for large file send
        /// </summary>
        public const string LARGEFILESHARE_ALLOW_RECEIVE_UPGRADE = "lfs.allowreceive.upgrade";

        /// <summary>
        /// upgrade settings for large file send
        /// </summary>
        public const string LARGEFILESHARE_ALLOW_KEYLESS_UPGRADE = "lfs.allowkeyless.upgrade";

        /// <summary>
        /// user edit settings for large file send
        /// </summary>
        public const string LARGEFILESHARE_ACCESS_NOTIFICATION_USEREDIT = "lfs.accesslinknotification.useredit";

        /// <summary>
        /// user edit settings for large file send
        /// </summary>
        public const string LARGEFILESEND_MAIL_LINK_TO_SENDER_USEREDIT = "lfs.ccdownloadlink.useredit";

        /// <summary>
        /// user edit settings for large file send
        /// </summary>
        public const string LARGEFILESHARE_ALLOW_RECEIVE_USEREDIT = "lfs.allowreceive.useredit";

        /// <summary>
        /// user edit settings for large file send
        /// </summary>
        public const string LARGEFILESHARE_ALLOW_KEYLESS_USEREDIT = "lfs.allowkeyless.useredit";

        /// <summary>
        /// user edit settings for large file send
        /// </summary>
        public const string LARGEFILESHARE_EXPIRY_USEREDIT = "lfs.expiration.useredit";

        /// <summary>
        /// threshold size  settings for large file send
        /// </summary>
        public const string LARGEFILESEND_SIZE_THRESHOLD = "lfs.thresholdsize";

        /// <summary>
        /// mail size  settings for large file send
        /// </summary>
        public const string LARGEFILESEND_MAIL_LINK_TO_SENDER = "lfs.ccdownloadlink";

        /// <summary>
        /// max files count  settings for large file send
        /// </summary>
        public const string LARGEFILESEND_MAX_ATTACHMENTS_COUNT = "lfs.maxattachmentscount";

        /// <summary>
        /// the secure message banner html text
        /// </summary>
        public const string SECUREMESSAGE_BANNER_HTML_TEXT = "sm.banner.html";

        /// <summary>
        /// the secure message banner plaintext
        /// </summary>
        public const string SECUREMESSAGE_BANNER_PLAIN_TEXT = "sm.banner.plain";

        /// <summary>
        /// The user stubbed away archives
        /// </summary>
        public const string USERSTUBBING = ENABLE_ARCHIVE + ".Stubbing";

        /// <summary>
        /// The enable continuity monitor.
        /// </summary>
        public const string ENABLE_CONTINUITY_MONITOR = ENABLE_CONTINUITY + ".Monitor";

        /// <summary>
        /// The enable continuity monitor user.
        /// </summary>
        public const string ENABLE_CONTINUITY_MONITOR_USER = ENABLE_CONTINUITY_MONITOR + ".User";

        /// <summary>
        /// The enable continuity monitor admin.
        /// </summary>
        public const string ENABLE_CONTINUITY_MONITOR_ADMIN = ENABLE_CONTINUITY_MONITOR + ".Admin";

        /// <summary>
        /// The enable continuity enable.
        /// </summary>
        public const string ENABLE_CONTINUITY_ENABLE = ENABLE_CONTINUITY + ".Enable";

        public const string ENABLE_CONTINUITY_ENABLE_AUTO = ENABLE_CONTINUITY_ENABLE + ".Auto";

        public const string Application = "Application";
        public const string Application_MSO4 = "Application.MSO4";
        public const string ALLOW_FEEDBACK = "AllowFeedback";

        /// <summary>
        /// controls the notification level of features/messages/toast
        /// </summary>
        public const string NOTIFICATION_LEVEL = "NotificationLevel";

    }
}
