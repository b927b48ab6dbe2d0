/*
 * Event data for large file send: identifies the message by repository id and mail item entry id,
 * and carries its subject, the event type and a percentage, all fixed at construction.
 */
namespace Evrania.Services.Windows.Interfaces.Data.LargeFileSend {
  using System;
  using System.Runtime.Serialization;

  [DataContract]
  public class LfsEventArgs : EventArgs {
    /// <summary>
    /// PercentageComplete is 0 unless the caller gives a value.
    /// </summary>
    public LfsEventArgs(long repositoryId, string mailItemEntryId, string subject, LfsEventType type, long percentageComplete = 0) {
      this.Type = type;
      this.Subject = subject;
      this.RepositoryId = repositoryId;
      this.MailItemEntryId = mailItemEntryId;
      this.PercentageComplete = percentageComplete;
    }

    [DataMember]
    public LfsEventType Type { get; private set; }

    [DataMember]
    public string Subject { get; private set; }

    [DataMember]
    public long RepositoryId { get; private set; }

    [DataMember]
    public string MailItemEntryId { get; private set; }

    [DataMember]
    public long PercentageComplete { get; private set; }
  }
}
