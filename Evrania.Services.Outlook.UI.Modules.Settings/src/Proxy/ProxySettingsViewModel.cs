/*
 * Loads the proxy network settings into an editable model when the view is navigated to, and saves
 * them back through a command that runs the service call on a worker thread. OnNavigatedTo builds
 * the model from Service.Instance.GetNetworkSettings and hooks its change and error events. Those
 * events, and each step of loading and saving, recompute ContainerState and requery the Save
 * command. The Save command checks its guards, sets IsSaving, runs SaveProxyTask, and in a
 * UI-thread continuation accepts the model's changes on success before clearing IsSaving. Service
 * failures become an error on the model's Password or Address property instead of a thrown
 * exception.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Events;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Evrania.Logging;
using Evrania.Services.Outlook.Extension;
using Evrania.Services.Outlook.Extension.Server.Exceptions;

namespace Evrania.Services.Outlook.UI.Modules.Settings.Views.Proxy
{   [Export(typeof(ProxySettingsViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ProxySettingsViewModel : NavigationAwareViewModelBase, IProxySettingsViewModel
    {
        #region Fields
        private ProxySettingsModel _proxySettingsModel;

        private bool _isSaving;
        private bool _isReadOnly;
        private ICommand _saveCommand;
        private ProxyContainerStateNames _containerState;
        #endregion

        /// <summary>
        /// Leaves Save unset, so a view model built this way has no save command.
        /// </summary>
        public ProxySettingsViewModel()
        {

        }

        [ImportingConstructor]
        public ProxySettingsViewModel(IRegionManager regionManager,
            IEventAggregator eventAggregator,
            IServiceAgent service,
            IProfileService profileService,
            IWindowService dialog)
            : base(regionManager, eventAggregator, service, profileService)
        {
            // Save can run only with a non-null model that has changes, no validation errors and
            // no save in progress, and only when OutlookHelper.IsTerminalServer is false.
            // InvalidateComands is what makes WPF re-evaluate this predicate.
            Save = new DelegateCommand<ProxySettingsModel>(proxySettings =>
            {
                #region Saving Guards
                // A save is already in flight, so this only refreshes the state; a second click
                // never starts a parallel call.
                if (IsSaving)
                {
                    UpdateContainerState();
                    return;
                }
                if (Log.IsDebugEnabled)
                {
                    Log.Debug(@"Proxy Settings change request for user " + ProfileService.PrimaryPadea.MailboxAddress.Address);
                }
                // Null or invalid input sends nothing to the service and only refreshes the state.
                if (proxySettings == null)
                {
                    IsSaving = false;
                    UpdateContainerState();
                    return;
                }
                if (!proxySettings.IsValid())
                {
                    IsSaving = false;
                    UpdateContainerState();
                    return;
                }

                #endregion

                var m_CancellationTokenSource = new CancellationTokenSource();
                var cancellationToken = m_CancellationTokenSource.Token;
                // IsSaving must be true before the requery, so the can-execute delegate disables
                // Save for the duration of the call. With unsaved changes, the state then becomes
                // ProxySaving.
                IsSaving = true;
                InvalidateComands();


                UpdateContainerState();
                if (Log.IsDebugEnabled)
                {
                    Log.Debug(@"Proxy settings calling SaveProxyTask() for user " + ProfileService.PrimaryPadea.MailboxAddress.Address);
                }
                // The continuation is scheduled on the synchronization context that is current
                // here, normally the UI dispatcher, so AcceptChanges and the property setters run
                // on the UI thread. FromCurrentSynchronizationContext throws if no context is
                // current.
                SaveProxyTask(cancellationToken, proxySettings)
                    .ContinueWith(sendTask =>
                    {
                        // Reading Result does not block here. With OnlyOnRanToCompletion, the
                        // continuation runs only after the task has finished, and SaveProxyTask
                        // reports service failures as false rather than by faulting.
                        var isSaved = sendTask.Result;
                        if (isSaved)
                        {
                            if (Log.IsDebugEnabled)
                            {
                                Log.Debug(@"Proxy settings saved completed for for user " + ProfileService.PrimaryPadea.MailboxAddress.Address);
                            }
                            //if this is succsessful, accept all the pending changes in the model.
                            proxySettings.AcceptChanges();
                        }
                        else
                        {
                            if (Log.IsDebugEnabled)
                            {
                                Log.Debug(@"Proxy settings change Failed for user " + ProfileService.PrimaryPadea.MailboxAddress.Address);
                            }
                        }
                        // Refreshing while IsSaving is still true lets the state pass through
                        // ProxyFinishedSaving if the model no longer reports changes. After
                        // IsSaving is cleared, the state settles on ProxyReadyToChange or Default,
                        // and the requery re-enables Save where it applies.
                        UpdateContainerState();
                        IsSaving = false;
                        UpdateContainerState();
                        InvalidateComands();
                    }, cancellationToken, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext());
            },
            proxySettings => proxySettings != null &&
                            proxySettings.IsChanged &&
                            !OutlookHelper.IsTerminalServer &&
                            !IsSaving &&
                            !proxySettings.HasErrors);
        }
        #region Command Helpers
        /// <summary>
        /// Requeries Save in two ways: RaiseCanExecuteChanged re-evaluates the DelegateCommand
        /// directly, and InvalidateRequerySuggested prompts WPF's CommandManager to requery bound
        /// commands. The as-cast yields null, skipping the first call, if Save holds another
        /// ICommand type.
        /// </summary>
        void InvalidateComands()
        {
            (Save as DelegateCommand<ProxySettingsModel>)?.RaiseCanExecuteChanged();
            CommandManager.InvalidateRequerySuggested();
        }
        #endregion

        protected override void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Re-entrancy guard: a navigation that arrives while a load is under way is ignored.
            if (IsNavigatingTo)
                return;
            // Unhook the old model first, so that once replaced it can no longer trigger state
            // updates or command requeries.
            if (ProxySettings != null)
            {
                ProxySettings.PropertyChanged -= ProxySettingsOnPropertyChanged;
                ProxySettings.ErrorsChanged -= ProxySettingsOnErrorsChanged;
            }
            // With no model present, the next two refreshes step the state from ProxyWaitingOnLoad
            // (not navigating) to ProxyLoading (navigating).
            ProxySettings = null;
            UpdateContainerState();
            IsNavigatingTo = true;
            UpdateContainerState();
            try
            {

            //setup begins
            ProxySettings = new ProxySettingsModel(Service.Instance.GetNetworkSettings());
            // This is the same call the save path makes after success, applied here to the
            // just-loaded values before any handler is attached.
            ProxySettings.AcceptChanges();

            if (ProxySettings != null)
            {
                ProxySettings.PropertyChanged += ProxySettingsOnPropertyChanged;
                ProxySettings.ErrorsChanged += ProxySettingsOnErrorsChanged; 

            }
            InvalidateComands();
            // Still inside the navigating window, a freshly loaded model with no errors, no
            // changes and no save in progress yields ProxyFinishedLoading.
            UpdateContainerState();
            //setup is done
            }
            finally
            {
                // Cleared in finally so that a failing GetNetworkSettings call does not leave the
                // guard set and block every later navigation.
                IsNavigatingTo = false;
            }
        }

        /// <summary>
        /// Both model events recompute the state and requery Save, because the can-execute delegate
        /// depends on HasErrors and IsChanged.
        /// </summary>
        private void ProxySettingsOnErrorsChanged(object sender, DataErrorsChangedEventArgs dataErrorsChangedEventArgs)
        {
            UpdateContainerState();
            InvalidateComands();
        }

        private void ProxySettingsOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            UpdateContainerState();
            InvalidateComands();
        }

        /// <summary>
        /// Checks run in priority order and the first match wins: no model, then validation errors,
        /// then the IsSaving and IsChanged combinations, then the loading window. Example: with a
        /// model loaded and a field edited without errors, IsSaving false and IsChanged true give
        /// ProxyReadyToChange; pressing Save sets IsSaving, which gives ProxySaving.
        /// </summary>
        private void UpdateContainerState()
        {
            if (ProxySettings == null)
            {
                if (IsSaving)
                    ContainerState = ProxyContainerStateNames.ProxyWaitingOnSave;
                if (!IsNavigatingTo)
                {
                    ContainerState = ProxyContainerStateNames.ProxyWaitingOnLoad;
                    return;
                }
                ContainerState = ProxyContainerStateNames.ProxyLoading;
                return;
            }
            // Errors outrank the saving and change flags, so a model with errors shows
            // ProxyWaitingOnSave.
            if (ProxySettings.HasErrors)
            {
                ContainerState = ProxyContainerStateNames.ProxyWaitingOnSave;
                return;
            }
            if (!IsSaving && ProxySettings.IsChanged)
            {
                ContainerState = ProxyContainerStateNames.ProxyReadyToChange;
                return;
            }
            if (IsSaving && ProxySettings.IsChanged)
            {
                ContainerState = ProxyContainerStateNames.ProxySaving;
                return;
            }
            if (IsSaving && !ProxySettings.IsChanged)
            {
                ContainerState = ProxyContainerStateNames.ProxyFinishedSaving;
                return;
            }
            if (IsNavigatingTo && ProxySettings != null)
            {
                ContainerState = ProxyContainerStateNames.ProxyFinishedLoading;
                return;
            }
            ContainerState = ProxyContainerStateNames.Default;
        }
        #region Properties
        public ProxySettingsModel ProxySettings
        {
            get { return _proxySettingsModel; }
            set { SetProperty(ref _proxySettingsModel, value); }
        }
        public bool IsSaving
        {
            get { return _isSaving; }
            set { SetProperty(ref _isSaving, value); }
        }
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set { SetProperty(ref _isReadOnly, value); }
        }
        public ICommand Save
        {
            get { return _saveCommand; }
            set { SetProperty(ref _saveCommand, value); }
        }
        public ProxyContainerStateNames ContainerState
        {
            get { return _containerState; }
            set { SetProperty(ref _containerState, value); }
        }
        #endregion

        #region Command Task Helpers
        /// <summary>
        /// When a UI context was captured, the error is posted to it asynchronously, so the model's
        /// error state and its ErrorsChanged handlers run on that thread. With no context, the
        /// error is set directly on the calling worker thread.
        /// </summary>
        private static void SetErrorOnContext(SynchronizationContext context, ProxySettingsModel proxySettings, string propertyName, string message)
        {
            if (context == null)
            {
                proxySettings.SetErrorOnProperty(propertyName, message);
                return;
            }
            context.Post(_ => proxySettings.SetErrorOnProperty(propertyName, message), null);
        }

        /// <summary>
        /// Null input completes at once with false and starts no worker.
        /// </summary>
        private Task<bool> SaveProxyTask(CancellationToken cancellationToken, ProxySettingsModel proxySettings)
        {
            if (proxySettings == null)
            {
                return Task.FromResult(false);
            }
            // Captured before Task.Run, because inside the pool thread
            // SynchronizationContext.Current is normally null.
            var uiContext = SynchronizationContext.Current;
            return Task.Run(() =>
            {
                cancellationToken.ThrowIfCancellationRequested();

                try
                {   
                    if (Log.IsDebugEnabled)
                    {
                        Log.Debug(@"Preparing data to set the Proxy settings.");
                    }
                    // The conversion sits inside the try, so a failure here is reported on Address
                    // like any other unexpected exception.
                    var networkSettings = proxySettings.ToWebProxySettings();                             
                    if (Log.IsDebugEnabled)
                    {
                        Log.Debug(@"Calling ServiceAgent.SetNetworkSettings() to set the Proxy settings.");
                    }
                    Service.Instance.SetNetworkSettings(networkSettings);
                    if (Log.IsDebugEnabled)
                    {
                        Log.Debug(@"Call to ServiceAgent.SetNetworkSettings() returned successfully.");
                    }
                    return true;
                }
                catch(ServiceAgentProxyAuthenticationFailedException exception)
                {
                    // A proxy authentication failure is shown against Password, using the
                    // exception's DisplayMessage.
                    if (Log.IsDebugEnabled)
                    {
                        Log.Debug(@"Call to ServiceAgent.SetNetworkSettings() failed with ServiceAgentProxyAuthenticationFailedException.");
                    }
                    if (string.IsNullOrEmpty(proxySettings.Username))
                    {
                        SetErrorOnContext(uiContext, proxySettings, "Password", exception.DisplayMessage);
                    }
                    else
                    {
                        SetErrorOnContext(uiContext, proxySettings, "Password", exception.DisplayMessage);
                    }
                    if (Log.IsErrorEnabled)
                    {
                        Log.Error(@"An error occured while trying to set the Proxy settings.", exception);
                    }
                }
                catch(ServiceAgentProxyException exception)
                {
                    // Any other proxy failure is shown against Address.
                    if (Log.IsDebugEnabled)
                    {
                        Log.Debug(@"Call to ServiceAgent.SetNetworkSettings() failed with ServiceAgentProxyException.");
                    }
                    SetErrorOnContext(uiContext, proxySettings, "Address", exception.DisplayMessage);
                    if (Log.IsErrorEnabled)
                    {
                        Log.Error(@"An error occured while trying to set the Proxy settings.", exception);
                    }
                }
                catch (Exception exception)
                {
                    // Anything else is also shown against Address, but with the plain exception
                    // Message.
                    if (Log.IsDebugEnabled)
                    {
                        Log.Debug(@"Call to ServiceAgent.SetNetworkSettings() failed with Exception.");
                    }

                    SetErrorOnContext(uiContext, proxySettings, "Address", exception.Message);

                    if (Log.IsErrorEnabled)
                    {
                        Log.Error(@"An error occured while trying to set the Proxy settings.", exception);
                    }

                }
                // This line is reached only after one of the catch blocks, and each of them sets
                // an error on the model, so a false result here always comes with an error.
                return false;
            }, cancellationToken);           
        }

        #endregion
    }
}
