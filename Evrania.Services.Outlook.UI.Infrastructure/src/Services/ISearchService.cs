/*
 * Declares the search state the UI binds to (a context, the search data and the smart tag menu
 * items), together with query helpers and smart tag menu loading. The context can be replaced
 * either through its setter or through SetContext.
 */
using Evrania.Services.Outlook.Extension.ArchiveSearch.Muse;
using Evrania.Services.Outlook.UI.Controls;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;

namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    public interface ISearchService : IDisposable, INotifyPropertyChanged, IRequireInitialisation
    {
        IContext Context { get; set; }

        ISearchDataViewModel SearchData { get; set; }

        ObservableCollection<IMenuItemViewModel> SmartTagMenuItems { get; set; }

        void SetContext(IContext context);

        /// <summary>
        /// GetTokenListAsync accepts a cancellation token but QueryHasItemsAsync does not, so an
        /// item check cannot be cancelled through this interface.
        /// </summary>
        Task<IEnumerable<String>> GetTokenListAsync(IQuery query, CancellationToken cancellationToken);
        Task<bool> QueryHasItemsAsync(IQuery query);
        /// <summary>
        /// Each pair in contextActions links a context menu item name to its own callback,
        /// alongside the single action argument.
        /// </summary>
        Task LoadSmartTagMenuItemsAsync(IMenuItemViewModel parent, Action<IMenuItemViewModel> action, List<KeyValuePair<ContextMenuItemNames, Action<IMenuItemViewModel>>> contextActions, CancellationToken cancellationToken);
        IMenuItemViewModel GetSmartTagMenu(String smartFolder);

        void ActivateSearchComposer();
    }
}
