/*
 * Authentication-method list contract: an IAuthenticationService, the method view models and the
 * selected one, a progress message, and commands to retry fetching methods and to show help.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Evrania.Services.Outlook.UI.Infrastructure.Services;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    #region Interfaces

    #region public interface IAuthenticationListViewModel

    public interface IAuthenticationListViewModel
    {
        #region Properties

        /// <summary>
        /// Takes None, RetrievingAuthenticationMethods or FailedToDetermineAuthenticationMethods,
        /// from ModelNames.
        /// </summary>
        AuthenticationMethodsProgressMessageNames AuthenticationMethodsProgressMessage { get; set; }
        IAuthenticationService AuthManager { get; set; }
        ObservableCollection<IAuthenticationMethodViewModel> AuthMethodsVm { get; set; }
        ICommand RetryRefreshAuthenticationMethods { get; }
        IAuthenticationMethodViewModel SelectedMethod { get; set; }
        ICommand ShowAuthenticationSettingsHelp { get; }

        #endregion
    }

    #endregion

    #endregion
}
