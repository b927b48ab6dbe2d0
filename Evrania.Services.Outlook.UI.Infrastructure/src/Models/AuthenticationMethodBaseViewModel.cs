using System;
using System.Windows.Input;
using Evrania.Logging;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Extension.Common;
using Evrania.Services.Outlook.UI.Infrastructure.Converters;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Evrania.Services.Windows.Interfaces.Data.Authentication;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    /// What every sign-in method row of the settings shares: its type and status, the state of its test and of its
    /// sign-in steps, the message shown under it, its place in the list, and the Edit, Cancel, Save and registration
    /// commands the derived methods set up. AuthManager runs the sign-in work.
    /// </summary>
    public abstract class AuthenticationMethodBaseViewModel : ViewModelBase, IAuthenticationMethodViewModel
    {
        protected static readonly ILog Log = Evrania.Logging.Log.Default.GetLogger<AuthenticationMethodBaseViewModel>();

        private AuthMethodType _authType;
        private AuthMethodStatus _authStatus;
        private MethodActionStatus _testStatus;
        private AuthWorkflowState _authWorkflowState;
        private string _messageInfo;
        private bool _isSelected;
        private bool _isLastItem;
        private bool _isActive;
        private ICommand _edit;
        private ICommand _cancel;
        private ICommand _save;
        private ICommand _navigateToRegistrationUrl;

        protected AuthenticationMethodBaseViewModel()
        {
        }

        protected AuthenticationMethodBaseViewModel(IRegionManager regionManager, IEventAggregator eventAggregator, IServiceAgent service, IProfileService profileService, IWindowService windowService, IAuthenticationService authManager)
            : base(regionManager, eventAggregator, service, profileService, windowService)
        {
            AuthManager = authManager;
        }

        public event EventHandler IsActiveChanged;

        public IAuthenticationService AuthManager { get; private set; }

        /// <summary>
        /// Turns a status into the message shown for it.
        /// </summary>
        protected TranslateConverter Translator { get; } = new TranslateConverter();

        public AuthMethodType AuthType
        {
            get { return _authType; }
            set
            {
                if (SetProperty(ref _authType, value))
                {
                    OnPropertyChanged(nameof(AuthTypeString));
                }
            }
        }

        /// <summary>
        /// The method's name as the UI shows it (its Enum_AuthMethodType_ text, else the type's name).
        /// </summary>
        public string AuthTypeString
        {
            get { return Resources.ResourceManager.GetString(AuthType.ToResourceKey("Enum_")) ?? AuthType.ToString(); }
        }

        public AuthMethodStatus AuthStatus
        {
            get { return _authStatus; }
            set { SetProperty(ref _authStatus, value); }
        }

        public MethodActionStatus TestStatus
        {
            get { return _testStatus; }
            set { SetProperty(ref _testStatus, value); }
        }

        public AuthWorkflowState AuthWorkflowState
        {
            get { return _authWorkflowState; }
            set { SetProperty(ref _authWorkflowState, value); }
        }

        public string MessageInfo
        {
            get { return _messageInfo; }
            set { SetProperty(ref _messageInfo, value); }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }

        public bool IsLastItem
        {
            get { return _isLastItem; }
            set { SetProperty(ref _isLastItem, value); }
        }

        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                if (SetProperty(ref _isActive, value))
                {
                    IsActiveChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Whether the method's password can be reset from here; only the credential method can.
        /// </summary>
        public bool CanResetPassword
        {
            get { return false; }
        }

        public ICommand Edit
        {
            get { return _edit; }
            set { SetProperty(ref _edit, value); }
        }

        public ICommand Cancel
        {
            get { return _cancel; }
            set { SetProperty(ref _cancel, value); }
        }

        public ICommand Save
        {
            get { return _save; }
            set { SetProperty(ref _save, value); }
        }

        public ICommand NavigateToRegistrationUrl
        {
            get { return _navigateToRegistrationUrl; }
            set { SetProperty(ref _navigateToRegistrationUrl, value); }
        }

        /// <summary>
        /// Has the shared commands re-read whether they can run.
        /// </summary>
        public virtual void InvalidateCommands()
        {
            (Edit as DelegateCommandBase)?.RaiseCanExecuteChanged();
            (Cancel as DelegateCommandBase)?.RaiseCanExecuteChanged();
            (Save as DelegateCommandBase)?.RaiseCanExecuteChanged();
            (NavigateToRegistrationUrl as DelegateCommandBase)?.RaiseCanExecuteChanged();
        }
    }
}
