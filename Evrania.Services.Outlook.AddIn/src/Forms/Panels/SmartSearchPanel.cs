/*
 * Hosts the WPF SearchView inside an Add-in Express Outlook form through an ElementHost. The
 * constructor sets the panel up only when AddInApplication.Instance exists. The steps run in
 * order: the designer controls are built, the panel is registered with the add-in, the view model
 * is built from the located services, the view is put into the host, and the height is adjusted
 * for the Outlook version and DPI. Failures while building the view model or view are logged and
 * shown in an error window rather than thrown, so the panel can end up empty.
 */
using AddinExpress.OL;
using CommonServiceLocator;
using Evrania.Logging;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Extension;
using Evrania.Services.Outlook.Extension.WindowsApi;
using Evrania.Services.Outlook.UI.Core;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Evrania.Services.Outlook.UI.Modules.Policy.Views;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using OnlineHelpAspectId = Evrania.Services.Outlook.Extension.Help.OnlineHelpAspectId;
using DataContainerCategoryNames = Evrania.Services.Outlook.UI.Infrastructure.Models.DataContainerCategoryNames;
using ConfirmationButtons = Evrania.Services.Outlook.UI.Infrastructure.Services.ConfirmationButtons;
using IContext = Evrania.Services.Outlook.UI.Infrastructure.Models.IContext;
using IHelpContext = Evrania.Services.Outlook.UI.Infrastructure.Models.IHelpContext;
using Context = Evrania.Services.Outlook.UI.Infrastructure.Models.Context;
using HelpContext = Evrania.Services.Outlook.UI.Infrastructure.Models.HelpContext;
using WindowsDpiType = Evrania.Services.Outlook.Extension.WindowsApi.WindowsDpiInfo.WindowsDpiType;

namespace Evrania.Services.Outlook.AddIn.Forms.Panels
{
    /// <summary>
    /// SmartSearchPanel
    /// </summary>
    public class SmartSearchPanel : ADXOlForm
    {
        /// <summary>
        /// A field initializer runs before the constructor body, so logging is ready inside
        /// InitializeSmartSearchPanel.
        /// </summary>
        private readonly ILog _log = Log.Default.GetLogger<SmartSearchPanel>();

        private SearchView _wpfSearchView;
        private SearchViewModel _wpfSearchViewModel;
        private System.ComponentModel.IContainer components;
        private ElementHost smartSearchElementHostWpf;

        #region Constructor

        public SmartSearchPanel()
        {
            InitializeSmartSearchPanel();
        }

        private void InitializeSmartSearchPanel()
        {
            if (_log.IsDebugEnabled)
                _log.Debug("SmartSearchPanel: Initializing Smart Search Panel.");
            // With no instance, InitializeComponent is skipped too, so the host stays null and the
            // panel has no controls.
            if (AddInApplication.Instance == null)
            {
                if (_log.IsDebugEnabled)
                    _log.Debug("SmartSearchPanel: Skipped SmartSearchPanel initialization because the AddinApplication instance in unavailable.");
                return;
            }

            if (_log.IsDebugEnabled)
                _log.Debug("SmartSearchPanel: Initializing SmartSearchPanel Components.");
            InitializeComponent();
            if (_log.IsDebugEnabled)
                _log.Debug("SmartSearchPanel: Preparing SmartSearchPanel Double buffer.");
            if (_log.IsDebugEnabled)
                _log.Debug("SmartSearchPanel: Registering SmartSearchPanel in Addin Application Instance.");
            AddInApplication.Instance.SetSmartSearchPanel(this);
            // The view model must exist before the view is built, because the view takes it as its
            // ViewModel. If this step fails, the field stays null and the view is created with a
            // null ViewModel.
            InitializeWpfViewModel();
            InitializeWpfView();
            InitializeWindowsFormRegionSize(OutlookHelper.OutlookMajorVersion, WindowsDpiInfo.GetDpiType());

            if (_log.IsDebugEnabled)
                _log.Debug("SmartSearchPanel: SmartSearchPanel initialized");
        }

        /// <summary>
        /// Each service is initialised with null before use. The search service gets a context with
        /// the SmartSearchControl category and SmartSearchNavigation help ID before the view model
        /// is constructed with it. Any exception is logged and shown as an error titled with the
        /// Search resource.
        /// </summary>
        private void InitializeWpfViewModel()
        {
            try
            {
                if (_log.IsDebugEnabled)
                    _log.Debug("SmartSearchPanel: Initializing Profile Service.");
                var profileService = ServiceLocator.Current.GetInstance<IProfileService>();
                profileService.Initialise(null);

                if (_log.IsDebugEnabled)
                    _log.Debug("SmartSearchPanel: Initializing Connectivity Service.");
                var connectivityService = ServiceLocator.Current.GetInstance<IConnectivityService>();
                connectivityService.Initialise(null);

                if (_log.IsDebugEnabled)
                    _log.Debug("SmartSearchPanel: Initializing Search Service.");
                var searchService = BootstrapperFactory.Instance.SearchService;
                searchService.Initialise(null);

                var serviceAgent = ServiceLocator.Current.GetInstance<IServiceAgent>();
                var eventAggregator = BootstrapperFactory.Instance.EventAggregator;
                var regionManager = BootstrapperFactory.Instance.RegionManagerService;
                var searchContext = new Context
                {
                    Category = DataContainerCategoryNames.SmartSearchControl,
                    Help = new HelpContext { Id = OnlineHelpAspectId.SmartSearchNavigation }
                };

                if (_log.IsDebugEnabled)
                    _log.Debug("SmartSearchPanel: Setting initial search service context.");
                searchService.SetContext(searchContext);

                _wpfSearchViewModel = new SearchViewModel(regionManager, eventAggregator, serviceAgent, profileService, searchService);
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                    _log.Error("SmartSearchPanel: Failed to initialize WPF smart search control view model.", ex);
                BootstrapperFactory.Instance.WindowService.ShowError(Resources.Search, ex.Message);
            }
        }

