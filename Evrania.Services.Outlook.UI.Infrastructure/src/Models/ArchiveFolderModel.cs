/*
 * Builds a menu tree of ArchiveFolderModel nodes from archive folder data and marks each node as a
 * favourite when its path matches a favourite entry. The collection ConvertFrom maps each folder
 * through the single-folder ConvertFrom. That overload creates the node, sets its favourite flag
 * from FullPath, and then recurses into the subfolders with the new node as their parent. FullPath
 * is rebuilt from the Parent chain on every read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.ArchiveFolders;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    public sealed class ArchiveFolderModel : ArchiveFolderModelBase
    {
        private FolderType _folderType;
        public FolderType FolderType
        {
            get => _folderType;
            private set => SetProperty(ref _folderType, value);
        }

        private bool _isFavourite;
        public bool IsFavourite
        {
            get => _isFavourite;
            set => SetProperty(ref _isFavourite, value);
        }

        private string _folderId;
        public string FolderId
        {
            get => _folderId;
            set => SetProperty(ref _folderId, value);
        }

        /// <summary>
        /// Joins ancestor names with "&gt;" by recursing up the Parent chain. A child "Projects"
        /// under a root "Inbox" gives "Inbox&gt;Projects", and a node without an ArchiveFolderModel
        /// parent returns only its Name.
        /// </summary>
        public string FullPath
        {
            get
            {
                if (Parent != null)
                {
                    if (Parent == null || Parent is ArchiveFolderModel)
                    {
                        return string.Join(">", new string[] { ((ArchiveFolderModel)Parent).FullPath, this.Name });
                    }
                }

                return this.Name;
            }
        }

        /// <summary>
        /// Creates an empty Custom folder with no id, no parent and no subfolders.
        /// </summary>
        public ArchiveFolderModel()
          : this(null, null, string.Empty, FolderType.Custom)
        {

        }

        public ArchiveFolderModel(string id, ArchiveFolderModel parent, string name, FolderType folderType)
          : this(id, parent, name, folderType, null)
        {
        }

        /// <summary>
        /// The base receives the ArchiveFolder category. SubMenuList is replaced only when a folder
        /// list is passed; otherwise it keeps whatever the base set.
        /// </summary>
        public ArchiveFolderModel(string id, ArchiveFolderModel parent, string name, FolderType folderType, IEnumerable<ArchiveFolderModel> folders) : base(MenuCategoryNames.ArchiveFolder, null, name)
        {
            FolderId = id;
            Parent = parent;
            Name = name;
            FolderType = folderType;

            if (folders != null)
            {
                SubMenuList = new ObservableCollection<IArchiveFolderModel>(folders);
            }
        }

        public static ArchiveFolderModel ConvertFrom(ArchiveFoldersFolder archiveFolder, IEnumerable<ArchiveFoldersFavourite> favourites, ArchiveFolderModel parent)
        {
            if (archiveFolder == null)
            {
                throw new ArgumentNullException(nameof(archiveFolder));
            }

            var results = new ArchiveFolderModel(archiveFolder.Id, parent, archiveFolder.Name, archiveFolder.FolderType);

            // Favourites are turned into a list once here and that list is passed down, so the
            // recursion does not enumerate the source again for each node.
            var favs = favourites as IList<ArchiveFoldersFavourite> ?? favourites.ToList();
            // Compares the whole path with string.Equals, which is ordinal and case-sensitive.
            // This has to run after construction because FullPath depends on Parent.
            results.IsFavourite = favs.Any(fav => fav.FolderPath.Equals(results.FullPath));

            if (archiveFolder.SubFolders != null && archiveFolder.SubFolders.Count > 0)
            {
                // Children receive this node as their parent, so their paths extend this node's
                // path.
                results.SubMenuList = new ObservableCollection<IArchiveFolderModel>(ConvertFrom(archiveFolder.SubFolders, favs, results));
            }

            return results;
        }

        public static IEnumerable<ArchiveFolderModel> ConvertFrom(IEnumerable<ArchiveFoldersFolder> archiveFolders, IEnumerable<ArchiveFoldersFavourite> favourites, ArchiveFolderModel parent = null)
        {
            if (archiveFolders == null)
            {
                throw new ArgumentNullException(nameof(archiveFolders));
            }

            var folders = archiveFolders as IList<ArchiveFoldersFolder> ?? archiveFolders.ToList();
            // An empty input returns a new empty list instead of the source.
            if (!folders.Any())
            {
                return new List<ArchiveFolderModel>();
            }

            return folders.Select(folder => ConvertFrom(folder, favourites, parent)).ToList();
        }
    }
}
