/*
 * Builds and maintains the archive-folder menus for the active mailbox: a flat favourites list and
 * a nested folder hierarchy. It also pages message tokens out of a folder.
 * CreateMenuHierarchyAsync clears the old items, loads favourites through a per-address cache,
 * fetches the complete folder tree and recursively turns it into menu items. Every change to a
 * bound collection is marshalled onto the UI dispatcher. ToggleFavoriteFolderMenuItem keeps the
 * server, both menu trees and the cached favourites list in step, then raises
 * FavouriteListChanged. Server calls go through ServiceAgent.Instance and use the active profile's
 * mailbox address.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using Evrania.Logging;
using Evrania.Services.Outlook.Extension.ArchiveFolders;
using Evrania.Services.Outlook.UI.Infrastructure.Extensions;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Windows.Interfaces.Data.ArchiveFolders;
using Microsoft.Practices.Prism.Commands;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.UI.Controls;
using Evrania.Services.Windows.Interfaces.Data;
using System.Windows.Threading;
using Evrania.Services.Outlook.Extension.Capabilities;

namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
	/// <summary>
	/// Shared creation policy means every importer in the container gets the same instance, so the
	/// favourites cache and the menu collections are shared too.
	/// </summary>
	[Export(typeof(IArchiveFolderService))]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class ArchiveFolderService : BindableBase, IArchiveFolderService, IRequireInitialisation
	{
		#region Fields

		private static readonly ILog Log = Evrania.Logging.Log.Default.GetLogger<ArchiveFolderService>();

		private bool _isInitialised;

		/// <summary>
		/// used for the export function
		/// </summary>
		private const long BatchExportSize = 100;
		/// <summary>
		/// Paging in GetTokenListAsync stops once the running offset reaches this value. With full
		/// batches of 100 that is ten requests and 1000 tokens. A short batch fetched while the
		/// offset is just under the cap can take the total a little past it.
		/// </summary>
		private const long MaximumExportSize = 1000;

		#endregion

		#region Events

		public event EventHandler<EventArgs> FavouriteListChanged;

		#endregion

		#region Properties

		/// <summary>
		/// Holds one FavouriteFolderLevelMenuItemViewModel per saved favourite, newest first. It is
		/// filled by CreateMenuHierarchyAsync and edited in place by ToggleFavoriteFolderMenuItem.
		/// </summary>
		private ObservableCollection<IMenuItemViewModel> _favouriteFoldersMenuItems = new ObservableCollection<IMenuItemViewModel>();

		public ObservableCollection<IMenuItemViewModel> FavouriteFoldersMenuItems
		{
			get { return _favouriteFoldersMenuItems; }
			set { SetProperty(ref _favouriteFoldersMenuItems, value); }
		}

		/// <summary>
		/// At the end of CreateMenuHierarchyAsync this is pointed at hierarchyParent.MenuItems, so
		/// the path and id lookups search the tree that was just built.
		/// </summary>
		private ObservableCollection<IMenuItemViewModel> _menuItems = new ObservableCollection<IMenuItemViewModel>();

		public ObservableCollection<IMenuItemViewModel> MenuItems
		{
			get { return _menuItems; }
			set { SetProperty(ref _menuItems, value); }
		}

		/// <summary>
		/// Keyed by mailbox address. The lists are handed out by reference and edited in place on
		/// toggle, so holders of a returned list see those edits. Nothing here removes entries, so
		/// the server is asked only once per address after a successful load.
		/// </summary>
		private Dictionary<String, List<ArchiveFoldersFavourite>> FavouriteListForAccount { get; set; } = new Dictionary<string, List<ArchiveFoldersFavourite>>();
		#endregion

		#region Constructors

		[ImportingConstructor]
		public ArchiveFolderService(
			IRegionManager regionManager,
			IEventAggregator eventAggregator,
			IServiceAgent serviceAgent,
			IProfileService profileService,
			ISettingsService settingsService)
		{
			RegionManager = regionManager;
			EventAggregator = eventAggregator;
			ServiceAgent = serviceAgent;
			ProfileService = profileService;
			SettingsService = settingsService;
		}

		#endregion

		#region Properties

		private IRegionManager RegionManager { get; set; }
		private IEventAggregator EventAggregator { get; set; }
		private IServiceAgent ServiceAgent { get; set; }
		private IProfileService ProfileService { get; set; }
		public ISettingsService SettingsService { get; set; }

		#endregion

		#region IRequireInitialisation

		/// <summary>
		/// Only records that initialisation happened; the data argument is not used.
		/// </summary>
		public void Initialise(Object data = null)
		{
			if (_isInitialised)
			{
				return;
			}

			_isInitialised = true;

		}

		#endregion

		#region IArchiveFolderService

		#region Token Retrieval

		/// <summary>
		/// Returns all tokens in a folder, fetched in batches
		/// </summary>
		/// <returns>List of tokens for the folder as a whole</returns>
		public Task<IEnumerable<String>> GetTokenListAsync(String folderId, ArchiveFolderAspectNames aspect, CancellationToken cancellationToken)
		{
			// Pages through the folder in batches of BatchExportSize. When cancellation is seen at
			// the top of an iteration, the result is null rather than an exception. A batch task
			// that is cancelled before it starts still surfaces as a cancellation exception from
			// the await.
			return Task.Run(async () =>
			{
				var offset = (long)0;
				var tokens = new List<String>();

				while (offset < MaximumExportSize)
				{
					if (cancellationToken.IsCancellationRequested)
					{
						if (Log.IsDebugEnabled)
						{
							Log.Debug($"GetTokenListAsync('{folderId}') - Operation was cancelled!");
						}

						return null;
					}

					var enumerableBatch = await GetTokenBatchAsync(folderId, aspect, offset, BatchExportSize, cancellationToken);

					// A null or empty batch is taken as the end of the folder.
					if (enumerableBatch == null || !enumerableBatch.Any())
					{
						break;
					}

					// The offset advances by the real batch size. Example: batches of 100, 100 and
					// 37 move it to 100, 200 and 237, the next request returns nothing, and 237
					// tokens are returned.
					offset += enumerableBatch.Count();
					tokens.AddRange(enumerableBatch);
				}

				return (IEnumerable<String>)tokens;
			}, cancellationToken);
		}

		/// <summary>
		/// Fetches one page of the folder ordered by sent date. The Full aspect is passed to the
		/// server as a boolean flag. The result is null when the response carries no message list.
		/// </summary>
		private Task<IEnumerable<String>> GetTokenBatchAsync(String folderId, ArchiveFolderAspectNames aspect, long offset, long batchSize, CancellationToken ct)
		{
			return Task.Run(() =>
			{
				var response = ServiceAgent.Instance.GetItemsForFolder(
					ProfileService.ActivePadea.MailboxAddress.Address,
					aspect == ArchiveFolderAspectNames.Full,
					folderId,
					offset,
					batchSize,
					ArchiveFoldersMessageSortField.SentDate);

				return response.Messages?.Select(afm => afm.Token);
			}, ct);
		}

		/// <summary>
		/// A null or empty id returns false without a server call. Otherwise a single-item page at
		/// offset 0 is enough to tell whether the folder is empty.
		/// </summary>
		public async Task<Boolean> FolderHasItemsAsync(String folderId, ArchiveFolderAspectNames aspect)
		{
			if (String.IsNullOrEmpty(folderId))
			{
				return false;
			}
			
			var tokenBatch = await GetTokenBatchAsync(folderId, aspect, 0, 1, CancellationToken.None);

			return tokenBatch != null ? tokenBatch.Any() : false;
		}

		#endregion

		#region Favourites

		public async Task<List<ArchiveFoldersFavourite>> GetFavouritesAsync(String address)
		{
			try
			{
				// A cache hit returns the stored list itself, not a copy.
				if (FavouriteListForAccount.ContainsKey(address))
				{
					return FavouriteListForAccount[address];
				}

				var response = await Task.Run(() =>
				{
					return ServiceAgent.Instance.GetArchiveFoldersFavourites(address);
				});

				// A missing response or favourites list returns null and caches nothing, so the
				// next call queries the server again.
				if (response != null && response.Favourites != null)
				{
					// Sorting newest-created first matches ToggleFavoriteFolderMenuItem, which
					// inserts new favourites at index 0.
					var listToReturn = response.Favourites.OrderByDescending(f => f.Created).ToList();
					// The key is checked again because another call may have filled it during the
					// await; if so, the fresh list replaces it.
					if (!FavouriteListForAccount.ContainsKey(address))
					{
						FavouriteListForAccount.Add(address, listToReturn);
					}
					else
					{
						FavouriteListForAccount[address] = listToReturn;
					}
					return listToReturn;
				}

				return null;
			}
			catch (Exception)
			{
				throw;
			}
		}

		#endregion

		#region MenuItems

		/// <summary>
		/// Searches each top-level item depth-first, parent before children, and returns the first
		/// item whose Path equals the argument, or null.
		/// </summary>
		public IMenuItemViewModel GetMenuByPath(String path)
		{
			foreach (var menu in MenuItems)
			{
				var menuToReturn = FlatMenuItemsHierarchy(menu).FirstOrDefault(m => ((FolderLevelMenuItemViewModel)m).Path == path);
				if (menuToReturn != null)
				{
					return menuToReturn;
				}
			}

			return null;
		}


		public IMenuItemViewModel GetMenuById(String folderId)
		{
			foreach (var menu in MenuItems)
			{
				// Matches only hierarchy items whose Data is an ArchiveFoldersFolder with the
				// given Id; favourites and other item types never match.
				var menuToReturn = FlatMenuItemsHierarchy(menu).FirstOrDefault(m => { return (m is HierarchyFolderLevelMenuItemViewModel) && ((m as HierarchyFolderLevelMenuItemViewModel).Data as ArchiveFoldersFolder) != null && ((m as HierarchyFolderLevelMenuItemViewModel).Data as ArchiveFoldersFolder).Id == folderId; });
				if (menuToReturn != null)
				{
					return menuToReturn;
				}
			}

			return null;
		}

		/// <summary>
		/// Lazy pre-order walk. Each node's children are copied with ToList when that node is
		/// expanded, so the UI thread can change a child collection mid-walk without breaking the
		/// enumeration.
		/// </summary>
		private IEnumerable<IMenuItemViewModel> FlatMenuItemsHierarchy(IMenuItemViewModel menu)
		{
			if (menu != null)
			{
				yield return menu;
				if (menu.MenuItems != null)
				{
					foreach (var menuChild in menu.MenuItems.ToList())
					{
						foreach (var child in FlatMenuItemsHierarchy(menuChild))
						{
							yield return child;
						}
					}
				}
			}
		}

		public void ToggleFavoriteFolderMenuItem(
			FolderLevelMenuItemViewModel menu,
			IMenuItemViewModel parent,
			Action<IMenuItemViewModel> primaryAction,
			Action<IMenuItemViewModel> secondaryAction)
		{
			if (menu == null)
			{
				return;
			}

			// The current IsFavourite state decides the direction: true removes the favourite,
			// false adds it.
			if (menu.IsFavourite)
			{
				menu.IsFavourite = false;
				// The server identifies a favourite by mailbox address and folder path.
				ServiceAgent.Instance.DeleteFavouriteFolder(ProfileService.ActivePadea.MailboxAddress.Address, menu.Path);

				// The favourites entry and the hierarchy entry for the same folder are separate
				// objects. When the favourites entry was clicked, the hierarchy node is found by
				// path so its flag and context-menu title are reset too.
				HierarchyFolderLevelMenuItemViewModel mainMenuItem = null;
				if (menu is FavouriteFolderLevelMenuItemViewModel)
				{
					mainMenuItem = GetMenuByPath(menu.Path) as HierarchyFolderLevelMenuItemViewModel;
				}
				else if (menu is HierarchyFolderLevelMenuItemViewModel)
				{
					mainMenuItem = menu as HierarchyFolderLevelMenuItemViewModel;
				}
				if (mainMenuItem != null)
				{
					mainMenuItem.IsFavourite = false;

					var favContextOptionMainTree = mainMenuItem.ContextMenuItems.FirstOrDefault(c => c.Id == ContextMenuItemNames.ContextMenu_Favourite);
					if (favContextOptionMainTree != null)
					{
						favContextOptionMainTree.Title = GetContextMenuTitle(ContextMenuItemNames.ContextMenu_Favourite, false);
					}
				}

				// The favourites-pane entry is matched by path, so removal works whichever of the
				// two items was passed in.
				var favToRemove = FavouriteFoldersMenuItems.FirstOrDefault(f => ((FolderLevelMenuItemViewModel)f).Path == menu.Path);
				FavouriteFoldersMenuItems.Remove(favToRemove);

				// The cached favourites list is edited in place so a later GetFavouritesAsync sees
				// the removal without a server call.
				if (FavouriteListForAccount.ContainsKey(ProfileService.ActivePadea.MailboxAddress.Address))
				{
					var listToUpdate = FavouriteListForAccount[ProfileService.ActivePadea.MailboxAddress.Address];
					if (listToUpdate != null)
					{
						var favToRemoveINFavouriteList = listToUpdate.FirstOrDefault(f => f.FolderPath == menu.Path);
						listToUpdate.Remove(favToRemoveINFavouriteList);
					}
				}
			}
			else
			{
				// Adding expects menu to be a hierarchy item, since its context menu is updated
				// directly.
				var folder = menu as HierarchyFolderLevelMenuItemViewModel;
				folder.IsFavourite = true;

				var favContextOptionMainTree = folder.ContextMenuItems.FirstOrDefault(c => c.Id == ContextMenuItemNames.ContextMenu_Favourite);
				if (favContextOptionMainTree != null)
				{
					favContextOptionMainTree.Title = GetContextMenuTitle(ContextMenuItemNames.ContextMenu_Favourite, true);
				}

				ServiceAgent.Instance.SaveFavouriteFolder(ProfileService.ActivePadea.MailboxAddress.Address, menu.Path, menu.Title);

				// The variable is declared before it is assigned so the command lambdas capture it
				// and pass the finished item to the actions.
				FavouriteFolderLevelMenuItemViewModel favourite = null;
				favourite = new FavouriteFolderLevelMenuItemViewModel
				{
					IsFavourite = true,
					Title = menu.Title,
					Data = menu.Data,
					Category = MenuCategoryNames.ArchiveFolder,
					Section = MenuSectionNames.Primary,
					IsVisible = true,
					IsEnabled = true,
					Parent = parent,
					Path = menu.Path,
					Command = new DelegateCommand(() => { primaryAction?.Invoke(favourite); }),
					SecondaryCommand = new DelegateCommand(() => { secondaryAction?.Invoke(favourite); })
				};
				// Example: a path of "Inbox>Projects" yields the archive-folder label followed by
				// " > Inbox > Projects".
				favourite.ToolTip = $"{Resources.Menu_ArchiveFolder} > {favourite.Path.Replace(">", " > ")}";

				FavouriteFoldersMenuItems.Insert(0, favourite);

				if (FavouriteListForAccount.ContainsKey(ProfileService.ActivePadea.MailboxAddress.Address))
				{
					var listToUpdate = FavouriteListForAccount[ProfileService.ActivePadea.MailboxAddress.Address];
					if (listToUpdate != null)
					{
						// Inserting at index 0 with the current time as Created keeps the cached
						// list in its newest-first order.
						listToUpdate.Insert(0, new ArchiveFoldersFavourite
						{
							Mailbox = ProfileService.ActivePadea.MailboxAddress.Address,
							Name = menu.Title,
							FolderPath = menu.Path,
							Created = DateTime.Now
						});
					}
				}
			}
			FavouriteListChanged.Invoke(this, new EventArgs());
		}

		public async Task CreateMenuHierarchyAsync(
			IMenuItemViewModel favouritesParent,
			IMenuItemViewModel hierarchyParent,
			Action<IMenuItemViewModel> favouritesAction,
			Action<IMenuItemViewModel> hierarchyAction,
			Action<IMenuItemViewModel> primaryAction,
			Action<IMenuItemViewModel> secondaryAction,
			Action<IMenuItemViewModel> aspectAction,
			List<KeyValuePair<ContextMenuItemNames, Action<IMenuItemViewModel>>> contextActions,
			ArchiveFolderAspectNames aspect,
			CancellationToken cancellationToken)
		{
			try
			{
				// Removes everything except the aspect selector, so a rebuild does not add a
				// second selector. Invoke blocks until the UI thread has done the work.
				Application.Current.Dispatcher.Invoke(DispatcherPriority.DataBind, (Action)(() =>
				{
					MenuItems.RemoveAll(m => !(m is AspectFolderLevelMenuItemViewModel));
					FavouriteFoldersMenuItems.Clear();
				}));

				var favourites = await GetFavouritesAsync(ProfileService.ActivePadea.MailboxAddress.Address);
				// Cancellation is checked only after favourites load and per node during
				// traversal; the folder-tree request itself cannot be cancelled.
				cancellationToken.ThrowIfCancellationRequested();

				var folderTreeResult = await Task.Run(() =>
				{
					return ServiceAgent.Instance.GetCompleteFolderTree(ProfileService.ActivePadea.MailboxAddress.Address, aspect == ArchiveFolderAspectNames.Full);
				});

				if (favourites != null)
				{
					foreach (var fav in favourites)
					{
						FavouriteFolderLevelMenuItemViewModel child = null;
						child = new FavouriteFolderLevelMenuItemViewModel
						{
							Id = MenuNames.UnSet,
							Title = fav.Name,
							IsFavourite = true,
							Data = fav,
							Category = MenuCategoryNames.ArchiveFolder,
							Section = MenuSectionNames.Primary,
							IsVisible = true,
							IsEnabled = true,
							Parent = favouritesParent,
							Path = fav.FolderPath,
							Command = new DelegateCommand(() => { favouritesAction?.Invoke(child); }),
							SecondaryCommand = new DelegateCommand(() => { secondaryAction?.Invoke(child); }),
						};
						child.ToolTip = $"{Resources.Menu_ArchiveFolder} > {child.Path.Replace(">", " > ")}";
						Application.Current.Dispatcher.Invoke(DispatcherPriority.DataBind, (Action)(() => { FavouriteFoldersMenuItems.Add(child); }));
					}
				}

				// Add tree aspect selector
				if (SettingsService.SettingsData.CanToggleTreeAspect && MenuItems?.Any(m => m is AspectFolderLevelMenuItemViewModel) != true)
				{
					AspectFolderLevelMenuItemViewModel aspectSelector = null;
					aspectSelector = new AspectFolderLevelMenuItemViewModel
					{
						Id = MenuNames.UnSet,
						Title = Resources.ArchiveFolderTreeAspectDescription,
						Aspect = SettingsService.SettingsData.TreeAspect,
						Category = MenuCategoryNames.ArchiveFolder,
						Section = MenuSectionNames.Primary,
						IsVisible = true,
						IsEnabled = true,
						Command = new DelegateCommand(() => { aspectAction?.Invoke(aspectSelector); }),
					};
					// The collection is created off the dispatcher when missing; only the Add is
					// marshalled.
					if (hierarchyParent.MenuItems == null)
					{
						hierarchyParent.MenuItems = new ObservableCollection<IMenuItemViewModel>();
					}
					Application.Current.Dispatcher.Invoke(DispatcherPriority.DataBind, (Action)(() => { hierarchyParent.MenuItems.Add(aspectSelector); }));
				}

				// Root Node is a dummy Node
				if (folderTreeResult != null && folderTreeResult.TopLevelCount > 0 && folderTreeResult.Folders != null)
				{
					if (folderTreeResult.Folders.Any(f => f.FolderType == FolderType.ROOT))
					{
						var rootNode = folderTreeResult.Folders.FirstOrDefault(f => f.FolderType == FolderType.ROOT);
						if (rootNode?.SubFolders != null && rootNode.SubFolders.Count > 0)
						{
							// Add nodes based on hard coded order not the order to came from api
							var orderedList = ArchiveFoldersDataAdapter.ReorderKnownFolders(rootNode.SubFolders).ToList();

							// Capabilities are fetched once and passed down, so building each
							// node's context menu does not need another server call.
							var caps = ServiceAgent.Instance.GetCapabilities();

							foreach (var folder in orderedList)
							{
								TraverseHierarchy(caps, hierarchyParent, hierarchyAction, primaryAction, secondaryAction, folder, favourites, contextActions, cancellationToken);
							}
						}
					}
				}

				if (hierarchyParent.MenuItems == null)
				{
					hierarchyParent.MenuItems = new ObservableCollection<IMenuItemViewModel>();
				}

				// MenuItems becomes the same collection as hierarchyParent.MenuItems. SetProperty
				// raises a change notification for bindings.
				MenuItems = hierarchyParent.MenuItems;
			}
			catch (Exception)
			{
				throw;
			}
		}

		private void TraverseHierarchy(
			ExtensionCapabilities caps,
			IMenuItemViewModel parent,
			Action<IMenuItemViewModel> action,
			Action<IMenuItemViewModel> primaryAction,
			Action<IMenuItemViewModel> secondaryAction,
			ArchiveFoldersFolder folder,
			List<ArchiveFoldersFavourite> favourites,
			List<KeyValuePair<ContextMenuItemNames, Action<IMenuItemViewModel>>> contextActions,
			CancellationToken cancellationToken)
		{
			// Checked at every node, so a cancelled build throws OperationCanceledException
			// partway through and leaves the items added so far.
			cancellationToken.ThrowIfCancellationRequested();
			if (folder == null)
			{
				return;
			}

			HierarchyFolderLevelMenuItemViewModel child = null;
			child = new HierarchyFolderLevelMenuItemViewModel
			{
				Id = MenuNames.UnSet,
				Title = folder.Name,
				Data = folder,
				Category = MenuCategoryNames.ArchiveFolder,
				Section = MenuSectionNames.Primary,
				IsVisible = true,
				IsEnabled = true,
				Parent = parent,
				Path = parent != null && parent is FolderLevelMenuItemViewModel ? String.Join(">", ((FolderLevelMenuItemViewModel)parent).Path, folder.Name) : folder.Name,
				Command = new DelegateCommand(() => { action?.Invoke(child); }),
				PrimaryCommand = new DelegateCommand(() => { primaryAction?.Invoke(child); }),
				SecondaryCommand = new DelegateCommand(() => { secondaryAction?.Invoke(child); })
			};
			child.ToolTip = $"{Resources.Menu_ArchiveFolder} > {child.Path.Replace(">", " > ")}";
			// The favourite flag uses an exact, case-sensitive path comparison against the loaded
			// favourites.
			child.IsFavourite = favourites != null && favourites.Any(f => f.FolderPath.Equals(child.Path));

			if (contextActions != null)
			{
				child.ContextMenuItems = new ObservableCollection<ContextMenuItem>();
				contextActions.ForEach(a =>
				{
					child.ContextMenuItems.Add(new ContextMenuItem
					{
						Id = a.Key,
						Title = GetContextMenuTitle(a.Key, child.IsFavourite),
						Visibility = GetContextMenuCapability(caps, a.Key) ? Visibility.Visible : Visibility.Collapsed,
						Command = new DelegateCommand(() => { a.Value?.Invoke(child); }, () => { return GetContextMenuCapability(null, a.Key); }),
					});
				});

				// A context menu with no visible entries is replaced by null.
				if (!child.ContextMenuItems.Any(c => c.Visibility == Visibility.Visible))
				{
					child.ContextMenuItems = null;
				}
			}

			if (parent.MenuItems == null)
			{
				parent.MenuItems = new ObservableCollection<IMenuItemViewModel>();
			}
			// The item is attached to its parent before its subfolders are visited, so the tree is
			// filled top-down, one dispatcher call per node.
			Application.Current.Dispatcher.Invoke(DispatcherPriority.DataBind, (Action)(() => { parent.MenuItems.Add(child); }));


			if (folder.SubFolders == null)
			{
				return;
			}

			foreach (var subFolder in folder.SubFolders)
			{
				TraverseHierarchy(caps, child, action, primaryAction, secondaryAction, subFolder, favourites, contextActions, cancellationToken);
			}
		}

		/// <summary>
		/// Export has a fixed title, Favourite's title depends on the current state, and any other
		/// id gets null.
		/// </summary>
		private String GetContextMenuTitle(ContextMenuItemNames id, Boolean isFavourite)
		{
			switch (id)
			{
				case ContextMenuItemNames.ContextMenu_Export:
					return Resources.ContextMenu_ArchiveFolder_Export;
				case ContextMenuItemNames.ContextMenu_Favourite:
					return isFavourite ? Resources.ContextMenu_ArchiveFolder_RemoveFromFavourites : Resources.ContextMenu_ArchiveFolder_AddToFavourites;
			}

			return null;
		}

		/// <summary>
		/// Returns false until the service agent is initialised. Export depends on the
		/// "Archive.Search.Export" capability and fetches capabilities when none are passed.
		/// Favourite is always allowed and other ids never are.
		/// </summary>
		private Boolean GetContextMenuCapability(ExtensionCapabilities caps, ContextMenuItemNames id)
		{
			if (!ServiceAgent.IsInstanceInitialised)
			{
				return false;
			}

			switch (id)
			{
				case ContextMenuItemNames.ContextMenu_Export:
					if (caps == null)
					{
						caps = ServiceAgent.Instance.GetCapabilities();
					}
					return caps.IsEnabled("Archive.Search.Export");

				case ContextMenuItemNames.ContextMenu_Favourite:
					return true;
			}

			return false;
		}
		#endregion

		#endregion
	}
}
