/*
 * Hosts a WPF secure-message status view inside an Outlook inspector form region and, just before
 * the form is shown, decides which banner mode the open mail item needs. The constructor resolves
 * services and builds the view model. The before-show handler classifies a sent MailItem as
 * secure, stubbed, both, or recalled, then assigns Mode. The Mode setter drives
 * SetupRegionInterface, which sets header text, visibility flags and the panel size. The view is
 * attached to the ElementHost only once, guarded by a flag. Later resizes come from the view
 * model's details-retrieved event, and form clicks promote attachment-view modes to their detail
 * modes.
 */
using System;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Windows.Forms.Integration;
using AddinExpress.OL;
using Microsoft.Office.Interop.Outlook;
using Evrania.Logging;
using Evrania.Services.Outlook.Framework.Mapi;
using Evrania.Services.Outlook.Framework.OOM;
using Evrania.Services.Outlook.Extension.Views;
using Evrania.Services.Outlook.Ttp;
using Evrania.Services.Outlook.UI.Core;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Evrania.Services.Outlook.UI.Modules.Policy.Views;
using Evrania.Services.Outlook.Ttp.Model;
using Evrania.Services.Windows.Interfaces.Data;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;

namespace Evrania.Services.Outlook.AddIn.Forms.Panels
{
    public class InspectorPanel : ADXOlForm, IInspectorFormRegionView
    {
        /// <summary>
        /// Panel width in pixels, used for the host control and whenever header text is shown.
        /// </summary>
        private const int DefaultWidth = 537;
        /// <summary>
        /// Collapsed panel height, used at start-up and whenever details are collapsed.
        /// </summary>
        private const int ReadModeHeight = 35;
        /// <summary>
        /// Cap on the panel height; any taller desired WPF size is clamped to this value.
        /// </summary>
        private const int ReadModeHeightExpandedMaxSize = 200;

        /// <summary>
        /// Backing field for Mode; assigning it directly skips SetupRegionInterface.
        /// </summary>
        private InspectorRegionMode _mode;
        private SecureMessageStatusView _secureMessageStatusView;
        private SecureMessageStatusViewModel _secureMessageStatusViewModel;
        /// <summary>
        /// Set only after the view is attached to the host. It stops the view from being wired
        /// twice and gates the resizing and the policy title updates.
        /// </summary>
        private bool _secureMessageStatusViewInitialized;
        /// <summary>
        /// Cached result of GetMailXSmash, fetched on the first expand click that yields a non-null
        /// value.
        /// </summary>
        private MailXSmash _mailXSmash;
        private System.ComponentModel.IContainer components;
        private ElementHost _wpfElementHost;

        private static readonly ILog Log = Logging.Log.Default.GetLogger<InspectorPanel>();

        /// <summary>
        /// InitializeComponent must run first so that _wpfElementHost exists before the WPF view is
        /// later attached to it.
        /// </summary>
        public InspectorPanel()
        {
            InitializeComponent();
            InitializeWpf();
            ADXBeforeFormShow += InspectorPanel_ADXBeforeFormShow;
        }

        /// <summary>
        /// Every assignment, even of the same value, reruns SetupRegionInterface.
        /// </summary>
        public InspectorRegionMode Mode
        {
            get => _mode;
            set
            {
                _mode = value;
                SetupRegionInterface();
            }
        }

        /// <summary>
        /// If any step throws, the error is logged and _secureMessageStatusViewModel stays null.
        /// InitializeSecureMessageStatusView and SetupRegionInterface check for that null before
        /// doing anything.
        /// </summary>
        private void InitializeWpf()
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug("CCM: Initializing inspector region for WPF secure message status view.");
            }

