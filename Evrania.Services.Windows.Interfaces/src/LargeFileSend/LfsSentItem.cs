/*
 * Record of one sent large file share: its settings, subject, sender, status, dates, recipients
 * and sizes. All properties have public setters and the constructor sets none, so unset dates stay
 * DateTime.MinValue and unset strings stay null.
 */
namespace Evrania.Services.Windows.Interfaces.Data.LargeFileSend {
  using System;
  using System.Runtime.Serialization;

  [DataContract]
  public class LfsSentItem {
    [DataMember]
    public bool ShouldSendPassword { get; set; }

    [DataMember]
    public string PasswordType { get; set; }

    [DataMember]
    public bool DownloadNotification { get; set; }

    [DataMember]
    public bool SendReceipt { get; set; }

    [DataMember]
    public string Subject { get; set; }

    [DataMember]
    public DateTime ExpiryDate { get; set; }

    /// <summary>
    /// Separate field, not derived from the length of ToRecipients.
    /// </summary>
    [DataMember]
    public long RecipientCount { get; set; }

    [DataMember]
    public string Id { get; set; }

    [DataMember]
    public long AccessCount { get; set; }

    [DataMember]
    public long TotalFileSize { get; set; }

    [DataMember]
    public DateTime CreatedDate { get; set; }

    [DataMember]
    public string[] ToRecipients { get; set; }

    [DataMember]
    public LfsMetaData.FileShareMode LargeFileType { get; set; }

    [DataMember]
    public string Sender { get; set; }

    [DataMember]
    public string Status { get; set; }

    public LfsSentItem() { }
  }
}
