/*
 * Declares the navigation state the UI binds to: two menu item collections, the active section,
 * the container state and a hierarchy-loaded flag. All of these are settable, and changes are
 * reported through INotifyPropertyChanged. NavigateAsync and ExecuteActiveMenuAsync can be
 * awaited, while ActivateMenu and the state-change calls are synchronous.
 */
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    public interface INavigationService : IDisposable, INotifyPropertyChanged, IRequireInitialisation
    {
        ObservableCollection<IMenuItemViewModel> PrimarySectionMenuItems { get; set; }

        ObservableCollection<IMenuItemViewModel> SecondarySectionMenuItems { get; set; }

        MenuSectionNames ActiveSection { get; set; }

        /// <summary>
        /// NavigationContainerStateNames.Collapsed has the same value as Compacted, so assigning
        /// either one gives an equal state.
        /// </summary>
        NavigationContainerStateNames ContainerState { get; set; }

        Boolean IsHierarchyLoaded { get; set; }

        void ChangeActiveSection();
        
        void ChangeContainerState();

        void EnsureThatContainerIsExpanded();

        /// <summary>
        /// Leaving out the source makes it NavigationEventSource.Ui, and any extra values are
        /// carried in the params array.
        /// </summary>
        Task NavigateAsync(MenuNames navigationTarget, NavigationEventSource navigationEventSource = NavigationEventSource.Ui, params Object[] navigationParameters);

        void ActivateMenu(MenuNames activationTarget, params Object[] activationParameters);

        Task ExecuteActiveMenuAsync(MenuSectionNames section, NavigationEventSource navigationEventSource);
    }
}
