/*
 * Fills an IAboutViewModel with fixed values: current version 7.6.0, a newer latest version 7.7.0
 * dated today, FIPS reported as enabled and the update state left as Unknown. It is exported under
 * its own type, and because the creation policy is NonShared, MEF builds a new instance for each
 * import.
 */
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Evrania.Services.Windows.Interfaces.Data;
using System;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models.Designtime
{
    [Export(typeof(MoqAboutViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    public class MoqAboutViewModel : IAboutViewModel
    {
        [ImportingConstructor]
        public MoqAboutViewModel()
        {
            UpdateVersionState = UpdateVersionStateNames.Unknown;
            IsFipsEnabled = true;
            CurrentProductVersion = new Version(7, 6, 0);
            LatestVersion = new LatestVersion(new Version(7, 7, 0), DateTime.Today, "http://vendor.example/", false, 0, "Get the latest");
        }

        public Version CurrentProductVersion { get; }

        /// <summary>
        /// Get-only properties that the constructor never sets keep their defaults: false for
        /// IsCheckingNewVersion and IsCurrentProductVersion32Bit, and null for both commands and
        /// VersionString.
        /// </summary>
        public bool IsCheckingNewVersion { get; }

        public bool IsFipsEnabled { get; }

        public bool IsCurrentProductVersion32Bit { get; }

        public LatestVersion LatestVersion { get; set; }

        public ICommand UpdateLinkCommand { get; }

        public ICommand PrivacyStatementLinkCommand { get; }

        public UpdateVersionStateNames UpdateVersionState { get; set; }

        public string VersionString { get; }
    }
}
