/*
 * Declares a navigation menu item that forms a tree: each item has a parent, a collection of child
 * items, and its own context menu entries. It carries an id, title, image, category, section,
 * position and state. It also has visibility, enabled and selection flags, including whether a
 * child is selected, a navigation event source, and a command with its parameter. The same file
 * holds the enums for category, position, state and section.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Evrania.Services.Outlook.UI.Controls;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    public interface IMenuItemViewModel
    {
        MenuNames Id { get; set; }

        MenuItemPositionNames Position { get; set; }

        string Title { get; set; }

        string Image { get; set; }

        MenuCategoryNames Category { get; set; }

        MenuSectionNames Section { get; set; }

        IMenuItemViewModel Parent { get; set; }

        MenuItemStateNames State { get; set; }

        NavigationEventSource EventSource { get; set; }

        bool IsEnabled { get; set; }

        bool IsVisible { get; set; }

        bool IsSelected { get; set; }

        bool IsChildSelected { get; set; }

        ICommand Command { get; set; }

        object CommandParameter { get; set; }

        ObservableCollection<IMenuItemViewModel> MenuItems { get; set; }

        ObservableCollection<ContextMenuItem> ContextMenuItems { get; set; }
    }

    /// <summary>
    /// OnlineInbox is 0 and the default; the values run up to 10 for Messages.
    /// </summary>
    public enum MenuCategoryNames
    {
        OnlineInbox,

        OnlineSentItem,

        ArchiveFolder,

        SmartTags,

        Searches,

        OnHold,

        ManagedSenders,

        BouncedRejected,

        Lfs,

        Settings,

        Messages
    }

    /// <summary>
    /// First is 0 and the default; Single is 3 and comes after Last.
    /// </summary>
    public enum MenuItemPositionNames
    {
        First,

        Other,

        Last,

        Single
    }

    /// <summary>
    /// Collapsed is 0, so an unset state reads as Collapsed.
    /// </summary>
    public enum MenuItemStateNames
    {
        Collapsed,

        Expanded,

        Compacted
    }

    public enum MenuSectionNames
    {
        Primary,

        Secondary
    }
}
