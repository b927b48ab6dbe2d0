/*
 * Declares the shared contract for one authentication method entry: its type and its text form,
 * status, test and workflow state, a message, selection and last-item flags, and Edit, Cancel,
 * Save and registration-link commands. Through Prism's IActiveAware, implementers also expose
 * IsActive and its change event.
 */
using Microsoft.Practices.Prism;
using Evrania.Services.Windows.Interfaces.Data.Authentication;
using System.Windows.Input;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    public interface IAuthenticationMethodViewModel : IActiveAware
    {
        AuthMethodType AuthType { get; set; }

        string AuthTypeString { get; }

        AuthMethodStatus AuthStatus { get; set; }

        MethodActionStatus TestStatus { get; set; }

        AuthWorkflowState AuthWorkflowState { get; set; }

        string MessageInfo { get; set; }

        bool IsSelected { get; set; }

        bool IsLastItem { get; set; }

        ICommand Edit { get; set; }

        ICommand Cancel { get; set; }

        ICommand Save { get; set; }

        ICommand NavigateToRegistrationUrl { get; set; }

        void InvalidateCommands();
    }
}
