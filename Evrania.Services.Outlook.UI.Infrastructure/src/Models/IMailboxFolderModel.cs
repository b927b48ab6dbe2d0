/*
 * Describes a mailbox folder node: id, name, full path, parent link, subfolders and their count,
 * and IsRoot and IsPst flags. FullPath, SubFolders and SubfolderCount are read-only, while
 * HasSubFolders is set separately.
 */
using System.Collections.Generic;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    public interface IMailboxFolderModel
    {
        string FolderId { get; set; }

        string FullPath { get; }

        bool HasSubFolders { get; set; }

        string Name { get; set; }

        IMailboxFolderModel ParentFolder { get; set; }

        long SubfolderCount { get; }

        IEnumerable<IMailboxFolderModel> SubFolders { get; }

        bool IsRoot { get; }

        bool IsPst { get; }
    }
}
