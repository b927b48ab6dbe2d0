using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Input;
using Evrania.Services.Outlook.Extension.Common;
using System.Collections.Generic;
using System.Linq;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    /// Menu tree node that keeps parent links and the selection state in step with its child list.
    /// </summary>
    public class ArchiveFolderModelBase : ObservableBase, IArchiveFolderModel
    {
        #region Constructors

        /// <summary>
        /// Private so every instance gets its category and icon through the public constructors.
        /// The SubMenuList setter here creates the collection and hooks its change handler, and
        /// State starts collapsed.
        /// </summary>
        private ArchiveFolderModelBase()
        {
            SubMenuList = new ObservableCollection<IArchiveFolderModel>();
            
            State = MenuItemStateNames.Collapsed;
        }

        /// <param name="category">The category constant for this menu item.</param>
        /// <param name="icon">The string representing the icon for the menu item.</param>
        public ArchiveFolderModelBase(MenuCategoryNames category, string icon)
            : this()
        {
            Category = category;
            Icon = icon;
        }

        /// <param name="category">The category constant for this menu item.</param>
        /// <param name="icon">The string representing the icon for the menu item.</param>
        /// <param name="name">The display name for the menu item.</param>
        public ArchiveFolderModelBase(MenuCategoryNames category, string icon, string name)
            : this(category, icon)
        {
            Name = name;
        }

        /// <param name="category">The category constant for this menu item.</param>
        /// <param name="icon">The string representing the icon for the menu item.</param>
        /// <param name="name">The display name for the menu item.</param>
        /// <param name="subMenus">Any child submenus of this item.</param>
        public ArchiveFolderModelBase(MenuCategoryNames category, string icon, string name,
            IEnumerable<IArchiveFolderModel> subMenus)
            : this(category, icon, name)
        {
            // Goes through the hooked collection, so each added item gets this node as its Parent.
            // A null subMenus is handed to AddRange unchecked.
            SubMenuList.AddRange(subMenus);
        }

        #endregion

        #region Properties

        private MenuCategoryNames _id;

        /// <summary>
        /// Indicates the specific menu item being represented.
        /// </summary>
        public MenuCategoryNames Category
        {
            get { return _id; }
            set { SetProperty(ref _id, value); }
        }

        private string _icon;

        /// <summary>
        /// Gets or sets the fully qualified path to a WPF image asset for use with the archive menu item.
        /// </summary>
        public string Icon
        {
            get { return _icon; }
            set { SetProperty(ref _icon, value); }
        }

        private string _name;

        /// <summary>
        /// Gets or sets the name displayed in the UI for the archive menu item.
        /// </summary>
        public virtual string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }
        private object _commandParameter;

        /// <summary>
        /// Gets or sets an object, typically a value type that is used to pass into the handler of <see cref="IArchiveFolderModel.Command" />.
        /// </summary>
        public object CommandParameter
        {
            get { return _commandParameter; }
            set { SetProperty(ref _commandParameter, value); }
        }
        private bool _isEnabled;

        /// <summary>
        /// Gets or sets a value indicating whether the archive menu item is enabled.
        /// </summary>
        public virtual bool IsEnabled
        {
            get { return _isEnabled; }
            set { SetProperty(ref _isEnabled, value); }
        }
        private ICommand _command;

        /// <summary>
        /// Gets or sets the command instance attached to the menu item for menu processing.
        /// </summary>
        public ICommand Command
        {
            get { return _command; }
            set { SetProperty(ref _command, value); }
        }
        private ObservableCollection<IArchiveFolderModel> _subMenuList;

        /// <summary>
        /// Gets or sets a collection of child submenus for this archive menu item.
        /// </summary>
        public ObservableCollection<IArchiveFolderModel> SubMenuList
        {
            get { return _subMenuList; }
            set
            {
                // The setter copies into the existing collection instead of swapping it out, so
                // the change handler stays attached and bindings keep the same instance.
                if (_subMenuList != null)
                {
                    // When replacing children that hold the selection, this node takes it first,
                    // so the selection stays on the nearest surviving ancestor.
                    if (IsSelected == false && _subMenuList?.Any(m => m.IsSelected || m.IsChildSelected) == true)
                    {
                        IsSelected = true;
                    }
                    // Clear raises Reset with no old items, so the handler can't pick the
                    // selection up from this; the check above covers it. The old children are
                    // detached and the derived flags announced here instead.
                    var oldItems = _subMenuList.ToList();
                    _subMenuList.Clear();
                    RemoveMenu(oldItems);
                    OnPropertyChanged(nameof(HasChildren));
                    OnPropertyChanged(nameof(SubMenuList));
                    OnPropertyChanged(nameof(IsNode));
                    OnPropertyChanged(nameof(IsLeaf));
                }
                else
                {
                    // Runs only on the first assignment, from the private constructor, so the
                    // handler is attached exactly once.
                    _subMenuList = new ObservableCollection<IArchiveFolderModel>();
                    _subMenuList.CollectionChanged += OnSubMenuListOnCollectionChanged;
                }
                _subMenuList.AddRange(value);
            }
        }

        private IArchiveFolderModel _parent;

        /// <summary>
        /// Gets or sets the parent archive menu item for this model.
        /// </summary>
        public IArchiveFolderModel Parent
        {
            get { return _parent; }
            // Changing the parent also announces HasChildren and SubMenuList. IsRoot, IsNode and
            // IsLeaf are announced only from the parent's collection handler.
            set { SetProperty(nameof(Parent), ref _parent, value, nameof(HasChildren), nameof(SubMenuList)); }
        }

        /// <summary>
        /// Gets a value indicating whether this archive menu item has any child submenu items.
        /// </summary>
        public bool HasChildren => _subMenuList?.Count > 0;

        /// <summary>
        /// Handles internal movement of objects between the submenus
        /// </summary>
        private void OnSubMenuListOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            var oldList = args?.OldItems?.Cast<IArchiveFolderModel>().ToList();
            var newList = args?.NewItems?.Cast<IArchiveFolderModel>().ToList();

            // Reset from Clear carries no item lists and returns here, skipping the property
            // notifications below.
            if (oldList == null && newList == null)
            {
                return;
            }

            // For every action, removed items lose their Parent and added items get this node, so
            // parent links always match membership.
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    AddSubMenu(newList);
                    break;

                case NotifyCollectionChangedAction.Remove:
                    var removedSelected = oldList?.FirstOrDefault(m => m.IsSelected || m.IsChildSelected);
                    // a selected child has been removed, so its parent becomes the selected node
                    if (removedSelected != null)
                    {
                        // Parent is read before RemoveMenu clears it; swapping these two steps
                        // would give a null Parent here.
                        removedSelected.Parent.IsSelected = true;
                    }
                    RemoveMenu(oldList);
                    break;

                case NotifyCollectionChangedAction.Replace:
                    // The selection moves only on a one-for-one replace. It is re-marked on the
                    // outgoing item, which is then detached.
                    if (oldList?.Count == 1 && newList?.Count == 1)
                    {
                        var replacedSelected = oldList?.FirstOrDefault(m => m.IsSelected || m.IsChildSelected);
                        //mark it as the selected node
                        if (replacedSelected != null)
                        {
                            replacedSelected.IsSelected = true;
                        }
                    }

                    RemoveMenu(oldList);
                    AddSubMenu(newList);
                    break;

                case NotifyCollectionChangedAction.Move:
                    // A move reports the same item as both old and new, so the parent is cleared
                    // and set back to this node.
                    RemoveMenu(oldList);
                    AddSubMenu(newList);
                    break;

                case NotifyCollectionChangedAction.Reset:
                    var resetSelected = oldList?.FirstOrDefault(m => m.IsSelected || m.IsChildSelected);
                    // a selected child has been removed, so its parent becomes the selected node
                    if (resetSelected != null)
                    {
                        resetSelected.Parent.IsSelected = true;
                    }
                    RemoveMenu(oldList);
                    // newList is detached too, but Reset normally carries no new items, so this
                    // usually does nothing.
                    RemoveMenu(newList);
                    break;

                default:
                    break;
            }
            // The shape of the tree may have changed, so every derived flag is announced again for
            // the bindings.
            OnPropertyChanged(nameof(HasChildren));
            OnPropertyChanged(nameof(SubMenuList));
            OnPropertyChanged(nameof(IsRoot));
            OnPropertyChanged(nameof(IsNode));
            OnPropertyChanged(nameof(IsLeaf));
        }

        private void AddSubMenu(List<IArchiveFolderModel> subMenuList)
        {
            subMenuList?.ForEach(AddSubMenu);
        }

        private void AddSubMenu(IArchiveFolderModel subMenu)
        {
            if (subMenu == null)
            {
                return;
            }

            // A child is linked here even if it is still listed under another parent.
            subMenu.Parent = this;
        }

        private void RemoveMenu(List<IArchiveFolderModel> subMenuList)
        {
            subMenuList?.ForEach(RemoveMenu);
        }

        private void RemoveMenu(IArchiveFolderModel subMenu)
        {
            if (subMenu == null)
            {
                return;
            }

            subMenu.Parent = null;
        }
        #endregion
        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // Selecting or deselecting also announces IsChildSelected on this node.
                SetProperty(nameof(IsSelected), ref _isSelected, value, nameof(IsChildSelected));
                // Deselecting cascades up through every ancestor; selecting never changes the
                // parent.
                if (value == false)
                {
                    if (Parent != null)
                    {
                        Parent.IsSelected = false;
                    }
                    OnPropertyChanged(nameof(IsChildSelected));
                }
            }
        }

        public bool IsChildSelected
        {
            // Computed from the live children and recursive, so the result reflects selection
            // anywhere below this node.
            get { return SubMenuList?.Any(m => m.IsSelected || (m.HasChildren && m.IsChildSelected)) == true; }
        }

        private MenuItemStateNames _state;

        /// <summary>
        /// Gets or sets the current state for the menu item.
        /// </summary>
        public MenuItemStateNames State
        {
            get { return _state; }
            // A state change also announces IsChildSelected, so views can refresh selection
            // styling when the node expands or collapses.
            set { SetProperty(nameof(State), ref _state, value, nameof(IsChildSelected)); }
        }

        public bool IsRoot => Parent == null;
        public bool IsLeaf => !HasChildren;
        /// <summary>
        /// For example, a child with its own children is a node; a top item with children is a
        /// root, not a node.
        /// </summary>
        public bool IsNode => !IsRoot && !IsLeaf;

        private bool _useGrouping;

        /// <summary>
        /// Gets or sets a value indicating whether the menu item should group the menu items with the specified <see cref="GroupName" /> as a common subtitle.
        /// </summary>
        public bool UseGrouping
        {
            get { return _useGrouping; }
            set { SetProperty(ref _useGrouping, value); }
        }

        private string _groupName;

        /// <summary>
        /// Gets or sets the common name for the menu items in this item's group.
        /// </summary>
        public string GroupName
        {
            get { return _groupName; }
            set { SetProperty(ref _groupName, value); }
        }

        private long _counter;

        /// <summary>
        /// Gets or sets the value to be tracked by the menu item as a count of interest, such as the number of unread messages in the current category.
        /// </summary>
        public long Counter
        {
            get { return _counter; }
            set { SetProperty(ref _counter, value); }
        }

        private bool _useCounter;

        /// <summary>
        /// Gets or sets a value indicating whether the value in <see cref="Counter" /> should be displayed by the menu item in the UI.
        /// </summary>
        public bool UseCounter
        {
            get { return _useCounter; }
            set { SetProperty(ref _useCounter, value); }
        }
    }
}
