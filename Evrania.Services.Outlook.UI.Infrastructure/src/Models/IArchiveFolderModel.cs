/*
 * Contract for a node in an archive folder menu tree: Parent and SubMenuList link the nodes, and
 * each node carries a command, a counter, grouping, and selection and state flags.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    #region Interfaces

    #region public interface IArchiveFolderModel

    public interface IArchiveFolderModel
    {
        #region Properties

        MenuCategoryNames Category { get; set; }
        string Icon { get; set; }
        string Name { get; set; }
        ICommand Command { get; set; }
        object CommandParameter { get; set; }
        ObservableCollection<IArchiveFolderModel> SubMenuList { get; set; }
        IArchiveFolderModel Parent { get; set; }
        /// <summary>
        /// The tree-shape flags are read-only, so callers change the tree through Parent and
        /// SubMenuList, not by setting these.
        /// </summary>
        bool HasChildren { get; }
        bool IsEnabled { get; set; }
        bool IsSelected { get; set; }
        bool IsChildSelected { get; }
        MenuItemStateNames State { get; set; }
        bool IsRoot { get; }
        bool IsNode { get; }
        bool IsLeaf { get; }
        bool UseGrouping { get; set; }
        string GroupName { get; set; }
        long Counter { get; set; }
        bool UseCounter { get; set; }

        #endregion
    }

    #endregion

    #endregion
}
