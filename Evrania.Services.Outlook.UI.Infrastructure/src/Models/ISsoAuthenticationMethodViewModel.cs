/*
 * Extends the authentication method contract for Sso. It holds a federation state, provider and
 * redirect URLs, and a Login command. It also offers a reset whose state argument defaults to
 * NotStarted, and a method that takes the provider and redirect URLs together with an exception.
 */
using Evrania.Services.Outlook.Extension.Authentication;
using Microsoft.Practices.Prism;
using System.Windows.Input;
using System;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    public interface ISsoAuthenticationMethodViewModel : IAuthenticationMethodViewModel
    {
        FederationStates State { get; set; }

        string ProviderUrl { get; set; }

        string RedirectUrl { get; set; }

        void Reset(MethodActionStatus state = MethodActionStatus.NotStarted);

        ICommand Login { get; set; }

        void DisplayAuthenticationResponse(string providerUrl, string redirectUrl, Exception exception);
    }
}
