/*
 * Snapshot of one queued large file upload: which message it is, how large its attachments are,
 * how many chunks are done out of the total, its state with text and code, and its priority, queue
 * time and recipients. Every field is set only by a constructor and is read-only afterwards.
 */
namespace Evrania.Services.Windows.Interfaces.Data.LargeFileSend {
  using System;
  using System.Collections.Generic;
  using System.Runtime.Serialization;

  [DataContract]
  public class LfsMessageUploadStatus {
    [DataMember]
    public long RepositoryId { get; private set; }

    [DataMember]
    public string MailItemEntryId { get; private set; }

    [DataMember]
    public string MessageSubject { get; private set; }

    [DataMember]
    public long AttachmentsSize { get; private set; }

    /// <summary>
    /// Nothing here checks that CompletedChunks stays within TotalChunks; both are stored as given.
    /// </summary>
    [DataMember]
    public long TotalChunks { get; private set; }

    [DataMember]
    public long CompletedChunks { get; private set; }

    [DataMember]
    public LfsMessageState State { get; private set; }

    [DataMember]
    public string StateText { get; private set; }

    [DataMember]
    public LfsStateCodeType StateTextCode { get; private set; }

    [DataMember]
    public bool Active { get; private set; }

    [DataMember]
    public long Priority { get; private set; }

    [DataMember]
    public DateTime QueuedTime { get; private set; }

    [DataMember]
    public IEnumerable<MailAddress> To { get; private set; }

    /// <summary>
    /// Fills in RepositoryId -1, empty strings and zero counts. StateTextCode is not set, so it
    /// holds its enum's zero value.
    /// </summary>
    public LfsMessageUploadStatus() {
      this.RepositoryId = -1L;
      this.MailItemEntryId = "";
      this.MessageSubject = "";
      this.AttachmentsSize = 0L;
      this.TotalChunks = 0L;
      this.CompletedChunks = 0L;
      this.State = LfsMessageState.Unknown;
      this.StateText = "";
      this.Active = false;
      this.Priority = 0L;
      // DateTime.Now gives local time, so the default queue time is the moment of construction in
      // the machine's time zone.
      this.QueuedTime = DateTime.Now;
      this.To = new List<MailAddress>();
    }

    public LfsMessageUploadStatus(long repositoryId, string mailItemEntryId, string messageSubject, long attachmentsSize, long totalChunks, long completedChunks, LfsMessageState state, string stateText, LfsStateCodeType code, bool active, long priority, DateTime timeQueued, IEnumerable<MailAddress> to) {
      this.RepositoryId = repositoryId;
      this.MailItemEntryId = mailItemEntryId;
      this.MessageSubject = messageSubject;
      this.AttachmentsSize = attachmentsSize;
      this.TotalChunks = totalChunks;
      this.CompletedChunks = completedChunks;
      this.State = state;
      this.StateText = stateText;
      this.StateTextCode = code;
      this.Active = active;
      this.Priority = priority;
      this.QueuedTime = timeQueued;
      // The recipient sequence is stored as passed, so a null here leaves To null, unlike the
      // empty list from the parameterless constructor.
      this.To = to;
    }
  }
}
