/*
 * Backs a popup that lets the user pick one secure message policy from a list handed over through
 * navigation. OnNavigatedTo wraps each received policy in a SecureMessagePolicyModel and assigns
 * Policies, whose setter builds a default collection view sorted by Description and preselects its
 * first item. Changing SelectedPolicy raises change notifications for the derived display
 * properties, such as the expiry text, the reply and print flags and the sender option texts, and
 * re-evaluates OkCommand. OK publishes a PopupViewResultEvent carrying the view name and the
 * selected policy; Cancel publishes the same event with null.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using Evrania.Logging;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Behaviors;
using Evrania.Services.Outlook.UI.Infrastructure.Converters;
using Evrania.Services.Outlook.UI.Infrastructure.Events;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Windows.Data;
using System.Windows.Input;

using DataName = Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.UI.Modules.Policy.Views
{
    /// <summary>
    /// Popup view popups are always created as an instance and never shared.  
    /// </summary>
    [Export(typeof(SelectSecureMessagePolicyViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SelectSecureMessagePolicyViewModel : NavigationAwareViewModelBase, ISelectSecureMessagePolicyViewModel
    {
        protected CancellationTokenSource _cancellationTokenSource;
        private bool _isBusy;

        protected ObservableCollection<SecureMessagePolicyModel> _policies;
        private SecureMessagePolicyModel _selectedPolicy;
        private bool _isRefreshing;

        /// <summary>
        /// Both commands are created on first read and cached, so bindings and the
        /// RaiseCanExecuteChanged call act on the same instance.
        /// </summary>
        private ICommand _okCommand;
        private ICommand _cancelCommand;

        /// <summary>
        /// Default view over the current collection; it is null until a non-null collection is
        /// assigned and is not cleared when Policies later becomes null.
        /// </summary>
        private ICollectionView _policiesView;

        // MEF Constructors
        ///<summary>
        /// Needed by MEF for dependency injection only.
        /// </summary>
        public SelectSecureMessagePolicyViewModel() : base() { /* NO CODE IN HERE. THIS IS FOR DEPENDENCY INJECTION ONLY */}

        /// <summary>
        /// ViewModel constructor for the secure message policy selection view.  Injects all the necessary bootstrap classes.  
        /// </summary>
        /// <param name="regionManager">This is the IRegionManager that controls the regions and views loaded into a region.  It will be provided via DI</param>
        /// <param name="eventAggregator">This is the event aggregator to register events.  It will be provided via DI.</param>
        /// <param name="service">This is the ServiceAgent to make the call to server.  It will be provided via DI.</param>
        /// <param name="profileService">This is the service to fetch information from profile file.  It will be provided via DI.</param>
        [ImportingConstructor]
        public SelectSecureMessagePolicyViewModel(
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
            set { SetProperty(ref _isRefreshing, value); }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set { SetProperty(ref _isBusy, value); }
        }

        public ICollectionView PoliciesView => _policiesView;

        public ObservableCollection<SecureMessagePolicyModel> Policies
        {
            get { return _policies; }
            set
            {
                // If vlaue changed, update collection view
                if (SetProperty(nameof(Policies), ref _policies, value, new[] { nameof(PolicyCount) }))
                {
                    if (_policies != null)
                    {
                        // GetDefaultView returns the one default view WPF keeps per collection, so
                        // the sort below also applies to any control bound straight to Policies.
                        _policiesView = CollectionViewSource.GetDefaultView(_policies);

                        // DeferRefresh holds the re-sort until the block is disposed, so clearing
                        // and adding sort descriptions sorts the items only once.
                        using (_policiesView.DeferRefresh())
                        {
                            _policiesView.SortDescriptions.Clear();
                            // The property name is resolved on each item when sorting; for
                            // example, descriptions "Standard" and "Archive" end up in the order
                            // "Archive", "Standard".
                            _policiesView.SortDescriptions.Add(new SortDescription("Description",
                                ListSortDirection.Ascending));
                        }
                        // Makes the first sorted item current; on an empty collection there is no
                        // current item and CurrentItem is null.
                        _policiesView.MoveCurrentToFirst();
                    }
                }

                // This block runs even when the same collection is assigned again, so a missing
                // selection is still filled in.
                if (_policies != null)
                {
                    // If viewmodel has no selected policy, apply the selected policy to the viewmodel
                    if (SelectedPolicy == null)
                    {
                        // An existing selection is kept as is, even if it is not in the new
                        // collection; only a null selection takes the first sorted item, or stays
                        // null when the list is empty, which leaves OK disabled.
                        SelectedPolicy = (SecureMessagePolicyModel)_policiesView.CurrentItem;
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

        public SecureMessagePolicyModel SelectedPolicy
        {
            get { return _selectedPolicy; }
            // The dependent display properties are all computed from SelectedPolicy, so their
            // names are raised here for bindings to re-read them; the OK command is re-evaluated
            // only when the value actually changed.
            set
            {
                // If value changed, update whole form
                if (SetProperty(nameof(SelectedPolicy), ref _selectedPolicy, value, new[] {
                    nameof(MessageExpiration),
                    nameof(CanReply),
                    nameof(CanReplayAll),
                    nameof(CanPrint),
                    nameof(SenderOptions),
                    nameof(SenderOptionsReadReceipts),
                    nameof(SenderOptionsCanExtendExpiry) }))
                {
                    //
                    //  Notify Commands
                    ((DelegateCommand)OkCommand).RaiseCanExecuteChanged();
                }
            }
        }

        // Convenience Properties
        public long PolicyCount => Policies?.Count ?? 0;
        /// <summary>
        /// Recomputed on each read from DateTime.Now, so the shown expiry date depends on when the
        /// binding reads it; any exception from GetExpiryText reaches the caller.
        /// </summary>
        public string MessageExpiration => SelectedPolicy != null ? GetExpiryText(SelectedPolicy) : String.Empty;
        /// <summary>
        /// These three flags fall back to false when nothing is selected.
        /// </summary>
        public bool CanReply => SelectedPolicy?.Policy.Reply ?? false;
        public bool CanReplayAll => SelectedPolicy?.Policy.ReplyAll ?? false;
        public bool CanPrint => SelectedPolicy?.Policy.Print ?? false;
        /// <summary>
        /// Always null, though its name is raised with the other selection-dependent properties.
        /// </summary>
        public string SenderOptions => null;
        public string SenderOptionsReadReceipts
        {
            get
            {
                // No selection yields null rather than one of the two texts.
                if (SelectedPolicy == null)
                    return null;

                // NotifyOnRead false picks the will-not-notify text, and true picks the
                // will-notify text.
                return !SelectedPolicy.Policy.NotifyOnRead ?
                    Resources.SecureMessagePolicyView_SenderOptions_WillNotNotifyOnRead :
                    Resources.SecureMessagePolicyView_SenderOptions_WillNotifyOnRead;
            }
        }
        public string SenderOptionsCanExtendExpiry
        {
            get
            {
                if (SelectedPolicy == null)
                    return null;

                return !SelectedPolicy.Policy.CanExtend ?
                    Resources.SecureMessagePolicyView_SenderOptions_CannotExtend :
                    Resources.SecureMessagePolicyView_SenderOptions_CanExtend;
            }
        }

        // Commands
        public ICommand OkCommand
        {
            get
            {
                return _okCommand ?? (_okCommand = new DelegateCommand(() =>
                {
                    //
                    //  Signal the app that the policy has been selected.
                    EventAggregator.GetEvent<PopupViewResultEvent<DataName.SecureMessagePolicy>>()
                        .Publish(new PopupViewResultPayload<DataName.SecureMessagePolicy>(
                            ViewNames.SecureMessagePolicyView,
                            SelectedPolicy.Policy));
                },
                () =>
                {
                    // OK is enabled only with a selection; the execute action reads
                    // SelectedPolicy.Policy, so this guard must hold whenever it runs, which is
                    // why the SelectedPolicy setter re-raises CanExecuteChanged.
                    return SelectedPolicy != null;
                }));
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                // Cancel publishes the same event type and view name as OK, but with null in place
                // of a policy.
                return _cancelCommand ?? (_cancelCommand = new DelegateCommand(() =>
                {
                    //
                    //  Signal the app that is the user has cancelled.
                    EventAggregator.GetEvent<PopupViewResultEvent<DataName.SecureMessagePolicy>>()
                        .Publish(new PopupViewResultPayload<DataName.SecureMessagePolicy>(
                            ViewNames.SecureMessagePolicyView,
                            null));
                },
                () =>
                {
                    // Cancel is always enabled, with or without a selection.
                    return true;
                }));
            }
        }

        protected override void OnNavigatedTo(NavigationContext navigationContext)
        {
            if (navigationContext != null)
            {
                //
                //  Extract policies
                var policies =
                    navigationContext
                    .Parameters["SecureMessagePolicies"] as
                    IEnumerable<DataName.SecureMessagePolicy>;

                // A missing parameter, or one that is not an IEnumerable of SecureMessagePolicy,
                // gives null through "as" and leaves Policies unchanged.
                if (policies != null)
                {
                    // A new collection is built each time, so the Policies setter always sees a
                    // changed reference and rebuilds the sorted view.
                    Policies = new ObservableCollection<SecureMessagePolicyModel>(
                        policies.Select<DataName.SecureMessagePolicy, SecureMessagePolicyModel>(p =>
                            new SecureMessagePolicyModel(p)));
                }
            }

            // The base is called on every path, including a null context or missing policies.
            base.OnNavigatedTo(navigationContext);
        }

        static private string GetExpiryText(SecureMessagePolicyModel policy)
        {
            int expiryInDays = policy.ExpiryInDays;

            try
            {
                // Zero days means no expiry and returns the fixed no-expiry text before any date
                // is computed.
                if (expiryInDays == 0)
                    return Resources.SecureMessagePolicyView_NoExpiry;

                var converter = new DateTimeToStringConverter();

                // The count starts from the current moment, time of day included: read with
                // ExpiryInDays 7 at 10:30, it gives 10:30 seven days later.
                var expiryDateTime = DateTime.Now.AddDays(expiryInDays);

                // Formats with the ShortDateTime style and passes null as the culture.
                var expiryDateString = converter.Convert(
                    expiryDateTime,
                    typeof(string),
                    DateConversionStyle.ShortDateTime,
                    null);

                // The day count and the formatted date are the two format arguments, in that
                // order.
                return String.Format(
                    Resources.SecureMessagePolicyView_MessageExpiration_TextFormat,
                    expiryInDays,
                    expiryDateString);
            }
            catch (Exception epx)
            {
                // Logging happens only when the error level is enabled, but the exception is
                // rethrown either way, and the bare throw keeps its stack trace.
                if (Log.IsErrorEnabled)
                    Log.Error("Failed to resolve policy expiry: {0}. ", new object[] { expiryInDays, epx });

                // re-throw
                throw;
            }
        }
    }
}
