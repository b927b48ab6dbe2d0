/*
 * A user's feedback on a message: the response, its type and context, whose mailbox it came from
 * and when, and the message given either as its MailXSmash record or as its token. The public
 * constructors all chain into the private one, which assigns the fields. None of them sets
 * FeedbackState, so it stays at its enum's zero value unless assigned.
 */
namespace Evrania.Services.Windows.Interfaces.Data {
  using System;
  using System.Runtime.Serialization;

  [DataContract]
  public class UserFeedback {
    [DataMember]
    public string Response { get; set; }

    [DataMember]
    public string Type { get; set; }

    [DataMember]
    public string Context { get; set; }

    [DataMember]
    public string Mailbox { get; set; }

    [DataMember]
    public DateTime Date { get; set; }

    [DataMember]
    public string Token { get; set; }

    [DataMember]
    public MailXSmash MailXSmash { get; set; }

    [DataMember]
    public UserFeedbackState FeedbackState { get; set; }

    public UserFeedback() {
    }

    /// <summary>
    /// Passes no token and no mailbox, so both stay null.
    /// </summary>
    public UserFeedback(MailXSmash mailXSmash, string feedbackResponse, string feedbackType, string feedbackContext, DateTime feedbackDate)
      : this(mailXSmash, null, feedbackResponse, feedbackType, feedbackContext, null, feedbackDate) {
    }

    public UserFeedback(MailXSmash mailXSmash, string feedbackResponse, string feedbackType, string feedbackContext, string userMailbox, DateTime feedbackDate)
      : this(mailXSmash, null, feedbackResponse, feedbackType, feedbackContext, userMailbox, feedbackDate) {
    }

    /// <summary>
    /// The token form: MailXSmash stays null.
    /// </summary>
    public UserFeedback(string messageToken, string feedbackResponse, string feedbackType, string feedbackContext, string userMailbox, DateTime feedbackDate)
      : this(null, messageToken, feedbackResponse, feedbackType, feedbackContext, userMailbox, feedbackDate) {
    }

    /// <summary>
    /// The only place that assigns fields, so a field added here must also be passed through each
    /// public overload.
    /// </summary>
    private UserFeedback(MailXSmash mailXSmash, string messageToken, string feedbackResponse, string feedbackType, string feedbackContext, string userMailbox, DateTime feedbackDate) {
      this.MailXSmash = mailXSmash;
      this.Token = messageToken;
      this.Response = feedbackResponse;
      this.Type = feedbackType;
      this.Context = feedbackContext;
      this.Mailbox = userMailbox;
      this.Date = feedbackDate;
    }
  }
}
