/*
 * Tracks feedback from not received, to received, to received and acknowledged.
 */
namespace Evrania.Services.Windows.Interfaces.Data
{
    public enum UserFeedbackState
    {
        FeedbackNotReceived,
        FeedbackReceived,
        FeedbackReceivedAndUserAcknowledged
    }
}
