/*
 * Exposes the feedback service's current submission model to a sliding-panel view. It also
 * re-raises the service's change notification for that model, so bindings refresh when the service
 * swaps in new data. MEF creates a separate instance for each import.
 */
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Outlook.UI.Infrastructure.Services;

namespace Evrania.Services.Outlook.UI.Modules.Settings.Views.Feedback
{
    [Export(typeof(FeedbackSlidingPanelViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class FeedbackSlidingPanelViewModel : ViewModelBase, IFeedbackSlidingPanelViewModel
    {
        [ImportingConstructor]
        public FeedbackSlidingPanelViewModel(IRegionManager regionManager, IEventAggregator eventAggregator, IServiceAgent service, IProfileService profileService, IFeedbackService feedbackService)
            : base(regionManager, eventAggregator, service, profileService)
        {
            FeedbackService = feedbackService;
            // Only a change named FeedbackData is forwarded. Other property changes on the service
            // are ignored by this view model.
            FeedbackService.PropertyChanged += (obj, args) =>
            {
                if (args.PropertyName == nameof(FeedbackData))
                {
                    OnPropertyChanged(nameof(FeedbackData));
                }
            };
        }

        /// <summary>
        /// This constructor leaves FeedbackService null, so reading FeedbackData on such an
        /// instance throws NullReferenceException.
        /// </summary>
        protected FeedbackSlidingPanelViewModel()
        {
        }

        private IFeedbackService FeedbackService { get; }

        /// <summary>
        /// The value is read from the service on each access and not cached, so it matches whatever
        /// the service holds at that moment.
        /// </summary>
        public IFeedbackSubmissionModel FeedbackData => FeedbackService.FeedbackData;
    }
}
