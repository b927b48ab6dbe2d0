/*
 * Contract for the shared state behind a list-and-details view: its context, the list items and
 * selection, the item shown in details, the reading pane position, and separate load states for
 * list and details. Views bind to it through property change notifications. NotifyRefresh raises
 * Refreshed, optionally with a function that supplies the item to show afterwards.
 */
using Evrania.Logging;
using Evrania.Services.Outlook.Extension.Server;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Windows.Client;
using Evrania.Services.Windows.Interfaces.Data;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    public interface IDataContainerService : IDisposable, INotifyPropertyChanged
    {
		event EventHandler<RefreshEventArgs> Refreshed;
        IContext Context { get; set; }
		ISearchDataViewModel SearchData { get; }
        PanePositionNames ReadingPanePosition { get; set; }
        ObservableCollection<IDataItemViewModel> ListItems { get; set; }
        ObservableCollection<IDataItemViewModel> SelectedListItems { get; set; }
        IDataItemViewModel SelectedItem { get; set; }
        Func<IDataItemViewModel> RefreshItemAction { get; set; }
        IDataItemViewModel Details { get; set; }
        DataContainerStateNames ListItemsState { get; set; }
        DataContainerStateNames DetailsState { get; set; }

        Task SetContextAsync(IContext context);

        void PopOut(DataContainerCategoryNames category, List<IDataItemViewModel> list);

		void NotifyRefresh(Func<IDataItemViewModel> refreshItemAction = null);

        /// <summary>
        /// Both flags default to false, so a plain call passes only the source.
        /// </summary>
        IEnumerable<ManagedSource> GetManagedSenders(string source, bool includeTrusted = false, bool trusted = false);
    }
}
