using System.Collections.ObjectModel;
using System.Windows.Input;
using Evrania.Services.Outlook.UI.Controls;
using Microsoft.Practices.Prism.Mvvm;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    /// One entry of the side menu: what it shows, where it sits, its state, the command it runs and its children.
    /// Every property notifies, so the menu control follows the navigation service's changes.
    /// </summary>
    public abstract class MenuItemViewModelBase : BindableBase, IMenuItemViewModel
    {
        private MenuNames _id;
        private MenuItemPositionNames _position;
        private string _title;
        private string _image;
        private string _toolTip;
        private MenuCategoryNames _category;
        private MenuSectionNames _section;
        private IMenuItemViewModel _parent;
        private MenuItemStateNames _state;
        private NavigationEventSource _eventSource;
        private bool _isEnabled;
        private bool _isVisible;
        private bool _isSelected;
        private bool _isChildSelected;
        private ICommand _command;
        private object _commandParameter;
        private ObservableCollection<IMenuItemViewModel> _menuItems;
        private ObservableCollection<ContextMenuItem> _contextMenuItems;

        public MenuNames Id
        {
            get { return _id; }
            set { SetProperty(ref _id, value); }
        }

        public MenuItemPositionNames Position
        {
            get { return _position; }
            set { SetProperty(ref _position, value); }
        }

        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        public string Image
        {
            get { return _image; }
            set { SetProperty(ref _image, value); }
        }

        public string ToolTip
        {
            get { return _toolTip; }
            set { SetProperty(ref _toolTip, value); }
        }

        public MenuCategoryNames Category
        {
            get { return _category; }
            set { SetProperty(ref _category, value); }
        }

        public MenuSectionNames Section
        {
            get { return _section; }
            set { SetProperty(ref _section, value); }
        }

        public IMenuItemViewModel Parent
        {
            get { return _parent; }
            set { SetProperty(ref _parent, value); }
        }

        public MenuItemStateNames State
        {
            get { return _state; }
            set { SetProperty(ref _state, value); }
        }

        public NavigationEventSource EventSource
        {
            get { return _eventSource; }
            set { SetProperty(ref _eventSource, value); }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { SetProperty(ref _isEnabled, value); }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set { SetProperty(ref _isVisible, value); }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }

        public bool IsChildSelected
        {
            get { return _isChildSelected; }
            set { SetProperty(ref _isChildSelected, value); }
        }

        public ICommand Command
        {
            get { return _command; }
            set { SetProperty(ref _command, value); }
        }

        public object CommandParameter
        {
            get { return _commandParameter; }
            set { SetProperty(ref _commandParameter, value); }
        }

        public ObservableCollection<IMenuItemViewModel> MenuItems
        {
            get { return _menuItems; }
            set { SetProperty(ref _menuItems, value); }
        }

        public ObservableCollection<ContextMenuItem> ContextMenuItems
        {
            get { return _contextMenuItems; }
            set { SetProperty(ref _contextMenuItems, value); }
        }
    }

    /// <summary>
    /// A top entry of a section (Messages, On hold, Settings...).
    /// </summary>
    public class FirstLevelMenuItemViewModel : MenuItemViewModelBase
    {
    }

    /// <summary>
    /// The line between groups of top entries.
    /// </summary>
    public class FirstLevelSeparatorItemViewModel : MenuItemViewModelBase
    {
    }

    /// <summary>
    /// An entry under a top entry (Archive folders, Smart tags...).
    /// </summary>
    public class SecondLevelMenuItemViewModel : MenuItemViewModelBase
    {
    }

    /// <summary>
    /// A leaf entry; Data holds what it opens (a saved query, a smart tag...), Summary a count shown beside it.
    /// </summary>
    public class ThirdLevelMenuItemViewModel : MenuItemViewModelBase
    {
        private object _data;
        private string _summary;

        /// <summary>
        /// A short text shown beside the title (the number of items on hold).
        /// </summary>
        public string Summary
        {
            get { return _summary; }
            set { SetProperty(ref _summary, value); }
        }

        public object Data
        {
            get { return _data; }
            set { SetProperty(ref _data, value); }
        }
    }

    /// <summary>
    /// The filter box over a menu branch: the typed filter and the commands that run and clear it.
    /// </summary>
    public class FilterLevelMenuItemViewModel : MenuItemViewModelBase
    {
        private string _filter;
        private ICommand _executeFilterCommand;
        private ICommand _clearFilterCommand;

        public string Filter
        {
            get { return _filter; }
            set { SetProperty(ref _filter, value); }
        }

        public ICommand ExecuteFilterCommand
        {
            get { return _executeFilterCommand; }
            set { SetProperty(ref _executeFilterCommand, value); }
        }

        public ICommand ClearFilterCommand
        {
            get { return _clearFilterCommand; }
            set { SetProperty(ref _clearFilterCommand, value); }
        }
    }

    /// <summary>
    /// An archive folder entry: its path in the folder tree ("Inbox>Projects"), the folder it stands for, whether it
    /// is a favourite, and the commands of its two buttons.
    /// </summary>
    public abstract class FolderLevelMenuItemViewModel : ThirdLevelMenuItemViewModel
    {
        private string _path;
        private bool _isFavourite;
        private ICommand _primaryCommand;
        private ICommand _secondaryCommand;

        public string Path
        {
            get { return _path; }
            set { SetProperty(ref _path, value); }
        }

        public bool IsFavourite
        {
            get { return _isFavourite; }
            set { SetProperty(ref _isFavourite, value); }
        }

        public ICommand PrimaryCommand
        {
            get { return _primaryCommand; }
            set { SetProperty(ref _primaryCommand, value); }
        }

        public ICommand SecondaryCommand
        {
            get { return _secondaryCommand; }
            set { SetProperty(ref _secondaryCommand, value); }
        }
    }

    /// <summary>
    /// A folder of the archive folder tree.
    /// </summary>
    public class HierarchyFolderLevelMenuItemViewModel : FolderLevelMenuItemViewModel
    {
    }

    /// <summary>
    /// A folder in the favourites list.
    /// </summary>
    public class FavouriteFolderLevelMenuItemViewModel : FolderLevelMenuItemViewModel
    {
    }

    /// <summary>
    /// A folder that matched the folder filter.
    /// </summary>
    public class FilterFolderLevelMenuItemViewModel : FolderLevelMenuItemViewModel
    {
    }

    /// <summary>
    /// The switch between the tree and the list of archive folders.
    /// </summary>
    public class AspectFolderLevelMenuItemViewModel : MenuItemViewModelBase
    {
        private ArchiveFolderAspectNames _aspect;

        public ArchiveFolderAspectNames Aspect
        {
            get { return _aspect; }
            set { SetProperty(ref _aspect, value); }
        }
    }
}
