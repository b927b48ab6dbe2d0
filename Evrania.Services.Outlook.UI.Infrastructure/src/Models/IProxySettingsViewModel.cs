/*
 * Declares the proxy settings view model: the settings model, container state, a saving flag and a
 * settable save command.
 */
using System.Windows.Input;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    public interface IProxySettingsViewModel
    {
        #region Public Properties

        ProxyContainerStateNames ContainerState { get; set; }

        bool IsSaving { get; set; }

        ProxySettingsModel ProxySettings { get; set; }

        ICommand Save { get; set; }

        #endregion
    }
}
