/*
 * Policy record that keeps the contract name SecureMessagePolicy and that namespace, so it
 * serializes as that type under a different class name, with short lowercase member names such as
 * "reply" and "expiry".
 */
namespace Evrania.Services.Windows.Interfaces.Data.Legacy {
  using System.Runtime.Serialization;

  [DataContract(Name = "SecureMessagePolicy", Namespace = "http://schemas.datacontract.org/2004/07/Evrania.Services.Windows.Interfaces.Data")]
  public class SecureMessagePolicyLegacy : Policy {
    [DataMember(Name = "reply")]
    public bool IsActivatedOnReply { get; set; }

    [DataMember(Name = "replyAll")]
    public bool IsActivatedOnReplyAll { get; set; }

    [DataMember(Name = "forward")]
    public bool IsActivatedOnForward { get; set; }

    [DataMember(Name = "print")]
    public bool IsActivatedOnPrintAttachments { get; set; }

    [DataMember(Name = "download")]
    public bool IsActivatedOnDownloadAttachments { get; set; }

    [DataMember(Name = "notifyOnRead")]
    public bool ShouldNotifyOnRead { get; set; }

    /// <summary>
    /// Nullable, so an unset expiry stays null, which is distinct from an expiry of 0 days.
    /// </summary>
    [DataMember(Name = "expiry")]
    public long? ExpiryInDays { get; set; }
  }
}
