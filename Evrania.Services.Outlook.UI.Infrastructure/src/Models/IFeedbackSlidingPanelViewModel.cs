/*
 * Exposes, read-only, the feedback submission data the sliding panel works on.
 */
namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    #region Public Interfaces

    public interface IFeedbackSlidingPanelViewModel
    {
        #region Public Properties
        IFeedbackSubmissionModel FeedbackData { get;}

        #endregion
    }

    #endregion
}
