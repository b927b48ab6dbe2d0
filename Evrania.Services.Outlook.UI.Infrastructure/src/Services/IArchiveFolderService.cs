/*
 * Contract for a service that builds and serves the archive folder menus, both the full folder
 * hierarchy and the user's favourite folders, as observable menu item collections. It must be
 * initialised before use, raises FavouriteListChanged when favourites change and reports property
 * changes to bound views. CreateMenuHierarchyAsync fills both parent items and attaches the given
 * primary, secondary, aspect and context menu actions to the items it builds.
 */
using Evrania.Logging;
using Evrania.Services.Outlook.Extension.Server;
using Evrania.Services.Outlook.UI.Controls;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Windows.Client;
using Evrania.Services.Windows.Interfaces.Data.ArchiveFolders;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    public interface IArchiveFolderService : INotifyPropertyChanged, IRequireInitialisation
    {
		event EventHandler<EventArgs> FavouriteListChanged;
        ObservableCollection<IMenuItemViewModel> FavouriteFoldersMenuItems { get; set; }
        ObservableCollection<IMenuItemViewModel> MenuItems { get; set; }

        /// <summary>
        /// Returns the tokens held in a folder for the given aspect; the cancellation token lets a
        /// caller abandon the fetch.
        /// </summary>
        Task<IEnumerable<string>> GetTokenListAsync(string folderId, ArchiveFolderAspectNames aspect, CancellationToken cancellationToken);

        Task<List<ArchiveFoldersFavourite>> GetFavouritesAsync(string address);

        IMenuItemViewModel GetMenuByPath(string path);

        IMenuItemViewModel GetMenuById(string folderId);

        /// <summary>
        /// Adds or removes the folder from favourites under the given parent, wiring the primary
        /// and secondary actions onto the resulting item.
        /// </summary>
        void ToggleFavoriteFolderMenuItem(FolderLevelMenuItemViewModel menu, IMenuItemViewModel parent, Action<IMenuItemViewModel> primaryAction, Action<IMenuItemViewModel> secondaryAction);
        Task CreateMenuHierarchyAsync(IMenuItemViewModel favouritesParent, IMenuItemViewModel hierarchyParent, Action<IMenuItemViewModel> favouritesAction, Action<IMenuItemViewModel> hierarchyAction, Action<IMenuItemViewModel> primaryAction, Action<IMenuItemViewModel> secondaryAction, Action<IMenuItemViewModel> aspectAction, List<KeyValuePair<ContextMenuItemNames, Action<IMenuItemViewModel>>> contextActions, ArchiveFolderAspectNames aspect, CancellationToken cancellationToken);

        /// <summary>
        /// Lets a caller check a folder for items under an aspect without fetching its token list.
        /// </summary>
        Task<bool> FolderHasItemsAsync(string folderId, ArchiveFolderAspectNames aspect);
    }
}