        private void InitializeWpfView()
        {
            if (_log.IsDebugEnabled)
                _log.Debug("SmartSearchPanel: Initializing inspector WPF region smart search control view.");

            try
            {
                if (_log.IsDebugEnabled)
                    _log.Debug("SmartSearchPanel: Disabling IME on the outlook smart search form region.");
                // Passing IntPtr.Zero as the input context detaches the IME from both the form and
                // host windows, matching ImeMode.Disable. Reading Handle also creates the window
                // handle if it does not exist yet.
                Win32.ImmAssociateContext(Handle, IntPtr.Zero);
                Win32.ImmAssociateContext(smartSearchElementHostWpf.Handle, IntPtr.Zero);

                _wpfSearchView = new SearchView
                {
                    ViewModel = _wpfSearchViewModel,
                    IsEnabled = true,
                    Visibility = Visibility.Visible,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Stretch,
                    VerticalContentAlignment = VerticalAlignment.Stretch
                };

                // Docking to Fill makes the host follow the panel's size instead of keeping its
                // 411x24 design size.
                smartSearchElementHostWpf.Child = _wpfSearchView;
                smartSearchElementHostWpf.Dock = DockStyle.Fill;
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                    _log.Error("SmartSearchPanel: Failed to initialize WPF smart search control view.", ex);
                BootstrapperFactory.Instance.WindowService.ShowError(Resources.Search, ex.Message);
            }
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Disposes the designer container when called from Dispose, then lets the base form
        /// release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_log.IsDebugEnabled)
                _log.Debug("SmartSearchPanel: Disposing SmartSearchPanel.");

            if (disposing)
            {
                if (components != null) components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Only Outlook W15, W16 and W161 with IsDpiGreaterThan125 true change anything. For
        /// example, W16 at X150 gets Height 45 and Dpi auto-scaling, and X175 gets 55. Other
        /// versions, or a lower DPI, keep the 24-pixel designer height.
        /// </summary>
        private void InitializeWindowsFormRegionSize(OutlookVersion outlookVersion, WindowsDpiType windowsDpiType)
        {
            switch (outlookVersion)
            {
                case OutlookVersion.W15:
                case OutlookVersion.W16:
                case OutlookVersion.W161:
                    if (WindowsDpiInfo.IsDpiGreaterThan125)
                    {
                        switch (windowsDpiType)
                        {
                            case WindowsDpiType.X125:
                                this.Height = 40;
                                break;
                            case WindowsDpiType.X150:
                                this.Height = 45;
                                break;
                            case WindowsDpiType.X175:
                                this.Height = 55;
                                break;
                            // Any DPI type not listed above, including larger scales, uses 57.
                            default:
                                this.Height = 57;
                                break;
                        }

                        // Auto-scaling is switched to DPI only in this branch; otherwise the form
                        // keeps its default mode.
                        this.AutoScaleMode = AutoScaleMode.Dpi;
                    }
                    break;
                default:
                    return;
            }
        }
        #endregion

        #region Region Controls

        /// <summary>
        /// Designer-style layout puts a 411x24 host at the origin inside a 421x24 white client
        /// area. SuspendLayout and ResumeLayout(false) batch these changes without forcing an
        /// immediate layout pass.
        /// </summary>
        private void InitializeComponent()
        {
            smartSearchElementHostWpf = new ElementHost();
            SuspendLayout();
            // 
            // smartSearchElementHostWpf
            // 
            smartSearchElementHostWpf.Location = new Point(0, 0);
            smartSearchElementHostWpf.Name = "smartSearchElementHostWpf";
            smartSearchElementHostWpf.Size = new Size(411, 24);
            smartSearchElementHostWpf.TabIndex = 0;
            smartSearchElementHostWpf.Text = "Smart Search Element Host Control";
            smartSearchElementHostWpf.Child = null;
            // 
            // SmartSearchPanel
            // 
            AutoScroll = false;
            BackColor = Color.White;
            ClientSize = new Size(421, 24);
            Controls.Add(smartSearchElementHostWpf);
            ImeMode = ImeMode.Disable;
            Location = new Point(0, 0);
            Name = "SmartSearchPanel";
            Text = "SearchPanel";
            ResumeLayout(false);
        }

        #endregion
    }
}
