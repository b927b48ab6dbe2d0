using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Events;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Outlook.UI.Infrastructure.Services;

//
//  Global Aliases
using DataName = Evrania.Services.Windows.Interfaces.Data;

//
// MEF
using System.ComponentModel;
using System.ComponentModel.Composition;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows.Data;
using System.Windows.Input;
using Microsoft.Practices.Prism;

namespace Evrania.Services.Outlook.UI.Modules.Policy.Views
{
    /// <summary>
    /// Popup view popups are always created as an instance and never shared.  
    /// </summary>
    [Export(typeof(PoliciesViewViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class PoliciesViewViewModel : NavigationAwareViewModelBase, IPoliciesViewViewModel
    {

        protected CancellationTokenSource _cancellationTokenSource;
        private bool _isBusy;

        protected ObservableCollection<PolicyModel> _policies;
        private PolicyModel _selectedPolicy;
        private bool _isRefreshing;

        private ICommand _okCommand;
        private ICommand _cancelCommand;
        private PoliciesTypeNames _policiesType;

        private ICollectionView _policiesView;

        // MEF Constructors
        ///<summary>
        /// Needed by MEF for dependency injection only.
        /// </summary>
        public PoliciesViewViewModel() : base() { /* NO CODE IN HERE. THIS IS FOR DEPENDENCY INJECTION ONLY */}

        /// <summary>
        /// ViewModel constructor for the policies views.  Injects all the necessary bootstrap classes.  
        /// </summary>
        /// <param name="regionManager">This is the IRegionManager that controls the regions and views loaded into a region.  It will be provided via DI</param>
        /// <param name="eventAggregator">This is the event aggregator to register events.  It will be provided via DI.</param>
        /// <param name="service">This is the ServiceAgent to make the call to server.  It will be provided via DI.</param>
        /// <param name="profileService">This is the service to fetch information from profile file.  It will be provided via DI.</param>
        [ImportingConstructor]
        public PoliciesViewViewModel(
            IRegionManager regionManager, IEventAggregator eventAggregator,
            IServiceAgent service,
            IProfileService profileService)
            : base(regionManager, eventAggregator, service, profileService)
        {
        }

        // Properties
        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set
            {
                SetProperty(ref _isRefreshing, value);
            }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                SetProperty(ref _isBusy, value);
            }
        }

        public ICollectionView PoliciesView => _policiesView;

        public ObservableCollection<PolicyModel> Policies
        {
            get { return _policies; }
            set
            {
                // If vlaue changed, update collection view
                if (SetProperty(nameof(Policies), ref _policies, value, new[] { nameof(PolicyCount) }))
                {
                    if (_policies != null)
                    {
                        // GetDefaultView returns the view WPF shares for this collection, so bound
                        // controls see this sorting and current item.
                        _policiesView = CollectionViewSource.GetDefaultView(_policies);

                        // DeferRefresh makes the clear and the add cause one re-sort at the end of
                        // the block.
                        using (_policiesView.DeferRefresh())
                        {
                            _policiesView.SortDescriptions.Clear();
                            // The property name is a string, so renaming Description on
                            // PolicyModel stops the sort without a compile error.
                            _policiesView.SortDescriptions.Add(new SortDescription("Description",
                                ListSortDirection.Ascending));
                        }
                        _policiesView.MoveCurrentToFirst();
                    }
                }

                // This runs even when the collection did not change, so reassigning it can still
                // fill in a missing selection.
                if (_policies != null)
                {
                    // If viewmodel has no selected policy, apply the selected policy to the viewmodel
                    if (SelectedPolicy == null)
                    {
                        // An existing selection is kept across list changes; an empty list leaves
                        // it null and OK disabled.
                        SelectedPolicy = (PolicyModel)_policiesView.CurrentItem;
                    }
                }
                else
                {
                    //
                    //  Clear the selected policy
                    SelectedPolicy = null;
                }
            }
        }

        public PolicyModel SelectedPolicy
        {
            get { return _selectedPolicy; }
            set
            {
                // If value changed, update whole form
                if (SetProperty(ref _selectedPolicy, value))
                {
                    //
                    //  Notify Commands
                    ((DelegateCommand)OkCommand).RaiseCanExecuteChanged();
                }
            }
        }

        public long PolicyCount => Policies?.Count ?? 0;

        #region IPoliciesViewViewModel Members

        public PoliciesTypeNames PoliciesType
        {
            get { return _policiesType; }
            set
            {
                SetProperty(ref _policiesType, value);
            }
        }

        #endregion IPoliciesViewViewModel Members

        // Commands
        public ICommand OkCommand
        {
            get
            {
                // The command is cached so the SelectedPolicy setter raises CanExecuteChanged on
                // the same instance the view binds to.
                return _okCommand ?? (_okCommand = new DelegateCommand(() =>
                {
                    //
                    //  Signal the app that the policy has been selected.
                    EventAggregator.GetEvent<PopupViewResultEvent<DataName.Policy>>()
                        .Publish(new PopupViewResultPayload<DataName.Policy>(
                            //
                            //  Here we need to include both view names
                            PoliciesType == PoliciesTypeNames.DocumentPolicies ? ViewNames.DocumentPoliciesView :
                                                                                 ViewNames.StationaryPoliciesView,
                            SelectedPolicy.Policy));
                },
                () =>
                {
                    return SelectedPolicy != null;
                }));
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                // A cancel publishes a null policy under the same view name as OK, so subscribers
                // read null as a cancel.
                return _cancelCommand ?? (_cancelCommand = new DelegateCommand(() =>
                {
                    //
                    //  Signal the app that is the user has cancelled.
                    EventAggregator.GetEvent<PopupViewResultEvent<DataName.Policy>>()
                        .Publish(new PopupViewResultPayload<DataName.Policy>(

                             //
                             //  Here we need to include both view names
                             PoliciesType == PoliciesTypeNames.DocumentPolicies ? ViewNames.DocumentPoliciesView :
                                                                                 ViewNames.StationaryPoliciesView,
                            null));
                },
                () =>
                {
                    return true;
                }));
            }
        }

        /// <summary>
        /// "DocumentPolicies" wins over "StationaryPolicies" when both are passed; with neither,
        /// the list and PoliciesType stay as they were.
        /// </summary>
        protected override void OnNavigatedTo(NavigationContext navigationContext)
        {
            if (navigationContext != null)
            {
                //
                //  Extract policies
                var policies =
                    navigationContext
                    .Parameters["DocumentPolicies"] as
                    IEnumerable<DataName.Policy>;

                if (policies != null)
                {
                    Policies = new ObservableCollection<PolicyModel>(
                        policies.Select<DataName.Policy, PolicyModel>(p =>
                            new PolicyModel(p)));

                    // PoliciesType is set after Policies, so anything reacting to the list change
                    // still sees the earlier type.
                    PoliciesType = PoliciesTypeNames.DocumentPolicies;
                }
                else
                {
                    policies =
                        navigationContext
                        .Parameters["StationaryPolicies"] as
                        IEnumerable<DataName.Policy>;

                    if (policies != null)
                    {
                        Policies = new ObservableCollection<PolicyModel>(
                            policies.Select<DataName.Policy, PolicyModel>(p =>
                                new PolicyModel(p)));

                        PoliciesType = PoliciesTypeNames.StationaryPolicies;
                    }
                }
            }

            // The base call runs whether or not policies were found.
            base.OnNavigatedTo(navigationContext);
        }
    }
}
