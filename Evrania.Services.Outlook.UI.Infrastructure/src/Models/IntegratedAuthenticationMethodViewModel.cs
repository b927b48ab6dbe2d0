using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Windows.Interfaces.Data.Authentication;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    /// Extends <see cref="AuthenticationMethodBaseViewModel" /> to provide the Microsoft Active Directory authentication setup options.
    /// </summary>
    public sealed class IntegratedAuthenticationMethodViewModel : AuthenticationMethodBaseViewModel
    {
        public IntegratedAuthenticationMethodViewModel()
        {
            // The parameterless form sets only the method type; Edit, Save and Cancel stay unset.
            AuthType = AuthMethodType.IntegratedAuthentication;
        }
        /// <summary>
        /// Constructs a new instance of the <see cref="IntegratedAuthenticationMethodViewModel" /> class.
        /// </summary>
        /// <param name="regionManager">The <see cref="IRegionManager" /> instance used for navigating between content regions in the UI.</param>
        /// <param name="eventAggregator">The <see cref="IEventAggregator" /> instance used for communication between shell and service components.</param>
        /// <param name="service">The <see cref="IServiceAgent" /> instance used for service proxy methods for authentication setup.</param>
        /// <param name="profileService">The <see cref="IProfileService" /> instance for accessing user profile information.</param>
        /// <param name="windowService">The <see cref="IWindowService" /> used for controlling shell dialogs, notifications, and window manaement operations.</param>
        /// <param name="authManager">The <see cref="IAuthenticationService" /> used for determining user authentication status.</param>
        [ImportingConstructor]
        public IntegratedAuthenticationMethodViewModel(IRegionManager regionManager, IEventAggregator eventAggregator, IServiceAgent service, IProfileService profileService, IWindowService windowService, IAuthenticationService authManager)
            : base(regionManager, eventAggregator, service, profileService, windowService, authManager)
        {
            // All three commands take the view model to act on as their parameter, not this
            // instance.
            AuthType = AuthMethodType.IntegratedAuthentication;

            Edit = new DelegateCommand<IAuthenticationMethodViewModel>(
                (vm) =>
                {
                    // This log line reads ProfileService.PrimaryPadea before the null check on vm
                    // below, so a missing profile fails here while debug logging is on.
                    if (Log.IsDebugEnabled)
                    {
                        Log.Debug(
                            $"Edit request for Authentication method {vm?.AuthType} for user {ProfileService.PrimaryPadea.MailboxAddress.Address}");
                    }

                    if (vm == null)
                    {
                        return;
                    }

                    // For example, with the title "Authentication" and the type string
                    // "Integrated", the breadcrumb reads "Authentication > Integrated".
                    Breadcrumb = Resources.Settings_AuthTitle + @" > " + vm.AuthTypeString;
                    // The method is passed to the target view under the key "AuthMethod"; that
                    // view must read the same key.
                    RegionManager.RequestNavigate("ContentRegion", new Uri(ViewNames.IA2FA.ToString(), UriKind.Relative),
                                                  new NavigationParameters { { "AuthMethod", vm } });

                    vm.InvalidateCommands();

                    // Prompts WPF to re-query CanExecute for command bindings it manages, beyond
                    // the DelegateCommands raised above.
                    CommandManager.InvalidateRequerySuggested();
                });

            Save = new DelegateCommand<IAuthenticationMethodViewModel>(
                (vm) =>
                {
                    if (Log.IsDebugEnabled)
                    {
                        // Unlike Edit, Save does not check vm for null; it relies on the
                        // CanExecute below having blocked a null argument.
                        Log.Debug($"Save request for Authentication method {vm.AuthType} for user {ProfileService.PrimaryPadea.MailboxAddress.Address}");
                    }

                    RegionManager.RequestNavigate("ContentRegion", new Uri(ViewNames.StepThree.ToString(), UriKind.Relative));

                    vm.InvalidateCommands();

                    CommandManager.InvalidateRequerySuggested();
                },
                (vm) => (vm != null) && (vm.AuthStatus == AuthMethodStatus.Configured) && (vm.TestStatus == MethodActionStatus.Completed));

            Cancel = new DelegateCommand<IAuthenticationMethodViewModel>(
                (vm) =>
                {
                    if (Log.IsDebugEnabled)
                    {
                        Log.Debug($"Cancel request for Authentication method {vm.AuthType} for user {ProfileService.PrimaryPadea.MailboxAddress.Address}");
                    }

                    // The test is marked Canceled before navigating, so Save's condition stays
                    // false for this method when it is shown again.
                    vm.TestStatus = MethodActionStatus.Canceled;

                    RegionManager.RequestNavigate("ContentRegion", new Uri(ViewNames.StepThree.ToString(), UriKind.Relative));

                    vm.InvalidateCommands();

                    CommandManager.InvalidateRequerySuggested();
                },
                (vm) => (vm != null));
        }

        /// <summary>
        /// The base runs first; then each command raises CanExecuteChanged, and CanResetPassword is
        /// announced for rebinding.
        /// </summary>
        public override void InvalidateCommands()
        {
            base.InvalidateCommands();

            (Edit as DelegateCommand<IAuthenticationMethodViewModel>)?.RaiseCanExecuteChanged();
            (Cancel as DelegateCommand<IAuthenticationMethodViewModel>)?.RaiseCanExecuteChanged();
            (Save as DelegateCommand<IAuthenticationMethodViewModel>)?.RaiseCanExecuteChanged();

            OnPropertyChanged(nameof(CanResetPassword));

            CommandManager.InvalidateRequerySuggested();
        }
    }
}
