/*
 * Supplies an IFeedbackSlidingPanelViewModel whose only property holds one feedback submission,
 * built in the constructor. The submission is open, not pinned and not modal, includes the
 * clipboard, and has fixed case-reference and comment text.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models.Designtime
{
    /// <summary>
    /// Shared policy, so one instance, and one FeedbackData object, per MEF container.
    /// </summary>
    [Export(typeof(MoqFeedbackSlidingPanelViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class MoqFeedbackSlidingPanelViewModel : IFeedbackSlidingPanelViewModel
    {
        [ImportingConstructor]
        public MoqFeedbackSlidingPanelViewModel()
        {
            // Artifacts starts as an empty collection rather than null, so anything that
            // enumerates it finds no items.
            FeedbackData = new FeedbackSubmissionModel
                           {
                               IsModalWhenOpen = false,
                               IsPinned = false,
                               IsOpen = true,

                               Artifacts = new ObservableCollection<IFeedbackSubmissionArtifactModel>(),

                               IncludeClipboard = true,
                               CaseReference = "L00K-4T-TH4T",
                               Comment = "This is now really cool when we'll build new views as we'll have proper design time support via all the Moq[Services/ViewModels]."
                           };
        }

        public IFeedbackSubmissionModel FeedbackData { get; }
    }
}
