/*
 * About-screen view model contract: the current version and whether it is 32-bit, a version-check
 * busy flag, the latest version and update state, a display string and two link commands.
 */
using System;
using System.Windows.Input;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    #region Interfaces

    #region public interface IAboutViewModel

    public interface IAboutViewModel
    {
        #region Properties

        Version CurrentProductVersion { get; }

        bool IsCheckingNewVersion { get; }
        bool IsCurrentProductVersion32Bit { get; }
        /// <summary>
        /// LatestVersion and UpdateVersionState are settable, unlike the other values here.
        /// </summary>
        LatestVersion LatestVersion { get; set; }
        ICommand UpdateLinkCommand { get; }
        ICommand PrivacyStatementLinkCommand { get; }
        UpdateVersionStateNames UpdateVersionState { get; set; }
        string VersionString { get; }

        #endregion
    }

    #endregion

    #endregion
}
