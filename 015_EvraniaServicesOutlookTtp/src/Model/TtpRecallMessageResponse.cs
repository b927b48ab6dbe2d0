namespace Evrania.Services.Outlook.Ttp.Model
{
    /// <summary>
    /// The outcome of a recall asked for from a message's own window: whether the message was recalled, and the
    /// text to show on that window.
    /// </summary>
    public class TtpRecallMessageResponse
    {
        public TtpRecallMessageResponse(bool success, string detailedMessage)
        {
            Success = success;
            DetailedMessage = detailedMessage;
        }

        public bool Success { get; }

        public string DetailedMessage { get; }
    }
}
