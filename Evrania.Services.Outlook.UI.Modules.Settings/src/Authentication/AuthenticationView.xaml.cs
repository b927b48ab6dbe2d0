/*
 * Code-behind for the authentication settings view. MEF exports it per request and injects an
 * AuthenticationViewModel, the same view-model type the authentication-method view imports.
 */
namespace Evrania.Services.Outlook.UI.Modules.Settings.Views.Authentication
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using System.Windows.Input;

    using Evrania.Services.Outlook.UI.Controls;
    using Evrania.Services.Outlook.UI.Infrastructure;
    using Evrania.Services.Outlook.UI.Infrastructure.Behaviors;

    /// <summary>
    /// Interaction logic for AuthenticationView.xaml
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ViewExportAttribute(ViewNames.AuthenticationView)]
    public partial class AuthenticationView : UserControl
    {
        public AuthenticationView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Property import, filled after construction, so bindings start with a null DataContext.
        /// </summary>
        [Import]
        private AuthenticationViewModel ViewModel
        { 
            get
            {
                return DataContext as AuthenticationViewModel;
            }
            set
            {
                DataContext = value;
                // This forces WPF to re-check CanExecute on bound commands at once, so
                // command-enabled controls reflect the new view model without waiting for user
                // input.
                CommandManager.InvalidateRequerySuggested();
            }
        }
    }
}
