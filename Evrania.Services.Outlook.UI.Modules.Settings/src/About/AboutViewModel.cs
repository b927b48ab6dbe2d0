/*
 * Backs the About settings page. It shows the running product version with its bitness and FIPS
 * text, checks the service agent for a newer release, and opens the download and privacy statement
 * links with the shell. Navigating to the page reads the installed version, runs one background
 * query for the latest version, then subscribes to the service agent's notifications; navigating
 * away clears the checking flag and unsubscribes. A queried result and a pushed NewUpdateAvailable
 * notification both go through ServiceAgentNotification, which compares the latest version with
 * CurrentProductVersion and sets UpdateVersionState. Each import gets its own instance, so none of
 * this state is shared between pages.
 */
using System;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Extension.WindowsApi;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Events;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.UI.Modules.Settings.Views.About
{
    /// <summary>
    /// View model for About page.
    /// </summary>
    [Export(typeof(AboutViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AboutViewModel : NavigationAwareViewModelBase, IAboutViewModel
    {
        /// <summary>
        /// Holds the parsed installed version, or the executing assembly's version when that is
        /// unavailable; it is the left side of every comparison with the latest release.
        /// </summary>
        private Version _currentProductVersion;
        private bool _isCheckingNewVersion;
        /// <summary>
        /// Set only when the service reports a version string that parses, and cleared at the start
        /// of each check.
        /// </summary>
        private LatestVersion _latestVersion;
        /// <summary>
        /// Starts as NotAvailable and moves to NoUpdate or NewerVersionAvailable once a latest
        /// version is reported.
        /// </summary>
        private UpdateVersionStateNames _updateVersionState;

        /// <summary>
        /// Sets the initial state but creates neither link command, so both command properties stay
        /// null on instances built this way.
        /// </summary>
        public AboutViewModel()
        {
            UpdateVersionState = UpdateVersionStateNames.NotAvailable;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="regionManager"><see cref="IRegionManager"/> instance used to navigate between views.</param>
        /// <param name="eventAggregator"><see cref="IEventAggregator"/> instance that is used to send and receive events.</param>
        /// <param name="serviceAgent"><see cref="IServiceAgent"/> instance used to connect to back-end services.</param>
        /// <param name="profileService"><see cref="IProfileService"/> instance used to get current end user profile information.</param>
        /// <param name="navigationService"><see cref="INavigationService"/> instance used to navigate to views.</param>
        /// <param name="alertService"><see cref="IAlertService"/> instance used for displaying local device warnings.</param>
        [ImportingConstructor]
        public AboutViewModel(
            IRegionManager regionManager,
            IEventAggregator eventAggregator,
            IServiceAgent serviceAgent,
            IProfileService profileService,
            INavigationService navigationService,
            IAlertService alertService)
            : base(regionManager, eventAggregator, serviceAgent, profileService)
        {
            UpdateVersionState = UpdateVersionStateNames.NotAvailable;
            // Opens the download address only when the resource holds a well-formed absolute URI.
            // A bad value or a failure of Process.Start is logged at debug level and never
            // rethrown to the view.
            UpdateLinkCommand = new DelegateCommand(() =>
            {
                try
                {
                    if (!string.IsNullOrWhiteSpace(Resources.Settings_AboutView_DownloadUrl) &&
                        Uri.IsWellFormedUriString(Resources.Settings_AboutView_DownloadUrl,
                            UriKind.Absolute))
                    {
                        Process.Start(Resources.Settings_AboutView_DownloadUrl);
                    }
                    else
                    {
                        if (Log.IsDebugEnabled)
                        {
                            Log.Debug("UpdateLinkCommand - Invalid Uri specified: '" +
                                      Resources.Settings_AboutView_DownloadUrl + "'");
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (Log.IsDebugEnabled)
                    {
                        Log.Debug($"UpdateLinkCommand - Failed: {ex}");
                    }
                }
            }, () => true);

            // Uses the same guard and logging as the update link, applied to the privacy statement
            // address.
            PrivacyStatementLinkCommand = new DelegateCommand(() =>
            {
                try
                {
                    if (!string.IsNullOrWhiteSpace(Resources.Settings_AboutView_PrivacyStatementUrl) &&
                        Uri.IsWellFormedUriString(Resources.Settings_AboutView_PrivacyStatementUrl,
                            UriKind.Absolute))
                    {
                        Process.Start(Resources.Settings_AboutView_PrivacyStatementUrl);
                    }
                    else
                    {
                        if (Log.IsDebugEnabled)
                        {
                            Log.Debug("PrivacyStatementLinkCommand - Invalid Uri specified: '" +
                                      Resources.Settings_AboutView_PrivacyStatementUrl + "'");
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (Log.IsDebugEnabled)
                    {
                        Log.Debug($"PrivacyStatementLinkCommand - Failed: {ex}");
                    }
                }
            }, () => true);
        }

        public Version CurrentProductVersion
        {
            get { return _currentProductVersion; }
            protected set
            {
                // VersionString is built from this value, so its name is passed here to be raised
                // along with the property itself; the bitness name is raised as well.
                SetProperty("CurrentProductVersion", ref _currentProductVersion, value, "IsCurrentProductVersion32Bit", "VersionString");
            }
        }

        public string VersionString
            => $"{Resources.Settings_AboutView_Version} {CurrentProductVersion} {(IsCurrentProductVersion32Bit ? Resources.Settings_AboutView_32Bit : Resources.Settings_AboutView_64Bit)} {(IsFipsEnabled ? Resources.Settings_AboutView_FipsCompliantText : string.Empty)}";

        /// <summary>
        /// Describes the running process, not the installed product, so a 32-bit host reports
        /// 32-bit.
        /// </summary>
        public bool IsCurrentProductVersion32Bit => !Environment.Is64BitProcess;

        /// <summary>
        /// Queried again on every read; the result is not cached.
        /// </summary>
        public bool IsFipsEnabled => Win32.IsFipsEnabled();

        public LatestVersion LatestVersion
        {
            get { return _latestVersion; }
            set
            {
                SetProperty(ref _latestVersion, value);
            }
        }

        public bool IsCheckingNewVersion
        {
            get { return _isCheckingNewVersion; }
            protected set { SetProperty(ref _isCheckingNewVersion, value); }
        }

        public UpdateVersionStateNames UpdateVersionState
        {
            get { return _updateVersionState; }
            set { SetProperty(ref _updateVersionState, value); }
        }

        public ICommand UpdateLinkCommand { get; }

        public ICommand PrivacyStatementLinkCommand { get; }

        /// <summary>
        /// The version is read first so that ServiceAgentNotification compares against a current
        /// value. The subscription is made only after the initial query has finished, so this
        /// handler does not see notifications pushed during that query. When the service agent is
        /// not initialised, no check runs and UpdateVersionState is left unchanged.
        /// </summary>
        protected override async void OnNavigatedTo(NavigationContext navigationContext)
        {
            CurrentProductVersion = GetCurrentProductVersion();

            if (Service.IsInstanceInitialised)
            {
                await GetLatestVersionAsync();

                Service.Instance.Notification += ServiceAgentNotification;
            }
        }

        /// <summary>
        /// Calls down to the service agent to provide the current product version. Will return the executing assembly's version if any error occurs.
        /// </summary>
        /// <returns>Version instance reflecting the current product version.</returns>
        protected Version GetCurrentProductVersion()
        {
            // Falls through to the assembly version in three cases: the service agent is not
            // initialised, its version string does not parse, or reading it throws.
            try
            {
                if (Service.IsInstanceInitialised)
                {
                    Version currentProductVersion;

                    if (!Version.TryParse(Service.Instance.InstalledProductVersionString, out currentProductVersion))
                    {
                        if (Log.IsDebugEnabled)
                        {
                            Log.Debug("GetCurrentProductVersion() - Could not parse '" +
                                      Service.Instance.InstalledProductVersionString + "' into a System.Version.");
                        }
                    }
                    else
                    {
                        return currentProductVersion;
                    }
                }
            }
            catch (Exception ex)
            {
                if (Log.IsDebugEnabled)
                {
                    Log.Debug($"GetCurrentProductVersion() - ERROR: {ex}.");
                }
            }

            // Returns the version of the assembly that contains this class.
            return Assembly.GetExecutingAssembly().GetName().Version;
        }

        protected override void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Hides the checking state even if a background query is still running; that query's
            // result can still arrive and set the properties.
            IsCheckingNewVersion = false;

            if (Service.IsInstanceInitialised)
            {
                Service.Instance.Notification -= ServiceAgentNotification;
            }
        }

        protected Task GetLatestVersionAsync()
        {
            // Both are set on the caller's thread before the query starts, so the page shows an
            // empty result and the checking state at once.
            LatestVersion = null;
            IsCheckingNewVersion = true;

            // Run the service agent's GetLatestVersion() in another thread, as it may take some time to respond
            return Task.Run(() =>
            {
                if (Log.IsDebugEnabled)
                {
                    Log.Debug("AboutViewModel.GetLatestVersion()...");
                }

                try
                {
                    // A null result or an exception from this call ends with NotAvailable.
                    // Exceptions are caught here, so they do not reach the await in OnNavigatedTo.
                    var result = Service.Instance.GetLatestVersion();

                    if (result == null)
                    {
                        if (Log.IsDebugEnabled)
                        {
                            Log.Debug("AboutViewModel.GetLatestVersion() - Service returned: <null>");
                        }

                        UpdateVersionState = UpdateVersionStateNames.NotAvailable;
                    }
                    else
                    {
                        if (Log.IsDebugEnabled)
                        {
                            Log.Debug("AboutViewModel.GetLatestVersion() - Service returned: " + result.Version);
                        }

                        // Reuse the response from a request originating from Outlook -> service agent -> service
                        ServiceAgentNotification(new Notification
                        {
                            Data = result,
                            Type = NotificationType.NewUpdateAvailable
                        });
                    }
                }
                catch (Exception ex)
                {
                    if (Log.IsDebugEnabled)
                    {
                        Log.Debug($"AboutViewModel.GetLatestVersion() - Exception: {ex}");
                    }

                    UpdateVersionState = UpdateVersionStateNames.NotAvailable;
                }

                // Reached after the success branch and the failure branches alike.
                IsCheckingNewVersion = false;
            });
        }

        protected void ServiceAgentNotification(Notification notification)
        {
            // Other notification types are ignored. When Data is not a LatestVersion, only
            // IsCheckingNewVersion changes.
            if (notification.Type == NotificationType.NewUpdateAvailable)
            {
                var data = notification.Data as LatestVersion;

                IsCheckingNewVersion = false;

                if (data != null)
                {
                    if (string.IsNullOrWhiteSpace(data.Version))
                    {
                        if (Log.IsDebugEnabled)
                        {
                            Log.Debug("OnNewUpdateAvailable(...) - LatestVersion.Version string is invalid: '" +
                                      data.Version + "'");
                        }

                        // An empty or whitespace version leaves UpdateVersionState at its previous
                        // value.
                        return;
                    }

                    Version latestProductVersion;

                    // On failure TryParse sets latestProductVersion to null, which the check below
                    // treats as no update; LatestVersion then keeps its previous value.
                    if (!Version.TryParse(data.Version, out latestProductVersion))
                    {
                        if (Log.IsDebugEnabled)
                        {
                            Log.Debug("OnNewUpdateAvailable() - Could not parse '" + data.Version +
                                      "' into System.Version.");
                        }
                    }
                    else
                    {
                        LatestVersion = data;
                    }

                    if ((latestProductVersion == null) ||
                        (CurrentProductVersion >= latestProductVersion))
                    {
                        UpdateVersionState = UpdateVersionStateNames.NoUpdate;
                    }
                    else
                    {
                        UpdateVersionState = UpdateVersionStateNames.NewerVersionAvailable;
                    }
                }
            }
        }

        /// <summary>
        /// Releases nothing; the notification handler is removed in OnNavigatedFrom instead.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
        }
    }
}