            try
            {
                _secureMessageStatusView = new SecureMessageStatusView();

                var serviceAgent = ServiceLocator.Current.GetInstance<IServiceAgent>();
                var eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
                var profileService = ServiceLocator.Current.GetInstance<IProfileService>();
                var regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();

                // ParentWindowHandle falls back to IntPtr.Zero when Utils is null.
                _secureMessageStatusViewModel = new SecureMessageStatusViewModel(
                    regionManager, eventAggregator, serviceAgent, profileService,
                    BootstrapperFactory.Instance.WindowService, BootstrapperFactory.Instance.AlertService,
                    BootstrapperFactory.Instance.MailMessageActionService, BootstrapperFactory.Instance.ConnectivityService)
                {
                    ParentWindowHandle = AddInApplication.Instance.Utils?.GetActiveOutlookWindowHandle() ?? IntPtr.Zero
                };

                // The view is not attached here; InitializeSecureMessageStatusView does that on
                // the first show or the first Mode change.
                _secureMessageStatusViewInitialized = false;
            }
            catch (System.Exception ex)
            {
                if (Log.IsErrorEnabled)
                {
                    Log.Error("CCM: Failed to initialize inspector region for WPF secure message status view. " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Returns early, before any mode is chosen or the view is wired, if the window is not an
        /// Inspector, the item is not a MailItem, or the mail is unsent.
        /// </summary>
        private void InspectorPanel_ADXBeforeFormShow()
        {
            // Receives the IsStubbed result below, despite its name.
            var safeMailItem = false;

            if (!(InspectorObj is Inspector inspector))
            {
                return;
            }

            var currentItem = inspector.CurrentItem;

            if (!(currentItem is MailItem mailItem))
            {
                return;
            }

            // Early return if not a sent mail item.
            if (!mailItem.Sent)
            {
                return;
            }

            using (var safemailItem = new SafeMailItem(AddInApplication.Instance.Profile, mailItem))
            {
                // A message counts as secure only when it is also in Sent Items.
                var isSecureMessage = safemailItem.IsInSentItems() && safemailItem.IsSecureMessage;
                safemailItem.IsStubbed(out safeMailItem);

                // Secure and stubbed gives SecureMessageStubbing, secure alone gives
                // SecureMessage, and stubbed alone gives Stubbed; otherwise Mode is left as it
                // was.
                if (isSecureMessage && safeMailItem)
                {
                    Mode = InspectorRegionMode.SecureMessageStubbing;
                }
                else if (isSecureMessage)
                {
                    Mode = InspectorRegionMode.SecureMessage;
                }
                else if (safeMailItem)
                {
                    Mode = InspectorRegionMode.Stubbed;
                }
            }

            // Recall status is checked only while Mode is still None, so Recalled never overrides
            // a secure or stubbed mode.
            if (Mode == InspectorRegionMode.None)
            {
                using (var safeTtpMailItem = new SafeTtpMailItem(AddInApplication.Instance.Profile, mailItem))
                {
                    var recallModeStatus = safeTtpMailItem.GetRecallMessageStatus();
                    if (recallModeStatus.IsRecalled)
                    {
                        Mode = InspectorRegionMode.Recalled;
                    }
                }
            }

            // With no mode the form is hidden, but the view is still wired below.
            if (Mode == InspectorRegionMode.None)
            {
                Hide();
            }

            InitializeSecureMessageStatusView();
        }

        /// <summary>
        /// Runs once because of the flag, and does nothing if the view model failed to build. The
        /// show handler and SetupRegionInterface both call it, whichever comes first.
        /// </summary>
        private void InitializeSecureMessageStatusView()
        {
            if (_secureMessageStatusViewInitialized || _secureMessageStatusViewModel == null)
            {
                return;
            }

            // The recall and expiry-extension actions are hidden in this region.
            _secureMessageStatusViewModel.IsRecallVisible = false;
            _secureMessageStatusViewModel.IsExtendExpiryDateVisible = false;

            _secureMessageStatusView.ViewModel = _secureMessageStatusViewModel;
            _secureMessageStatusView.IsEnabled = true;
            _secureMessageStatusView.DisableHardwareAcceleration = true;
            _secureMessageStatusView.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            _secureMessageStatusView.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
            _secureMessageStatusView.VerticalContentAlignment = System.Windows.VerticalAlignment.Stretch;
            _secureMessageStatusView.Visibility = System.Windows.Visibility.Visible;

            // Expand clicks lazily hand the message's XSmash data to the view model.
            _secureMessageStatusView.ExpandButtonClicked += ExpandButton_Clicked;

            _wpfElementHost.Child = _secureMessageStatusView;
            _wpfElementHost.Dock = System.Windows.Forms.DockStyle.Fill;

            _secureMessageStatusViewInitialized = true;
            // After this point, size changes come from the view model raising
            // SecureMessageDetailsRetrieved.
            _secureMessageStatusViewModel.SecureMessageDetailsRetrieved += SecureMessageDetailsRetrieved;
        }

        /// <summary>
        /// When expanded, fits the panel to the measured WPF height, capped at
        /// ReadModeHeightExpandedMaxSize; when collapsed, returns it to ReadModeHeight. Example: a
        /// desired height of 150 gives 150, while 260 gives 200 and also caps the view itself at
        /// 200.
        /// </summary>
        private void SecureMessageDetailsRetrieved(object sender, bool isDetailExpanded)
        {
            if (isDetailExpanded)
            {
                var desiredSize = SecureMessageStatusViewDesiredSize;
                if (desiredSize.Height >= ReadModeHeightExpandedMaxSize)
                {
                    // Clamping the WPF view's own height keeps its content inside the 200-pixel
                    // panel.
                    _secureMessageStatusView.Height = _secureMessageStatusView.MaxHeight = ReadModeHeightExpandedMaxSize;
                    _wpfElementHost.Child = null; // Force a re-render.
                    _wpfElementHost.Child = _secureMessageStatusView;
                    Size = new Size(Width, ReadModeHeightExpandedMaxSize);
                }
                else
                {
                    Size = new Size(Width, (int)desiredSize.Height);
                }
            }
            else
            {
                Size = new Size(Width, ReadModeHeight);
            }

            // The height is always capped at the expanded maximum, and the width comes from
            // DefaultMaximumSize.
            MaximumSize = new Size(DefaultMaximumSize.Width, ReadModeHeightExpandedMaxSize);
        }

        /// <summary>
        /// Fetches XSmash once and caches it. A null result leaves the view model untouched, and
        /// the fetch is retried on the next click.
        /// </summary>
        private void ExpandButton_Clicked(object sender, EventArgs e)
        {
            if (_mailXSmash == null)
            {
                _mailXSmash = GetMailXSmash();
                if (_mailXSmash == null)
                {
                    return;
                }
            }

            _secureMessageStatusViewModel.SecureMessageSmash = _mailXSmash;
        }

        /// <summary>
        /// Returns null unless the inspector holds a MailItem; any other item is passed to
        /// ComObj&lt;object&gt;.SafeRelease first.
        /// </summary>
        private SecureMessagePolicy GetSecureMessagePolicy()
        {
            if (!(InspectorObj is Inspector inspector))
            {
                return null;
            }

            var currentItem = inspector.CurrentItem;
            if (!(currentItem is MailItem mailItem))
            {
                ComObj<object>.SafeRelease(currentItem, true);
                return null;
            }

            using (var safemailItem = new SafeMailItem(AddInApplication.Instance.Profile, mailItem))
            {
                return safemailItem.SecureMessagePolicy;
            }
        }

        /// <summary>
        /// Mirrors GetSecureMessagePolicy, but returns a new MailXSmash instead of null.
        /// ExpandButton_Clicked therefore stops early only when XSmash itself is null.
        /// </summary>
        private MailXSmash GetMailXSmash()
        {
            if (!(InspectorObj is Inspector inspector))
            {
                return new MailXSmash();
            }

            var currentItem = inspector.CurrentItem;
            if (!(currentItem is MailItem mailItem))
            {
                ComObj<object>.SafeRelease(currentItem, true);
                return new MailXSmash();
            }

            using (var safemailItem = new SafeMailItem(AddInApplication.Instance.Profile, mailItem))
            {
                return safemailItem.XSmash;
            }
        }

        /// <summary>
        /// Secure-message modes show the details and the policy title, while other modes set header
        /// text or the recall banner and then resize the panel to the header. SecureMessageStubbing
        /// and SecureMessageAttachmentViewStubbing return before header visibility and sizing are
        /// applied.
        /// </summary>
        private void SetupRegionInterface()
        {
            // Ensures the view is attached before any flags are set, since Mode can be assigned
            // before the form is shown.
            InitializeSecureMessageStatusView();

            if (_secureMessageStatusViewModel == null)
            {
                return;
            }

            if (_mode == InspectorRegionMode.SecureMessage || _mode == InspectorRegionMode.SecureMessageAttachmentView)
            {
                SetupSecureMessageRegionDetails();
                _secureMessageStatusViewModel.IsSecureMessageDetailVisible = true;
            }
            else
            {
                _secureMessageStatusViewModel.IsSecureMessageDetailVisible = false;

                switch (_mode)
                {
                    case InspectorRegionMode.LargeFileReceiveFrom:
                        _secureMessageStatusViewModel.HeaderText = Assets.Resources.LargeFileReceiveFromRegionText;
                        break;
                    case InspectorRegionMode.LargeFileSendForm:
                        _secureMessageStatusViewModel.HeaderText = Assets.Resources.LargeFileSendFormRegionText;
                        break;
                    case InspectorRegionMode.LargeFileSendFormContainsReceiveFrom:
                        _secureMessageStatusViewModel.HeaderText = Assets.Resources.LargeFileSendFormRegionText + Environment.NewLine + Assets.Resources.LargeFileReceiveFromRegionText;
                        break;
                    case InspectorRegionMode.SecureMessageComposeForm:
                        _secureMessageStatusViewModel.HeaderText = Assets.Resources.SecureMessageComposeFormRegionTitle;
                        break;
                    case InspectorRegionMode.SecureMessageStubbing:
                        SetupSecureMessageRegionDetails();
                        return;
                    case InspectorRegionMode.SecureMessageAttachmentView:
                    case InspectorRegionMode.SecureMessageAttachmentViewStubbing:
                        SetupSecureMessageRegionDetails();
                        return;
                    case InspectorRegionMode.Stubbed:
                        _secureMessageStatusViewModel.HeaderText = Assets.Resources.StubbingFormRegionText;
                        break;
                    case InspectorRegionMode.Recalled:
                        _secureMessageStatusViewModel.IsTtpRecallBannerVisible = true;
                        break;
                }
                // Header text shows for every mode that reaches this line except None and
                // Recalled.
                _secureMessageStatusViewModel.IsHeaderTextVisible = _mode != InspectorRegionMode.None && _mode != InspectorRegionMode.Recalled;

                // Resizes only once the view is attached, giving the panel DefaultWidth and the
                // measured WPF height.
                if (_secureMessageStatusViewInitialized && _secureMessageStatusViewModel.IsHeaderTextVisible)
                {
                    var size = SecureMessageStatusViewDesiredSize;
                    Size = new Size(DefaultWidth, (int)size.Height);
                    MaximumSize = new Size(DefaultWidth, ReadModeHeightExpandedMaxSize);
                }
            }
        }

        /// <summary>
        /// Clears the header and the recall banner, then shows the policy description as the title
        /// once the view is attached.
        /// </summary>
        private void SetupSecureMessageRegionDetails()
        {
            _secureMessageStatusViewModel.HeaderText = string.Empty;
            _secureMessageStatusViewModel.IsHeaderTextVisible = false;
            _secureMessageStatusViewModel.IsTtpRecallBannerVisible = false;

            var secureMessagePolicy = GetSecureMessagePolicy();
            if (_secureMessageStatusViewInitialized)
            {
                _secureMessageStatusViewModel.SecureMessagePolicyTitleText = secureMessagePolicy.Description;
                _secureMessageStatusViewModel.IsSecureMessagePolicyTitleTextVisible = true;
            }
        }

        /// <summary>
        /// Measures the WPF content against unbounded space so that DesiredSize reports its natural
        /// size. Returns Size.Empty while the host has no container.
        /// </summary>
        private System.Windows.Size SecureMessageStatusViewDesiredSize
        {
            get
            {
                if (_wpfElementHost.HostContainer == null)
                {
                    return System.Windows.Size.Empty;
                }

                _wpfElementHost.HostContainer.BringIntoView();
                _wpfElementHost.HostContainer.Measure(new System.Windows.Size(double.PositiveInfinity, double.PositiveInfinity));

                return _wpfElementHost.HostContainer.DesiredSize;
            }
        }

        /// <summary>
        /// Promotes SecureMessageAttachmentView to SecureMessage and
        /// SecureMessageAttachmentViewStubbing to SecureMessageStubbing. Modes already showing
        /// details are left unchanged.
        /// </summary>
        private void ShowMessageDetails()
        {
            if (_mode == InspectorRegionMode.SecureMessage || _mode == InspectorRegionMode.SecureMessageStubbing)
            {
                return;
            }

            if (_mode == InspectorRegionMode.SecureMessageAttachmentView)
            {
                Mode = InspectorRegionMode.SecureMessage;
                return;
            }

            if (_mode == InspectorRegionMode.SecureMessageAttachmentViewStubbing)
            {
                Mode = InspectorRegionMode.SecureMessageStubbing;
                return;
            }
        }

        private void Ui_Form_Region_Click(object sender, EventArgs e)
        {
            ShowMessageDetails();
        }

        /// <summary>
        /// Only the designer components container is disposed here, before the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the host control at DefaultWidth by ReadModeHeight with no child; the WPF view is
        /// attached later. The form's Click event is wired to ShowMessageDetails.
        /// </summary>
        private void InitializeComponent()
        {
            _wpfElementHost = new ElementHost();
            SuspendLayout();

            _wpfElementHost.BackColor = Color.White;
            _wpfElementHost.Dock = System.Windows.Forms.DockStyle.Fill;
            _wpfElementHost.Location = new Point(0, 0);
            _wpfElementHost.Name = "_wpfElementHost";
            _wpfElementHost.Size = new Size(DefaultWidth, ReadModeHeight);
            _wpfElementHost.TabIndex = 0;
            _wpfElementHost.Child = null;

            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScroll = false;
            ClientSize = new Size(DefaultWidth, ReadModeHeight);
            Controls.Add(_wpfElementHost);
            Font = new Font("Segoe", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 204);
            Location = new Point(0, 0);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "InspectorPanel";
            ShowIcon = false;
            Text = "";
            Click += Ui_Form_Region_Click;
            ResumeLayout(false);
        }
    }
}
