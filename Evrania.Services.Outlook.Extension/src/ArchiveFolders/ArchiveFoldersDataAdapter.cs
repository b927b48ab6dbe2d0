using System;
using System.Collections.Generic;
using System.Linq;
using Evrania.Services.Outlook.Extension.Server;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.ArchiveFolders;

namespace Evrania.Services.Outlook.Extension.ArchiveFolders
{
    /// <summary>
    /// Fetches the archive folder tree of the service agent's primary mailbox and puts the well-known folders first.
    /// </summary>
    public class ArchiveFoldersDataAdapter
    {
        /// <summary>
        /// The order the well-known folders are shown in; all other folders follow in the order the archive gives.
        /// </summary>
        private static readonly FolderType[] KnownFolderOrder =
        {
            FolderType.Inbox, FolderType.Drafts, FolderType.SentItems, FolderType.DeletedItems, FolderType.Outbox,
            FolderType.Calendar, FolderType.Contacts, FolderType.Tasks, FolderType.Notes, FolderType.Journal
        };

        private readonly ServiceAgent _agent;

        public ArchiveFoldersDataAdapter(ServiceAgent agent)
        {
            if (agent == null)
            {
                throw new ArgumentNullException("agent");
            }

            _agent = agent;
        }

        /// <summary>
        /// The whole folder tree: of the archive when <paramref name="archive"/> is set, else of the mailbox.
        /// </summary>
        public ArchiveFoldersFolderResult GetCompleteFolderTree(bool archive)
        {
            return _agent.GetCompleteFolderTree(_agent.PrimaryExchangeAddress, archive);
        }

        public static IEnumerable<ArchiveFoldersFolder> ReorderKnownFolders(IEnumerable<ArchiveFoldersFolder> folders)
        {
            if (folders == null)
            {
                return Enumerable.Empty<ArchiveFoldersFolder>();
            }

            var list = folders.Where(f => f != null).ToList();
            var known = KnownFolderOrder.SelectMany(type => list.Where(f => f.FolderType == type));
            return known.Concat(list.Where(f => !KnownFolderOrder.Contains(f.FolderType))).ToList();
        }
    }
}
