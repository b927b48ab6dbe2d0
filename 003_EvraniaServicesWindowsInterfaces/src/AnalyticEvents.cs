namespace Evrania.Services.Windows.Interfaces.Data
{
    /// <summary>
    /// Values count up from 0 in declaration order, so a new event must go at the end to keep the
    /// numbers of existing events stable, for example L1_Menu_OnlineInbox is 0 and
    /// L1_Menu_OnlineSentItems is 1.
    /// </summary>
    public enum AnalyticEvents
    {
        //L1 menu
        L1_Menu_OnlineInbox,
        L1_Menu_OnlineSentItems,
        L1_Menu_ArchiveFolders,
        L1_Menu_SmartTags,
        L1_Menu_OnHoldMessages,
        L1_Menu_BouncesAndRejections,
        L1_Menu_ManageSenders,
        L1_Menu_LargeFileSend,

        //L2 menu
        L2_Menu_PersonalOnHold,
        L2_Menu_ModeratedOnHold,
        L2_Menu_BouncedMessages,
        L2_Menu_RejectedMessages,
        L2_Menu_Blocked,
        L2_Menu_Permitted,
        L2_Menu_AutoPermitted,
        L2_Menu_Trusted,
        L2_Menu_SentFiles,
        L2_Menu_Queue,
        L2_Menu_Canceled,

        //Settings & Menu
        AuthenticationSettings,
        Preferences,
        ProxySettings,
        Feedback,
        About,
        Refresh,
        ComposeMessage,
        ActivateContinuity,
        DeactivateContinuity,
        Help,
        MaximizeShell,
        MinimizeShell,
        CloseShell,
        Settings,
        MinimizeMenu,
        ExpandMenu,
        Accounts,
        IntegrationTest,

        // Message Reading Events
        MR_NewEmail,
        MR_Search,
        MR_ArchiveFolders,
        MR_ArchiveFoldersFavorites,
        MR_ReportSpamButton,
        MR_ReportSpam_Dropdown,
        MR_ReportPhishing_Dropdown,
        MR_ReportMessage,
        MR_BlockSenders,
        MR_BlockSenders_Address_Dropdown,
        MR_BlockSender_Domain_Dropdown,
        MR_ManageSenders,
        MR_OnHoldMessages,
        MR_OnHoldMessages_Personal_Dropdown,
        MR_OnHoldMessages_Moderated_Dropdown,
        MR_OnlineInbox,
        MR_OnlineSentItems,
        MR_ActivateContinuity,
        MR_LFS_Manager,
        MR_LFS_AttachLargeFiles,
        MR_LFS_RequestLargeFiles,
        MR_LFS_PauseQueue,
        MR_AccountSettings,
        MR_KnowledgeBase,
        MR_Feedback,
        MR_About,


        // Compose Email Events
        CR_SendSecurely,
        CR_MessageStationary,
        CR_DocumentConversion,
        CR_StripLinkAttachments,
        CR_LFS_AttachLargeFiles,
        CR_LFS_SendLargeFiles,
        CR_LFS_RequestLargeFiles,
        CR_AttachFromArchive,
        CR_KnowledgeBase,
        CR_Feedback,
        CR_About,
        CR_BlockSenders_Address_Button,
        CR_BlockSenders_Domain_Button,
        CR_ReportSpam_Dropdown,
        CR_ReportPhishing_Dropdown,
        CR_ReportMessage,

        // Banner events
        BR_ReportPhishing,

        /// <summary>
        /// Appended after the banner group, so the earlier groups keep their numbers.
        /// </summary>
        MfO_Event_Auth
    }
}
