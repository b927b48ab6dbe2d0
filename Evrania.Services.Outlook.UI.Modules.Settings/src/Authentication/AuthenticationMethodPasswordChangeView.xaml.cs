/*
 * Code-behind for the password change view, created anew for each import. MEF injects the view
 * model through the private ViewModel property, and its setter makes the view model the
 * DataContext for the XAML bindings.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Behaviors;

namespace Evrania.Services.Outlook.UI.Modules.Settings.Views.Authentication
{
    /// <summary>
    /// Interaction logic for AuthenticationMethodPasswordChangeView.xaml
    /// </summary>
    [ViewExport(ViewNames.AuthenticationMethodPasswordChangeView)]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class AuthenticationMethodPasswordChangeView
    {
        public AuthenticationMethodPasswordChangeView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// View Model.
        /// </summary>
        [Import]
        private AuthenticationViewModel ViewModel
        {
            // Yields null when the DataContext is unset or holds another type, because of the as
            // cast.
            get { return DataContext as AuthenticationViewModel; }
            set
            {
                DataContext = value;
                // Forces WPF to recheck CanExecute so that controls bound to the new view model's
                // commands update their enabled state now.
                CommandManager.InvalidateRequerySuggested();
            }
        }        
    }
}
