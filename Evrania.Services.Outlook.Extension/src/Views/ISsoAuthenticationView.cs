using System;
using Evrania.Services.Outlook.Extension.Authentication;
using Evrania.Services.Windows.Interfaces.Data.Authentication;

namespace Evrania.Services.Outlook.Extension.Views
{
    /// <summary>
    /// A view that signs the user in at the identity provider: it goes to the provider's page, shows the outcome
    /// pages and tells when the provider has finished.
    /// </summary>
    public interface ISsoAuthenticationView
    {
        event EventHandler<IdpAuthStatusEventArgs> SsoProviderCompleted;

        bool NavigateToProviderUrl(SingleSignOnData ssoData);

        void ShowAuthStatus(FederationStates authStatus);
    }
}
