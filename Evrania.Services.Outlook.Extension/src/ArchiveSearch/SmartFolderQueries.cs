using System.Collections.Generic;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.Extension.ArchiveSearch
{
    public static class SmartFolderQueries
    {
        /// <summary>
        /// Returns a new list, so the input list's membership is untouched, but child folders in it
        /// are renamed in place. A parent that is itself a child still gets its own prefix only if
        /// it is visited before its children.
        /// </summary>
        public static IEnumerable<SmartFolder> DedupeSmartFolders(List<SmartFolder> allFolders)
        {
            // the return value
            List<SmartFolder> returnFolder = new List<SmartFolder>(allFolders);

            // iterate and add in the folder paths, then remove the parent folders from the list to return
            foreach (var folder in allFolders)
            {
                if (!string.IsNullOrEmpty(folder.ParentId))
                {
                    var parentFolder = allFolders.Find(sf => sf.ItemId == folder.ParentId);
                    if (parentFolder != null)
                    {
                        // parent folder found so update the path and remove it from the return list
                        folder.Name = $"{parentFolder.Name} \\ {folder.Name}";
                        // A parent whose child is found is dropped from the result, so only the
                        // deepest folders with prefixed names remain.
                        returnFolder.Remove(parentFolder);
                    }
                }

            }

            return returnFolder;
        }
    }
}
