/*
 * Code-behind for the authentication-method settings view. MEF creates a new instance for each
 * request and injects an AuthenticationViewModel, which becomes the view's DataContext and so the
 * source for its bindings.
 */
using System.ComponentModel.Composition;

namespace Evrania.Services.Outlook.UI.Modules.Settings.Views.Authentication
{
    using System.Windows.Controls;

    using Evrania.Services.Outlook.UI.Infrastructure;
    using Evrania.Services.Outlook.UI.Infrastructure.Behaviors;

    /// <summary>
    /// Interaction logic for AuthenticationMethodView.xaml
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ViewExportAttribute(ViewNames.AuthenticationMethodView)]
    public partial class AuthenticationMethodView : UserControl
    {
        public AuthenticationMethodView()
        {
            InitializeComponent();
        }

        [Import]
        private AuthenticationViewModel ViewModel
        {
            get
            {
                // The getter yields null whenever DataContext holds anything other than an
                // AuthenticationViewModel.
                return DataContext as AuthenticationViewModel;
            }
            set
            {
                DataContext = value;
            }
        }
    }
}
