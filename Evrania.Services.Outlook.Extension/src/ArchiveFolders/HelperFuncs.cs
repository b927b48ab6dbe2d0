/*
 * Static helpers for the archive folders tree view decide which Windows Forms tree nodes get a
 * context menu or count as the favourites root. They also convert between the search sort field
 * and direction pair and the archive folders sort value, and turn a query's folder id into a
 * display name. Nodes are told apart by their Tag, which holds a folder, a favourite or a plain
 * string. A name is looked up first through the folder tags in the tree and then, failing that, in
 * the folder hierarchy held by ServiceDataCache, recursing through subfolders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Evrania.Logging;
using Evrania.Services.Outlook.Extension.ArchiveSearch.Muse;
using Evrania.Services.Outlook.Extension.Cache;
using Evrania.Services.Windows.Interfaces.Data.ArchiveFolders;
using Evrania.Services.Windows.Interfaces.Data.ArchiveQuery;

namespace Evrania.Services.Outlook.Extension.ArchiveFolders
{
    internal class HelperFuncs
    {
        static readonly ILog Logger = Log.Default.GetLogger<HelperFuncs>();

        public static string _DUMMYNODE = "DUMMYNODE";
        /// <summary>
        /// Tag string of the favourites root node; IsFavouriteRootNode compares against it ignoring
        /// case, so a tag of "favourites" matches as well.
        /// </summary>
        public static string _FAVOURITES = "FAVOURITES";

        /// <summary>
        /// Returns true only for a non-null node whose Tag is an archive folder or a favourite, so
        /// string-tagged nodes such as the favourites root and untagged nodes get no context menu.
        /// </summary>
        public static bool IsOKToShowContextMenu(TreeNode node)
        {
            if (node != null && node.Tag != null)
            {
                if (node.Tag is ArchiveFoldersFolder || node.Tag is ArchiveFoldersFavourite)
                {
                    return true;
                }
            }
            return false;
        }

        public static bool IsFavouriteRootNode(TreeNode node)
        {
            // A non-string Tag, including null, yields false because the is check fails on null.
            if (node.Tag is string)
            {
                string caption = (string) node.Tag;
                return (string.Compare(caption, _FAVOURITES,
                    StringComparison.CurrentCultureIgnoreCase) == 0);
            }
            return false;
        }

        /// <summary>
        /// Fields not listed fall to the default branch and give ReceivedDateAscending whatever the
        /// direction. For the five listed fields with Ascending or Descending, this mapping and
        /// GetArchiveSearchSortFields undo each other, so converting a pair there and back returns
        /// the same pair.
        /// </summary>
        public static ArchiveFoldersMessageSortField GetArchiveFoldersMessageSortField(SortField field, SortDirection direction)
        {
            switch (field)
            {
                case SortField.SendDate:
                    return direction != SortDirection.Ascending ? ArchiveFoldersMessageSortField.SendDateAscending : ArchiveFoldersMessageSortField.SendDateDescending;
                case SortField.Size:
                    return direction != SortDirection.Ascending ? ArchiveFoldersMessageSortField.SizeAscending : ArchiveFoldersMessageSortField.SizeDescending;
                case SortField.Received:
                    return direction != SortDirection.Ascending ? ArchiveFoldersMessageSortField.ReceivedDateAscending : ArchiveFoldersMessageSortField.ReceivedDateDescending;
                case SortField.From:
                    return direction != SortDirection.Ascending ? ArchiveFoldersMessageSortField.FromEmailAscending : ArchiveFoldersMessageSortField.FromEmailDescending;
                case SortField.Subject:
                    return direction != SortDirection.Ascending ? ArchiveFoldersMessageSortField.SubjectAscending : ArchiveFoldersMessageSortField.SubjectDescending;
                default:
                    return ArchiveFoldersMessageSortField.ReceivedDateAscending;
            }
        }

        public static void GetArchiveSearchSortFields(
            ArchiveFoldersMessageSortField afSortField, 
            out SortField field, 
            out SortDirection direction)
        {
            // These defaults stand when afSortField matches no case; Received with Descending is
            // also what ReceivedDateAscending maps to.
            field = SortField.Received;
            direction = SortDirection.Descending;

            switch (afSortField)
            {
                case ArchiveFoldersMessageSortField.SendDateDescending:
                    field = SortField.SendDate;
                    direction = SortDirection.Ascending;
                    break;
                case ArchiveFoldersMessageSortField.SendDateAscending:
                    field = SortField.SendDate;
                    direction = SortDirection.Descending;
                    break;
                case ArchiveFoldersMessageSortField.SizeDescending:
                    field = SortField.Size;
                    direction = SortDirection.Ascending;
                    break;
                case ArchiveFoldersMessageSortField.SizeAscending:
                    field = SortField.Size;
                    direction = SortDirection.Descending;
                    break;
                case ArchiveFoldersMessageSortField.ReceivedDateDescending:
                    field = SortField.Received;
                    direction = SortDirection.Ascending;
                    break;
                case ArchiveFoldersMessageSortField.ReceivedDateAscending:
                    field = SortField.Received;
                    direction = SortDirection.Descending;
                    break;
                case ArchiveFoldersMessageSortField.FromEmailDescending:
                    field = SortField.From;
                    direction = SortDirection.Ascending;
                    break;
                case ArchiveFoldersMessageSortField.FromEmailAscending:
                    field = SortField.From;
                    direction = SortDirection.Descending;
                    break;
                case ArchiveFoldersMessageSortField.SubjectDescending:
                    field = SortField.Subject;
                    direction = SortDirection.Ascending;
                    break;
                case ArchiveFoldersMessageSortField.SubjectAscending:
                    field = SortField.Subject;
                    direction = SortDirection.Descending;
                    break;
            }
        }

        public static bool AllowSearchInFolder(TreeNode folderNode)
        {
            return true;
        }

        public static bool IsChildOfFolder(
            IEnumerable<string> folderMTokens,
            TreeNode folderNode)
        {
            // Materialises the tokens once so the Any check and the Contains calls in the loop do
            // not enumerate a lazy sequence again; an existing IList is used as it is.
            IList<string> mtokenList = folderMTokens == null ? null : (folderMTokens as IList<string> ?? folderMTokens.ToList());
            if (mtokenList == null || !mtokenList.Any())
            {
                if (Logger.IsDebugEnabled) { Logger.Debug("Folder MTokens are null."); }
                return false;
            }

            // Starts at folderNode itself, not its parent, and climbs to the root, returning true
            // as soon as a node tagged with a folder has its ParentId in the list; nodes with
            // other tags are passed over and the climb continues through them.
            TreeNode parentNode = folderNode;
            while (parentNode != null)
            {
                ArchiveFoldersFolder archFolder = parentNode.Tag as ArchiveFoldersFolder;
                if (archFolder != null && mtokenList.Contains(archFolder.ParentId))
                {
                    return true;
                }
                parentNode = parentNode.Parent;
            }

            return false;
        }

        public static string GetFolderText(IQuery query, TreeNodeCollection nodes)
        {
            // A null query or a blank FolderId gives an empty string without any search.
            string mtoken = (query == null) ? null : query.FolderId;
            if (string.IsNullOrWhiteSpace(mtoken))
            {
                return string.Empty;
            }

            // Find checks the descendants of each top-level node but not the top-level node
            // itself, and compares ids with ==, which is case-sensitive; the first non-blank text
            // wins.
            foreach (TreeNode node in nodes)
            {
                string nodeText = Find(mtoken, node);

                if (!string.IsNullOrWhiteSpace(nodeText))
                {
                    return nodeText;
                }
            }

            // Used when no tree node carries the id; this lookup ignores case, so an id that
            // differs from the tree's only in case is still resolved here.
            string folderName = FindFolderNameInCache(mtoken);

            if (!string.IsNullOrWhiteSpace(folderName))
            {
                return folderName;
            }

            return string.Empty;
        }

        internal static string FindFolderNameInCache(
            string mtoken, 
            IEnumerable<ArchiveFoldersFolder> cachedFolders = null)
        {
            // A new list is filled so FindFolderWithMToken receives an IList holding the folders
            // as enumerated at this point.
            List<ArchiveFoldersFolder> allArchiveFolders = new List<ArchiveFoldersFolder>();

            // With no folders passed, the shared ServiceDataCache folder set is searched.
            if (cachedFolders == null)
            {
                allArchiveFolders.AddRange(ServiceDataCache.Instance.Folders);
            } 
            else 
            {
                allArchiveFolders.AddRange(cachedFolders);
            }
            
            ArchiveFoldersFolder folder = FindFolderWithMToken(allArchiveFolders, mtoken);

            // An unknown id yields an empty string rather than null, matching the empty result
            // GetFolderText returns.
            if (folder != null)
            {
                return folder.Name;
            }

            return string.Empty;
        }

        internal static ArchiveFoldersFolder FindFolderWithMToken(IEnumerable<ArchiveFoldersFolder> folders, string mtoken)
        {
            // Reuses the sequence when it is already an IList, so a lazy sequence is enumerated
            // only once for both the FirstOrDefault scan and the loop below.
            IList<ArchiveFoldersFolder> folderList = folders as IList<ArchiveFoldersFolder> ?? folders.ToList();
            // Every folder on this level is compared first, so a shallower match beats one nested
            // in an earlier sibling; with siblings A, whose child has id 7, and B with id 7, B is
            // returned.
            ArchiveFoldersFolder folder = folderList.FirstOrDefault(f => string.Compare(f.Id, mtoken, StringComparison.InvariantCultureIgnoreCase) == 0);

            if (folder != null)
            {
                return folder;
            }

            foreach (ArchiveFoldersFolder subfolder in folderList)
            {
                // A folder's subfolders are searched only when SubfolderCount is non-zero, in
                // sibling order, and the first match found there is returned.
                if (subfolder.SubfolderCount != 0)
                {
                    folder = FindFolderWithMToken(subfolder.SubFolders, mtoken);

                    if (folder != null)
                    {
                        return folder;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Depth-first search below tn: each child is checked by its folder Id and its own subtree
        /// is searched before the next sibling, returning the matching node's Text or null when
        /// nothing matches.
        /// </summary>
        static string Find(string id, TreeNode tn)
        {
            if (tn == null)
            {
                return null;
            }

            foreach (TreeNode node in tn.Nodes)
            {
                ArchiveFoldersFolder folder = node.Tag as ArchiveFoldersFolder;
                if (folder != null && folder.Id == id)
                {
                    return node.Text;
                }

                string nodeText = Find(id, node);

                // Null means no match in that subtree, so the loop goes on to the next sibling; a
                // match whose Text is empty is still returned, and GetFolderText then treats it as
                // blank.
                if (nodeText != null)
                {
                    return nodeText;
                }
            }

            return null;
        }
    }
}
