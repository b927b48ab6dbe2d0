/*
 * Declares the search data view model for a data category. It holds two search composers, one for
 * the shell and one for Outlook, a filter composer, a sort direction and state, and a command to
 * toggle the sort direction. The using alias lets ArchiveQuery.SortDirection name that type
 * without its full path.
 */
using System.Windows.Input;
using Evrania.Services.Windows.Interfaces.Data;
using ArchiveQuery = Evrania.Services.Windows.Interfaces.Data.ArchiveQuery;
using Evrania.Services.Outlook.UI.Infrastructure.Services;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    public interface ISearchDataViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        #region Public Properties
        
        DataContainerCategoryNames Category { get; set; }

        ISearchComposerDataViewModel ShellComposer { get;set; }

        ISearchComposerDataViewModel OutlookComposer { get; set; }

        IFilterComposerDataViewModel FilterComposer { get; set; }

        ArchiveQuery.SortDirection SortDirection { get; set; }

        SearchDataStateNames State { get; set; }      

        // Commands
        ICommand ToggleSortDirectionCommand { get; set; }  

        #endregion
    }
}
