/*
 * Backs the authentication settings list and the views that show one selected method. It fetches
 * method view models from the authentication service, showing a progress message while fetching
 * and a failure message when none come back. It tracks the selected method by setting that
 * method's IsActive flag. A retry command navigates to the authentication view again so the fetch
 * reruns, and a help command opens the matching online help page. One shared instance serves every
 * view that imports it, so the list and the selection carry over between those views.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Extension;
using Evrania.Services.Outlook.Extension.Help;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Converters;
using Evrania.Services.Outlook.UI.Infrastructure.Events;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Outlook.UI.Infrastructure.Services;

namespace Evrania.Services.Outlook.UI.Modules.Settings.Views.Authentication
{
    [Export(typeof(AuthenticationViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class AuthenticationViewModel : NavigationAwareViewModelBase, IAuthenticationListViewModel
    {
        private readonly IAlertService _alertService;
        private AuthenticationMethodsProgressMessageNames _authenticationMethodsProgressMessage;
        /// <summary>
        /// Null until a refresh stores a list; until then the getter falls back to the service's
        /// own list.
        /// </summary>
        private ObservableCollection<IAuthenticationMethodViewModel> _authMethodsVm;
        private IAuthenticationMethodViewModel _selectedMethod;
        private ICommand _showAuthenticationSettingsHelp;
        private ICommand _retryRefreshAuthenticationMethods;
        internal TranslateConverter Translator { get; } = new TranslateConverter();

        [ImportingConstructor]
        public AuthenticationViewModel(
            IRegionManager regionManager,
            IEventAggregator eventAggregator,
            IServiceAgent service,
            IProfileService profileService,
            IWindowService dialog,
            IAuthenticationService authService,
            IAlertService alertService,
            IHelpService helpService) : base(regionManager, eventAggregator, service, profileService)
        {
            AuthManager = authService;
            _alertService = alertService;
            HelpService = helpService;
        }

        public IAuthenticationService AuthManager { get; set; }

        private IHelpService HelpService { get; set; }

        public AuthenticationMethodsProgressMessageNames AuthenticationMethodsProgressMessage
        {
            get { return _authenticationMethodsProgressMessage; }
            set { SetProperty(ref _authenticationMethodsProgressMessage, value); }
        }

        public ObservableCollection<IAuthenticationMethodViewModel> AuthMethodsVm
        {
            get
            {
                // The fallback list is not stored, so each read asks the service again until a
                // refresh fills the field.
                return _authMethodsVm ?? AuthManager.GetAuthMethodVmList();
            }
            set
            {
                SetProperty(ref _authMethodsVm, value);
            }
        }

        public IAuthenticationMethodViewModel SelectedMethod
        {
            get { return _selectedMethod; }
            set
            {
                // IsActive is set to false before the change and to true after it, so the new
                // selection ends up active only once SelectedMethod already points to it. The
                // previous selection's IsActive is not touched here.
                if (value != null)
                {
                    value.IsActive = false;
                }

                SetProperty(ref _selectedMethod, value);

                if (value != null)
                {
                    value.IsActive = true;
                }

                // Lets the method's commands recompute whether they can run now that the method is
                // active.
                value?.InvalidateCommands();
            }
        }

        /// <summary>
        /// The method and password change views show SelectedMethod. A method's Edit and change-password commands
        /// hand over the method as "AuthMethod" (a click on a button inside a list item doesn't select the item).
        /// Navigated to without one, the list reads the methods again; RetryRefreshAuthenticationMethods relies on it.
        /// </summary>
        protected override async void OnNavigatedTo(NavigationContext navigationContext)
        {
            var method = navigationContext.Parameters["AuthMethod"] as IAuthenticationMethodViewModel;
            if (method != null)
            {
                SelectedMethod = method;
                return;
            }

            // If RefreshAsync returns null, the field stays null, and the Any() check below then
            // reads the service's fallback list.
            AuthenticationMethodsProgressMessage = AuthenticationMethodsProgressMessageNames.RetrievingAuthenticationMethods;
            AuthMethodsVm = await AuthManager.RefreshAsync(TaskScheduler.Current);
            // An empty list switches the message to the failure text, which the retry command
            // answers.
            AuthenticationMethodsProgressMessage = AuthMethodsVm.Any()
                ? AuthenticationMethodsProgressMessageNames.None
                : AuthenticationMethodsProgressMessageNames.FailedToDetermineAuthenticationMethods;
        }

        public ICommand ShowAuthenticationSettingsHelp
        {
            get
            {
                // Created on first read and cached, so later bindings get the same command.
                return _showAuthenticationSettingsHelp ??
                (_showAuthenticationSettingsHelp =
                new DelegateCommand(delegate
                {
                    OnlineHelp.ShowHelp(OnlineHelpAspectId.AuthenticationSettings);
                },
                   () => true));
            }
        }

        public ICommand RetryRefreshAuthenticationMethods
        {
            get
            {
                return _retryRefreshAuthenticationMethods ??
                (_retryRefreshAuthenticationMethods =
                new DelegateCommand(delegate
                {
                    // Navigating without an AuthMethod parameter is what makes OnNavigatedTo fetch
                    // the methods again.
                    RegionManager.RequestNavigate("ContentRegion", new System.Uri(ViewNames.AuthenticationView.ToString(), System.UriKind.Relative));
                },
                   () => true));
            }
        }
    }
}
