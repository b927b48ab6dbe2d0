/*
 * Code-behind for the password reset view, created anew for each import. MEF injects its view
 * model through the private ViewModel property, which stores it as the DataContext that the XAML
 * bindings read.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Behaviors;

namespace Evrania.Services.Outlook.UI.Modules.Settings.Views.Authentication
{
    /// <summary>
    /// Interaction logic for AuthenticationMethodPasswordResetView.xaml
    /// </summary>
    [ViewExport(ViewNames.AuthenticationMethodPasswordResetView)]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class AuthenticationMethodPasswordResetView
    {
        public AuthenticationMethodPasswordResetView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// View Model.
        /// </summary>
        [Import]
        private AuthenticationMethodPasswordResetViewModel ViewModel
        {
            // Yields null when the DataContext is unset or holds another type, since it uses an as
            // cast.
            get { return DataContext as AuthenticationMethodPasswordResetViewModel; }
            set { DataContext = value; }
        }
    }
}
