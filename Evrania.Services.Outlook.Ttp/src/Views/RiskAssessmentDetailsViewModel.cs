/*
 * Drives the sliding panel that shows a message's risk assessment, shared as one instance across
 * imports. The importing constructor wires two subscriptions. An activation event filtered to the
 * risk-assessment view name loads its payload through Initialize and opens the panel, and an
 * overlay-visibility event closes a non-modal panel when the overlay is hidden. Ratings from the
 * view come back through RatingChangedCommand and are written onto the assessment result held by
 * the current preview data. A derived sample class fills the same properties with fixed data.
 */
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Behaviors;
using Evrania.Services.Outlook.UI.Infrastructure.Events;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using System;
using System.ComponentModel.Composition;
using Evrania.Services.Outlook.Ttp.Model;
using Evrania.Services.Outlook.Ttp.Security;
using Evrania.Services.Outlook.Ttp.Security.Scanner;
using Evrania.Services.Outlook.UI.Controls;
using System.Collections.Generic;
using Evrania.Services.Outlook.UI.Controls.RatingControl;

namespace Evrania.Services.Outlook.Ttp.Views
{
    [Export(typeof(RiskAssessmentDetailsViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class RiskAssessmentDetailsViewModel : SlidingPanelViewModel
    {
        private TtpMailPreviewData _ttpMailPreviewData;
        private bool _isRiskAssessmentVisible;
        private int _userRating;
        private AssessmentResult _assessmentResult;

        /// <summary>
        /// No services are set and nothing is subscribed on this path, so the panel changes only
        /// through direct property calls.
        /// </summary>
        public RiskAssessmentDetailsViewModel()
        {
            IsModalWhenOpen = false;
        }

        [ImportingConstructor]
        public RiskAssessmentDetailsViewModel(
            IRegionManager regionManager,
            IEventAggregator eventAggregator,
            IServiceAgent service,
            IProfileService profileService,
            IConnectivityService connectivityService,
            IWindowService windowService,
            IMailMessageActionService mailMessageActionService)
            : base(
                regionManager,
                eventAggregator,
                service,
                profileService,
                windowService)
        {
            IsModalWhenOpen = false;

            // EventAggregator may be null, in which case both subscriptions are skipped silently.
            // The filter keeps activations meant for other sliding panels from reaching this one.
            var slidingPanelActivatePopupEvent = EventAggregator?.GetEvent<ActivateSlidingPanelEvent<TtpMailPreviewData, Action<bool>>>();

            slidingPanelActivatePopupEvent?.Subscribe(payload =>
            {
                if (payload != null)
                {
                    Initialize(payload.Data);
                }

                // When the payload is null, Initialize is skipped, so the previous content and
                // visibility stay as they were while the panel opens.
                IsOpen = true;
            },
            ThreadOption.UIThread,
            false,
            panel => panel.ViewName == ViewNames.TtpRiskAssessment);

            // Passing false for keeping the subscriber alive makes the aggregator hold this
            // handler weakly. The filter lets the event through only while the panel is open, and
            // the handler then closes it on a hidden overlay unless the panel is modal.
            EventAggregator?.GetEvent<SlidingPanelOverlayVisibilityEvent>().Subscribe(
                visible =>
                {
                    if (IsModalWhenOpen == false && visible == false && IsOpen)
                    {
                        IsOpen = false;
                    }
                },
                ThreadOption.PublisherThread,
                keepSubscriberReferenceAlive: false,
                filter: visible => IsOpen);

            RatingChangedCommand = new ActionCommand<RatingChangedEventArgs>(OnRatingChanged);
        }

        /// <summary>
        /// Visibility is cleared first, so a null preview, or one without message data, leaves the
        /// details hidden while the previously stored preview data and assessment result are kept.
        /// </summary>
        public void Initialize(TtpMailPreviewData ttpMailPreviewData)
        {
            IsRiskAssessmentVisible = false;

            if (ttpMailPreviewData?.TtpMessageData == null)
            {
                return;
            }

            _ttpMailPreviewData = ttpMailPreviewData;
            // The view binds to the same object that OnRatingChanged later updates through the
            // stored preview data.
            AssessmentResult = ttpMailPreviewData.TtpMessageData.AssessmentResult;

            IsRiskAssessmentVisible = true;
        }

        public bool IsRiskAssessmentVisible
        {
            get => _isRiskAssessmentVisible;
            set => SetProperty(ref _isRiskAssessmentVisible, value);
        }

        public int UserRating
        {
            get => _userRating;
            set => SetProperty(ref _userRating, value);
        }

        public AssessmentResult AssessmentResult
        {
            get => _assessmentResult;
            set => SetProperty(ref _assessmentResult, value);
        }

        public ActionCommand<RatingChangedEventArgs> RatingChangedCommand { get; set; }

        /// <summary>
        /// The new rating goes onto the assessment result inside the stored preview data, not into
        /// the UserRating property. If no data has been loaded, the rating is dropped.
        /// </summary>
        private void OnRatingChanged(RatingChangedEventArgs args)
        {
            var val = args.Value;

            if (_ttpMailPreviewData?.TtpMessageData?.AssessmentResult != null)
            {
                _ttpMailPreviewData.TtpMessageData.AssessmentResult.UserRating = val;
            }
        }
    }

    /// <summary>
    /// The parameterless base constructor means no subscriptions. The sample builds two high-risk
    /// entries, one flagged as a file and one as registry access, plus sender details with a
    /// knowledge-graph card, and shows the panel already open and visible.
    /// </summary>
    public class RiskAssessmentDetailsViewModelMoq : RiskAssessmentDetailsViewModel
    {
        public RiskAssessmentDetailsViewModelMoq()
        {
            var knowledgeGraph = new GoogleKnowledgeGraph
            {
                Description = "Microsoft Corporation is an American multinational technology company with headquarters in Redmond, Washington. It develops, manufactures, licenses, supports and sells computer software, consumer electronics, personal computers, and services.",
                Name = "Microsoft",
                DetailedDescription = "Details",
                MailAddress = "account@microsoft.com",
                Website = "http://www.microsoft.com",
                ResultScore = 38,
                Source = "Wikipedia",
                Logo = Properties.Resources.Evrania168
            };

            var senderDetails = new SenderDetails
            {
                EmailAddress = "jdoe@corp.example",
                EmailDisplayName = "John Doe",
                GoogleKnowledgeGraph = knowledgeGraph
            };
            var file = new ScanResultDetail()
            {
                AssessmentRisk = AssessmentRisk.High,
                Description = "This file contains a series of lines written in the PowerShell scripting language; similar to a .bat or .cmd file, but executed by Windows PowerShell instead of the Windows cmd.exe and command.com programs. This makes it a good alternative option for malicious programmers.",
                Title = "Power Shell File",
                TitleSecondary = "Test File 124.ps",
                RiskFlag = RiskFlags.File
            };
            var registry = new ScanResultDetail()
            {
                AssessmentRisk = AssessmentRisk.High,
                Description =
                    "This file updates the windows registry when run. This is a dangerous file which can access and modify the windows registry. Custom .reg files can be created to alter different aspects of Windows. Manually updating the Windows registry is an advanced process and should only be performed if you know exactly what you are doing. Incorrect registry updates may render Windows inoperable.",
                Title = "Windows Registry Information",
                TitleSecondary = "award_details.txt.reg",
                RiskFlag = RiskFlags.RegistryAccess
            };

            var dummyResults = new List<ScanResultDetail>
            {
               file,registry
            };

            AssessmentResult = new AssessmentResult(dummyResults, senderDetails, "legacySmash1");

            IsRiskAssessmentVisible = true;

            IsModalWhenOpen = false;

            IsOpen = true;
        }
    }
}
