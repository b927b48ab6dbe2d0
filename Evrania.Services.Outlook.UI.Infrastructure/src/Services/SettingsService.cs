/*
 * Holds the add-in's user settings and applies its colour theme. Initialise reads each setting
 * from the service agent, mostly falling back to a known default when the stored text is blank,
 * builds the SettingsModel, and copies the user-editable part into EditableSettingsData through
 * SetContext. The Save command on that editable copy runs SavePreferencesAsync, which moves edited
 * values into SettingsData, writes them through the service agent, and reloads the theme when it
 * changed. LoadTheme runs on the WPF dispatcher, fetches a branding set once the service is ready,
 * derives blended colours and replaces the application's merged resource dictionaries. One
 * cancellation token source is shared by branding fetches and saves, and Dispose cancels it.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using Evrania.Logging;
using Evrania.Services.Outlook.Extension.Common;
using Evrania.Services.Outlook.UI.Controls.Converters;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Windows.Interfaces.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Threading;
using System.Threading.Tasks;
using Evrania.Services.Outlook.UI.Infrastructure.Extensions;

namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    /// <summary>
    /// MEF shares one instance per container, so every importer of ISettingsService sees the same
    /// SettingsData and EditableSettingsData.
    /// </summary>
    [Export(typeof(ISettingsService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SettingsService: BindableBase, ISettingsService
    {
        #region Constructors

        [ImportingConstructor]
        public SettingsService(IRegionManager regionManager, IEventAggregator eventAggregator, IServiceAgent serviceAgent)
        {
            ServiceAgent = serviceAgent;
            SettingsData = new SettingsModel();
            EditableSettingsData = new EditableSettingsDataViewModel();
            // CanExecuteSave disables Save while nothing has changed or while a save is running.
            EditableSettingsData.Save = new DelegateCommand(ExecuteSave, CanExecuteSave);
            // Any property change on the editable copy re-queries CanExecuteSave, so the command's
            // enabled state follows IsChanged and ContainerState.
            EditableSettingsData.PropertyChanged += (obj, args) => { ((DelegateCommand)EditableSettingsData.Save).RaiseCanExecuteChanged(); };
            // This model replaces the empty one built a few lines above. It supplies the values
            // used until Initialise succeeds, including the Light theme value that LoadTheme
            // applies when Initialise returns early.
            SettingsData = new SettingsModel(true, PanePositionNames.None, true,ArchiveFolderAspectNames.Live, false, ArchiveFolderAspectNames.Full, false, false, ColorThemeNames.Light, false, false, false, false);
        }

        #endregion


        #region Fields

        private static readonly ILog Log = Logging.Log.Default.GetLogger<SettingsService>();
        /// <summary>
        /// Set only after Initialise has read every setting and called SetContext without an
        /// exception, so a failed run lets a later call try again.
        /// </summary>
        private bool _isInitialised;
        private ISettingsModel _settingsData;
        private IEditableSettingsDataViewModel _editableSettingsData;
        /// <summary>
        /// Pack URI of the Styles folder in the Core module assembly; both the theme colour
        /// dictionary and the base dictionaries are resolved below it.
        /// </summary>
        private const string ResourceBaseUri = "pack://application:,,,/Evrania.Services.Outlook.UI.Modules.Core;component/Styles";
        #endregion

        #region Properties

        /// <summary>
        /// Set once a branding fetch finishes without throwing, even when no prefix or no branding
        /// came back; ResetTheme clears it so the service is asked again.
        /// </summary>
        private bool _brandingSetChecked;
        /// <summary>
        /// Theme last applied by LoadTheme. It is null until a load completes, and again after
        /// ResetTheme, so that LoadTheme does not skip its work.
        /// </summary>
        ColorThemeNames? _appliedTheme;
        /// <summary>
        /// Shared by the branding requests in LoadTheme and by saves from ExecuteSave; Dispose
        /// cancels it, which stops both.
        /// </summary>
        readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

        /// <summary>
        /// Loaded in this order, after the colour dictionary, on every theme load.
        /// </summary>
        private readonly string[] _resourceFilesDictionary = {
            "BaseResources.xaml",
            "BaseControls.xaml"
        };
        /// <summary>
        /// Short-circuit evaluation keeps Instance from being read before the agent reports that it
        /// is initialised.
        /// </summary>
        private bool IsServiceReady => ServiceAgent.IsInstanceInitialised && ServiceAgent.Instance.IsServiceFunctional;
        private bool CanCheckBrandingSet => IsServiceReady && !_brandingSetChecked;
        private bool IsBrandingSetChecked => _brandingSetChecked;

        /// <summary>
        /// True only when the service is ready and settings have not yet been read successfully.
        /// </summary>
        private bool CanInitialised => IsServiceReady && !_isInitialised;
        public bool IsInitialised => _isInitialised;

        private IServiceAgent ServiceAgent { get; set; }

        public ISettingsModel SettingsData
        {
            get { return _settingsData; }
            set { SetProperty(ref _settingsData, value); }
        }
        public IEditableSettingsDataViewModel EditableSettingsData
        {
            get { return _editableSettingsData; }
            set { SetProperty(ref _editableSettingsData, value); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reads every stored setting once the service is ready, turning blank values into known
        /// defaults, then builds SettingsData and the editable copy. It always ends by scheduling a
        /// theme load, whether it succeeds or not.
        /// </summary>
        public void Initialise(object data = null)
        {
            // Returns early when the service is not ready or the settings were already read. The
            // theme is still scheduled, so the constructor defaults or the current settings get
            // applied.
            if (!CanInitialised || IsInitialised)
            {
                // The task is not awaited; LoadTheme moves itself onto the dispatcher.
                Task.Run(async () =>{ await LoadTheme();});
                return;
            }

            try
            {
                var theme = ServiceAgent.Instance.GetSetting(KnownSetting.PreventLookAndFeelUpdate, true);
                bool preventLookAndFeelUpdate;
                // bool.TryParse leaves false in the out value for text that is not a boolean, so
                // unreadable text reads as false rather than as the known default.
                if (string.IsNullOrWhiteSpace(theme))
                { preventLookAndFeelUpdate = KnownSetting.PreventLookAndFeelUpdate.DefaultValue; }
                else
                { bool.TryParse(theme, out preventLookAndFeelUpdate); }

                var hold = ServiceAgent.Instance.GetSetting(KnownSetting.PreventHoldNotificationUpdate, true);
                bool preventHoldNotificationUpdate;
                if (string.IsNullOrWhiteSpace(hold))
                { preventHoldNotificationUpdate = KnownSetting.PreventHoldNotificationUpdate.DefaultValue; }
                else
                { bool.TryParse(hold, out preventHoldNotificationUpdate); }

                var messageViewCanSwitchValue = ServiceAgent.Instance.GetSetting(KnownSetting.MessageViewCanSwitch.Name);
                var folderViewCanSwitchValue = ServiceAgent.Instance.GetSetting(KnownSetting.FolderViewCanSwitch.Name);

                var folderViewDefaultValue = ServiceAgent.Instance.GetSetting(KnownSetting.FolderViewDefault.Name);
                var messageViewDefaultValue = ServiceAgent.Instance.GetSetting(KnownSetting.MessageViewDefault.Name);

                // Convert.ToBoolean throws FormatException for non-boolean text. The catch below
                // then logs the error, and the service stays uninitialised.
                var folderViewEnableSwitchToggle = string.IsNullOrWhiteSpace(folderViewCanSwitchValue) ? KnownSetting.FolderViewCanSwitch.DefaultValue : Convert.ToBoolean(folderViewCanSwitchValue);
                var messageViewEnableSwitchToggle = string.IsNullOrWhiteSpace(messageViewCanSwitchValue) ? KnownSetting.MessageViewCanSwitch.DefaultValue : Convert.ToBoolean(messageViewCanSwitchValue);

                if (string.IsNullOrWhiteSpace(folderViewDefaultValue))
                {
                    folderViewDefaultValue = KnownSetting.FolderViewDefault.DefaultValue;
                }
                ArchiveFolderAspectNames folderViewDefaultArchiveFolderAspect;
                // The parse is case-insensitive. For unknown text, the out value is the enum's
                // zero value, not the known default.
                Enum.TryParse(folderViewDefaultValue, true, out folderViewDefaultArchiveFolderAspect);

                if (string.IsNullOrWhiteSpace(messageViewDefaultValue))
                {
                    messageViewDefaultValue = KnownSetting.MessageViewDefault.DefaultValue;
                }
                ArchiveFolderAspectNames messageViewDefaultArchiveFolderAspect;
                Enum.TryParse(messageViewDefaultValue, true, out messageViewDefaultArchiveFolderAspect);

                // Derived rather than read: the value is the inverse of PreventLookAndFeelUpdate.
                var preventMessageViewsHighlightTokens = !preventLookAndFeelUpdate;

                var panePositionValue = ServiceAgent.Instance.GetSetting(KnownSetting.PreviewPanePosition);
                PanePositionNames panePositionValueNames;
                if (string.IsNullOrWhiteSpace(panePositionValue))
                {
                    panePositionValueNames = KnownSetting.PreviewPanePosition.DefaultValue;
                }
                else
                {
                    // As above, unknown text leaves the zero value of PanePositionNames.
                    Enum.TryParse(panePositionValue, true, out panePositionValueNames);
                }

                var messageViewHighlightTokensValue = ServiceAgent.Instance.GetSetting(KnownSetting.MessageViewEnableHighlightTokens.Name);
                bool messageViewEnableHighlightTokens;
                if (string.IsNullOrWhiteSpace(messageViewHighlightTokensValue))
                {
                    messageViewEnableHighlightTokens = KnownSetting.MessageViewEnableHighlightTokens.DefaultValue;
                }
                else
                {
                    bool.TryParse(messageViewHighlightTokensValue, out messageViewEnableHighlightTokens);
                }
                // Stays false unless the on-hold option is allowed and a stored value says
                // otherwise.
                var suppressOnHoldNotification = false;
                var environment = ServiceAgent?.Instance?.Environment;
                var notificationLevel = environment?.RawOptions?["NotificationLevel"];
                // A missing level counts as 0. Convert.ToInt16 throws on non-numeric text or
                // values outside -32768 to 32767, which ends initialisation through the catch.
                var levelValue = !string.IsNullOrWhiteSpace(notificationLevel) ? Convert.ToInt16(notificationLevel) : 0;
                const int clientControlledPreferencesIndex = 3;
                // Example: NotificationLevel "3" gives 3, so the option may be offered. "2" leaves
                // both the permission and the suppression false, and nothing further is read.
                var canDisabledOnHoldNotification = levelValue >= clientControlledPreferencesIndex;
                if (canDisabledOnHoldNotification)
                {
                    // A null capabilities result leaves the permission as decided by the level;
                    // otherwise the named capability must also be enabled.
                    var part = ServiceAgent?.Instance?.GetCapabilities(null);
                    if (part != null)
                    {
                        canDisabledOnHoldNotification = part.IsEnabled("Gateway.OnHoldItems.Personal");
                    }
                    if (canDisabledOnHoldNotification)
                    {
                        var holdNotificationValue = ServiceAgent.Instance.GetSetting(KnownSetting.OnHoldItemsIgnoreNotifications);
                        if (string.IsNullOrWhiteSpace(holdNotificationValue))
                        {
                            suppressOnHoldNotification = KnownSetting.OnHoldItemsIgnoreNotifications.DefaultValue;
                        }
                        else
                        {
                            bool.TryParse(holdNotificationValue, out suppressOnHoldNotification);
                        }
                    }
                    // Applied after the stored suppression value was read, so a locked option
                    // still reports the stored choice. Its Can flag is false, however, and
                    // SavePreferencesAsync then neither copies nor writes it.
                    canDisabledOnHoldNotification &= !preventHoldNotificationUpdate;
                }

                // The tracking permission and the tracking choice are read independently;
                // SavePreferencesAsync only copies and writes the choice while the permission is
                // true.
                var canDisableTrackingValue = ServiceAgent.Instance.GetSetting(KnownSetting.CanDisableTracking.Name, bool.FalseString);
                bool canDisableTracking;
                if (string.IsNullOrWhiteSpace(canDisableTrackingValue))
                {
                    canDisableTracking = KnownSetting.CanDisableTracking.DefaultValue;
                }
                else
                {
                    bool.TryParse(canDisableTrackingValue, out canDisableTracking);
                }

                var disableTrackingValue = ServiceAgent.Instance.GetSetting(KnownSetting.DisableTracking.Name, bool.FalseString);
                bool disableTracking;
                if (string.IsNullOrWhiteSpace(disableTrackingValue))
                {
                    disableTracking = KnownSetting.DisableTracking.DefaultValue;
                }
                else
                {
                    bool.TryParse(disableTrackingValue, out disableTracking);
                }

                var themeValue = ServiceAgent.Instance.GetSetting(KnownSetting.Theme);
                ColorThemeNames selectedTheme;
                if (string.IsNullOrWhiteSpace(themeValue))
                {
                    selectedTheme = KnownSetting.Theme.DefaultValue;
                }
                else
                {
                    Enum.TryParse(themeValue, true, out selectedTheme);
                }

                // Example: with PreventLookAndFeelUpdate false and theme Dark, the theme can
                // change; with theme None it cannot, whatever the lock says.
                var canChangeTheme = !preventLookAndFeelUpdate && selectedTheme != ColorThemeNames.None;
                // Arguments are positional and must follow the constructor's parameter order; a
                // swapped pair of same-typed booleans would compile silently.
                SettingsData = new SettingsModel(preventMessageViewsHighlightTokens, panePositionValueNames, folderViewEnableSwitchToggle, folderViewDefaultArchiveFolderAspect, messageViewEnableSwitchToggle, messageViewDefaultArchiveFolderAspect, messageViewEnableHighlightTokens, canChangeTheme, selectedTheme, canDisabledOnHoldNotification, suppressOnHoldNotification, canDisableTracking, disableTracking);

                // Runs before _isInitialised is set, so a failure while copying also leaves
                // initialisation open for a retry.
                SetContext();

                _isInitialised = true;
            }
            catch (Exception e)
            {
                if (Log.IsErrorEnabled)
                {
                    Log.Error("The Initialisation of the settings service failed.", e);
                }
            }
            finally
            {
                // Runs after success or failure, so some theme is applied even when settings could
                // not be read.
                Task.Run(async () =>{ await LoadTheme();});
            }
        }

        /// <summary>
        /// Copies the edited values into SettingsData and writes every setting through the service
        /// agent when the model reports changes. Afterwards it marks both objects clean and reloads
        /// the theme if the theme value differed.
        /// </summary>
        public async Task SavePreferencesAsync(CancellationToken cancellationToken)
        {
            var themeHasChanged = false;

            cancellationToken.ThrowIfCancellationRequested();

            // Only the user-editable fields are copied here; tree and list aspects reach
            // SettingsData through ToggleAspect instead.
            if (EditableSettingsData.IsChanged)
            {
                SettingsData.ReadingPanePosition = EditableSettingsData.ReadingPanePosition;
                if (SettingsData.Theme != EditableSettingsData.Theme)
                {
                    themeHasChanged = true;
                }
                SettingsData.Theme = EditableSettingsData.Theme;
                // Guarded copies keep a locked option from taking an edited value.
                if (SettingsData.CanDisabledOnHoldItemsNotification)
                {
                    SettingsData.DisabledOnHoldItemsNotification = EditableSettingsData.DisabledOnHoldItemsNotification;
                }
                if (SettingsData.CanDisableTracking)
                {
                    SettingsData.DisableTracking = EditableSettingsData.DisableTracking;
                }
            }
            
            // When the model reports changes, every setting is written, not only the ones that
            // changed.
            if (SettingsData.IsChanged)
            { 
                // While the state is Saving, CanExecuteSave returns false.
                EditableSettingsData.ContainerState = EditableSettingsContainerStateNames.Saving;
                
                // Enum values are stored through ToEnumXmlValue and booleans through ToString
                // ("True" or "False"). Initialise parses both back case-insensitively.
                ServiceAgent.Instance.SetSetting(KnownSetting.PreviewPanePosition.Name, SettingsData.ReadingPanePosition.ToEnumXmlValue());
                ServiceAgent.Instance.SetSetting(KnownSetting.Theme.Name, SettingsData.Theme.ToEnumXmlValue());
                ServiceAgent.Instance.SetSetting(KnownSetting.FolderViewCanSwitch.Name, SettingsData.CanToggleTreeAspect.ToString());
                ServiceAgent.Instance.SetSetting(KnownSetting.FolderViewDefault.Name, SettingsData.TreeAspect.ToEnumXmlValue());
                ServiceAgent.Instance.SetSetting(KnownSetting.MessageViewCanSwitch.Name, SettingsData.CanToggleListAspect.ToString());
                ServiceAgent.Instance.SetSetting(KnownSetting.MessageViewDefault.Name, SettingsData.ListAspect.ToEnumXmlValue());
                if (SettingsData.CanDisabledOnHoldItemsNotification)
                {
                  ServiceAgent.Instance.SetSetting(KnownSetting.OnHoldItemsIgnoreNotifications.Name, SettingsData.DisabledOnHoldItemsNotification.ToString());
                }
                if (SettingsData.CanDisableTracking)
                {
                    ServiceAgent.Instance.SetSetting(KnownSetting.DisableTracking.Name, SettingsData.DisableTracking.ToString());
                }

                // A cancellation here comes after all writes. It leaves ContainerState at Saving
                // and skips AcceptChanges, and ExecuteSave swallows the exception.
                cancellationToken.ThrowIfCancellationRequested();

                // The state returns to Loaded before AcceptChanges, so the re-query below sees a
                // clean, non-saving copy and disables Save.
                EditableSettingsData.ContainerState = EditableSettingsContainerStateNames.Loaded;
                EditableSettingsData.AcceptChanges();
                SettingsData.AcceptChanges();

                ((DelegateCommand)EditableSettingsData.Save).RaiseCanExecuteChanged();

                cancellationToken.ThrowIfCancellationRequested();
                // themeHasChanged was computed before Theme was overwritten, so the reload runs
                // only when the selection really differed.
                if (themeHasChanged)
                {
                    await ResetTheme();
                }
            }
            else
            {
                // No stored value changed, so nothing is written; the editable copy is only marked
                // clean.
                EditableSettingsData.ContainerState = EditableSettingsContainerStateNames.Loaded;
                EditableSettingsData.AcceptChanges();
                ((DelegateCommand)EditableSettingsData.Save).RaiseCanExecuteChanged();
            }
        }
        /// <summary>
        /// Clears both guards that make LoadTheme return early, so the next load rebuilds the
        /// resources and, if the service is ready, asks for branding again.
        /// </summary>
        public async Task ResetTheme()
        {
            _appliedTheme = null;
            _brandingSetChecked = false;
            await LoadTheme();
        }

        /// <summary>
        /// Builds the colour dictionary for the current theme or for a branding set and installs it
        /// with the base dictionaries at application level. It records the theme as applied only
        /// when every step succeeded.
        /// </summary>
        public async Task LoadTheme()
        {
            // Merged dictionaries must be changed on the UI thread, so calls from Task.Run are
            // marshalled through the dispatcher.
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                // Awaiting the DispatcherOperation yields the inner Task without awaiting it. This
                // call may therefore return before the dispatched load has finished.
                await Application.Current.Dispatcher.InvokeAsync(LoadTheme);
                return;
            }
            

            ColorThemeNames selectedTheme = SettingsData.Theme;
            // Skips work only when a theme was applied and branding was checked. While the service
            // is not ready, each call rebuilds the resources.
            if (_appliedTheme.HasValue && IsBrandingSetChecked)
            {
                return;
            }

            var themeLoaded = false;
            try
            {

                IList<BrandingItem> results = null;
                // The service is asked at most once until ResetTheme clears the flag.
                if (CanCheckBrandingSet)
                {
                    try
                    {
                        // A blank prefix means no branding set exists, and results stays null.
                        var prefix = await ServiceAgent.Instance.GetBrandingSetPrefixAsync(_cancellationTokenSource.Token);
                        if (!string.IsNullOrWhiteSpace(prefix))
                        {
                            results = await ServiceAgent.Instance.GetBrandingAsync(prefix, _cancellationTokenSource.Token);
                            if (results == null && Log.IsErrorEnabled)
                            {
                                Log.Error("The retrieved branding set from the service is empty or incorrect, switching to Default.");
                            }
                        }

                        // This line is also reached when the prefix is blank or branding came back
                        // null. An exception skips it, so a later call asks again.
                        _brandingSetChecked = true;
                    }
                    catch (Exception ex)
                    {
                        if (Log.IsErrorEnabled)
                        {
                            Log.Error("Retrieval of the branding set from the service has failed.", ex);
                        }
                    }
                }
                else if (Log.IsErrorEnabled)
                {
                    Log.Error("Retrieval of the branding set from the service has failed because the service agent is not yet initialized. Loading default Theme.");
                }

                // A branding set uses the Themes/None colour dictionary as its base.
                if (results != null)
                {
                    selectedTheme = ColorThemeNames.None; //Branding set is available, load branded theme
                }
                else if (selectedTheme == ColorThemeNames.None)
                {
                    selectedTheme = SettingsData.Theme;
                }

                // Only ever lowered here: once branding was applied, CanChangeTheme stays false
                // until Initialise builds a new model.
                SettingsData.CanChangeTheme = SettingsData.CanChangeTheme && selectedTheme != ColorThemeNames.None;

                // Example: with theme Light, the source ends in Styles/Themes/Light/Colors.xaml.
                var colors = new ResourceDictionary { Source = new Uri($"{ResourceBaseUri}/Themes/{selectedTheme}/Colors.xaml", UriKind.RelativeOrAbsolute) };


                // Without branding, the four base colours are read from the theme dictionary and
                // sent through the same loop, which parses their string form back into Color
                // values. A missing key makes ToString throw, and the whole load fails.
                if (results == null)// Non branding (default)
                {
                    BrandingItem[] branding = {
                        new BrandingItem { Key = "BRAND_COLOUR", Name = colors["BrandColor"].ToString() },
                        new BrandingItem { Key = "MENU_BACK_COLOUR", Name = colors["BackgroundColor"].ToString() },
                        new BrandingItem { Key = "MENU_TEXT_COLOUR", Name = colors["ForegroundColor"].ToString() },
                        new BrandingItem { Key = "HIGHLIGHT_COLOUR", Name = colors["HighlightColor"].ToString() }
                    };
                    results = branding;
                }
                // Keys not listed in the switch are ignored.
                foreach (var item in results)
                {
                    switch (item.Key)
                    {
                        case "COMPANY_DISPLAY_NAME":
                            colors.AddOrReplace("ApplicationName", item.Name);
                            break;
                        case "MPP_DISCLAIMER_TITLE":
                            colors.AddOrReplace("DisclaimerTitle", item.Name);
                            break;
                        case "MPP_DISCLAIMER_BODY":
                            colors.AddOrReplace("DisclaimerBody", item.Name);
                            break;
                        case "MPP_MAINPAGE_LOGO_ID":
                            // new Uri throws on a null or relative Link, which aborts the whole
                            // load through the outer catch.
                            colors.AddOrReplace("ExpandedCompanyLogo", new BitmapImage(new Uri(item.Link)));
                            break;
                        case "MOBILEICON_LOGO_ID":
                            colors.AddOrReplace("CollapsedCompanyLogo", new BitmapImage(new Uri(item.Link)));
                            break;
                        // Add colors from Branding
                        case "BRAND_COLOUR":
                            // ColorConverter accepts forms such as "#FF0000" or named colours;
                            // unparseable text throws and ends the load.
                            colors.AddOrReplace("BrandColor", (Color)ColorConverter.ConvertFromString(item.Name));
                            break;
                        case "MENU_BACK_COLOUR":
                            colors.AddOrReplace("BackgroundColor", (Color)ColorConverter.ConvertFromString(item.Name));
                            break;
                        case "MENU_TEXT_COLOUR":
                            colors.AddOrReplace("ForegroundColor", (Color)ColorConverter.ConvertFromString(item.Name));
                            break;
                        case "HIGHLIGHT_COLOUR":
                            colors.AddOrReplace("HighlightColor", (Color)ColorConverter.ConvertFromString(item.Name));
                            break;
                    }
                }


                // Add the blending colour
                colors.AddOrReplace("BackgroundColor20Lighter", Blend(colors, "BackgroundColor", "BackgroundLightBlendColor", 0.8f));
                // These blends run after the branding loop, so they derive from the final base
                // colours. Every blend key, such as BackgroundLightBlendColor, must come from the
                // theme's Colors.xaml, because branding never supplies them.
                colors.AddOrReplace("BackgroundColor70Lighter", Blend(colors, "BackgroundColor", "BackgroundLightBlendColor", 0.3f));
                colors.AddOrReplace("BackgroundColor10Darker", Blend(colors, "BackgroundColor", "BackgroundDarkBlendColor", 0.1f));
                colors.AddOrReplace("BackgroundColor16Darker", Blend(colors, "BackgroundColor", "BackgroundDarkBlendColor", 0.16f));
                colors.AddOrReplace("BackgroundColor18Darker", Blend(colors, "BackgroundColor", "BackgroundDarkBlendColor", 0.18f));
                colors.AddOrReplace("BackgroundColor26Darker", Blend(colors, "BackgroundColor", "BackgroundDarkBlendColor", 0.26f));

                // BackgroundColor is the base here, and the ratio is passed to Lerp towards
                // ForegroundColor; for example, ForegroundColor40 uses 0.4.
                colors.AddOrReplace("ForegroundColor15", Blend(colors, "BackgroundColor", "ForegroundColor", 0.15f));
                colors.AddOrReplace("ForegroundColor25", Blend(colors, "BackgroundColor", "ForegroundColor", 0.25f));
                colors.AddOrReplace("ForegroundColor40", Blend(colors, "BackgroundColor", "ForegroundColor", 0.4f));
                colors.AddOrReplace("ForegroundColor70", Blend(colors, "BackgroundColor", "ForegroundColor", 0.7f));
                colors.AddOrReplace("ForegroundColor20Darker", Blend(colors, "ForegroundColor", "ForegroundDarkBlendColor", 0.2f));
                colors.AddOrReplace("ForegroundColor40Darker", Blend(colors, "ForegroundColor", "ForegroundDarkBlendColor", 0.4f));
                colors.AddOrReplace("ForegroundColor60Darker", Blend(colors, "ForegroundColor", "ForegroundDarkBlendColor", 0.6f));

                // The ratios are passed to Lerp unchanged; for example, HighlightColor8Lighter
                // uses 0.92 towards HighlightLightBlendColor.
                colors.AddOrReplace("HighlightColor8Lighter", Blend(colors, "HighlightColor", "HighlightLightBlendColor", 0.92f));
                colors.AddOrReplace("HighlightColor10Lighter", Blend(colors, "HighlightColor", "HighlightLightBlendColor", 0.9f));
                colors.AddOrReplace("HighlightColor16Lighter", Blend(colors, "HighlightColor", "HighlightLightBlendColor", 0.84f));
                colors.AddOrReplace("HighlightColor20Lighter", Blend(colors, "HighlightColor", "HighlightLightBlendColor", 0.8f));
                colors.AddOrReplace("HighlightColor24Lighter", Blend(colors, "HighlightColor", "HighlightLightBlendColor", 0.76f));
                colors.AddOrReplace("HighlightColor50Lighter", Blend(colors, "HighlightColor", "HighlightLightBlendColor", 0.5f));
                colors.AddOrReplace("HighlightColor16Darker", Blend(colors, "HighlightColor", "HighlightDarkBlendColor", 0.16f));
                colors.AddOrReplace("HighlightColor20Darker", Blend(colors, "HighlightColor", "HighlightDarkBlendColor", 0.2f));
                colors.AddOrReplace("ForegroundColor16HighlightColor", Blend(colors, "ForegroundColor", "HighlightColor", 0.16f));

                // Clear out resource 
                Application.Current.Resources.MergedDictionaries.Clear();

                //changing the dictionary at the application level, would trigger a rendering pass
                // and trigger coercion method for all dependency properties where CoerceValueCallback is specified.
                Application.Current.Resources.MergedDictionaries.Add(colors);

                // The base dictionaries are loaded afresh on each load, after the colour
                // dictionary has been added.
                foreach (var s in _resourceFilesDictionary)
                {
                    var d = new ResourceDictionary { Source = new Uri($"{ResourceBaseUri}/{s}", UriKind.RelativeOrAbsolute) };
                    Application.Current.Resources.MergedDictionaries.Add(d);
                }
                // Reached only when every step above succeeded; the finally block relies on it.
                themeLoaded = true;
            }
            catch (Exception e)
            {
                if (Log.IsErrorEnabled)
                {
                    Log.Error("LoadTheme has encountered an error preventing to complete the loading of the required resources.", e);
                }

            }
            finally
            {
                // The chosen theme is recorded as applied only when loading completed, so after a
                // failure a later call tries again. When branding was applied the stored theme
                // becomes None.
                if (themeLoaded)
                {
                    _appliedTheme = SettingsData.Theme = selectedTheme;
                }
            }
        }

        /// <summary>
        /// Flips between Live and Full for the given container when the model allows it; any other
        /// current value becomes Live. Nothing is written here, so the change is stored only by a
        /// later SavePreferencesAsync that finds SettingsData changed.
        /// </summary>
        public void ToggleAspect(ArchiveFolderAspectContainerNames container)
        {
            switch(container)
            {
                case ArchiveFolderAspectContainerNames.Tree:
                    if (SettingsData.CanToggleTreeAspect)
                    {
                        SettingsData.TreeAspect = (SettingsData.TreeAspect == ArchiveFolderAspectNames.Live ? ArchiveFolderAspectNames.Full : ArchiveFolderAspectNames.Live);
                    }
                    break;
                case ArchiveFolderAspectContainerNames.List:
                    if (SettingsData.CanToggleListAspect) { 
                        SettingsData.ListAspect = (SettingsData.ListAspect == ArchiveFolderAspectNames.Live ? ArchiveFolderAspectNames.Full : ArchiveFolderAspectNames.Live);
                    }
                    break;
            }
        }

        /// <summary>
        /// Copies the user-editable values and their permission flags from SettingsData into the
        /// editable copy. It finishes by marking the copy clean so that Save starts disabled.
        /// </summary>
        public void SetContext()
        {
            // The Loading state brackets the copy so that listeners can tell this bulk update from
            // user edits.
            EditableSettingsData.ContainerState = EditableSettingsContainerStateNames.Loading;

            EditableSettingsData.CanChangeTheme = SettingsData.CanChangeTheme;
            EditableSettingsData.Theme = SettingsData.Theme;
            EditableSettingsData.CanChangeReadingPanePosition = SettingsData.CanChangeReadingPanePosition;
            EditableSettingsData.ReadingPanePosition = SettingsData.ReadingPanePosition;
            EditableSettingsData.CanDisabledOnHoldItemsNotification = SettingsData.CanDisabledOnHoldItemsNotification;
            EditableSettingsData.DisabledOnHoldItemsNotification = SettingsData.DisabledOnHoldItemsNotification;
            EditableSettingsData.CanDisableTracking = SettingsData.CanDisableTracking;
            EditableSettingsData.DisableTracking = SettingsData.DisableTracking;

            EditableSettingsData.ContainerState = EditableSettingsContainerStateNames.Loaded;
            // Without this step, the assignments above would count as user changes and enable
            // Save.
            EditableSettingsData.AcceptChanges();
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Only the shared cancellation token source is released; the flag chooses whether that
        /// happens.
        /// </summary>
        private void Dispose(bool disposeUnmanaged)
        {
            if (disposeUnmanaged)
            {
                // Cancelling first stops any running branding fetch or save before the source is
                // disposed.
                _cancellationTokenSource?.Cancel();
                _cancellationTokenSource?.Dispose();
            }
        }

        /// <summary>
        /// Reads two colours from the dictionary and returns the result of Lerp between them at the
        /// given ratio.
        /// </summary>
        [SuppressMessage("ReSharper", "SuspiciousTypeConversion.Global")]
        private static Color Blend(IDictionary dictionary, string baseColorName, string blendColorName, float blendingRatio)
        {
            // A missing key makes the unboxing cast throw NullReferenceException, and a non-Color
            // value makes it throw InvalidCastException; LoadTheme's catch handles both.
            Color baseColour = (Color)dictionary[baseColorName];
            Color blendColour = (Color)dictionary[blendColorName];

            return baseColour.Lerp(blendColour, blendingRatio);
        }
        
        /// <summary>
        /// Bound to the Save command, hence async void; every exception must be caught here,
        /// because nothing awaits this method.
        /// </summary>
        private async void ExecuteSave()
        {
            try
            {
                // Cancellation is swallowed without changing ContainerState. Any other error is
                // logged and marks the copy CanNotSave.
                await SavePreferencesAsync(_cancellationTokenSource.Token);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                if (Log.IsErrorEnabled)
                {
                    Log.Error($"settingsService.ExecuteSave - {e}");
                }
                EditableSettingsData.ContainerState = EditableSettingsContainerStateNames.CanNotSave;
            }
        }

        /// <summary>
        /// The null check covers the public setter that can replace the editable copy; saving also
        /// needs pending changes and no save in progress.
        /// </summary>
        private bool CanExecuteSave()
        {
            return EditableSettingsData != null
                   && EditableSettingsData.IsChanged 
                   && EditableSettingsData.ContainerState != EditableSettingsContainerStateNames.Saving;
        }
        #endregion
    }
}
