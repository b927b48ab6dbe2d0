/*
 * Declares the export folder tree node. It adds expansion, loading and selection flags, a path
 * item, and methods to add one or many subfolders or clear them, on top of IMailboxFolderModel.
 * Its two events pass the folder itself when it is expanded or selected. The same file holds two
 * Lfs enums for item status and list filters.
 */
using System;
using System.Collections.Generic;
using Evrania.Services.Outlook.Extension.Server.Interfaces;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    public interface IExportMailboxFolderModel : IMailboxFolderModel
    {
        bool IsExpanded { get; set; }

        bool IsLoadingSubFolders { get; set; }

        bool IsSelected { get; set; }

        PathItem PathItem { get; set; }

        event Action<IExportMailboxFolderModel> FolderExpanded;

        event Action<IExportMailboxFolderModel> FolderSelected;

        bool AddSubFolder(IExportMailboxFolderModel subFolder);

        bool AddSubFolders(IEnumerable<IExportMailboxFolderModel> subfolders);

        void ClearSubFolders();
    }

    

    /// <summary>
    /// Members take implicit values from 0 for SentActive to 9 for Uploading, and a default
    /// instance reads as SentActive. Expired is declared equal to SentExpired, so both names hold 1
    /// and compare equal, and a switch cannot have separate cases for both.
    /// </summary>
    public enum LfsMailItemStatus
    {
        SentActive,

        SentExpired,

        Cancelled,

        Committing,

        Created,

        Failed,

        Queued,

        Sending,

        Unknown,

        Uploading,

        // The name 001's set-expiry view model uses.
        Expired = SentExpired
    }

    

    /// <summary>
    /// Values run from 0 for All to 8 for Errors, so an unset value reads as All.
    /// </summary>
    public enum LfsShowOptions
    {
        All,

        Active,

        Expired,

        ExpiredToday,

        ExpiringThisWeek,

        Uploads,

        Queued,

        Cancelled,

        Errors
    }
}
